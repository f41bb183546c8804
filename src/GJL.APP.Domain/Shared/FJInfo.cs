namespace GJL.APP.Domain
{
    /// <summary>附件：附件名称、版本信息（目录前缀）、系统文件名</summary>
    public class FJInfo
    {
        public string Fjmc { get; set; }
        public string Bbxx { get; set; }
        public string Xtwjm { get; set; }
    }
}
