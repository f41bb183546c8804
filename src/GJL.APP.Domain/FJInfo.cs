/*
 * Three strings for each attachment, with no ID of its own.
 */
namespace GJL.APP.Domain
{
    /// <summary>
    /// 附件：附件名称、系统文件名、版本目录
    /// </summary>
    public class FJInfo
    {
        public string Fjmc { get; set; }
        public string Xtwjm { get; set; }
        public string Bbxx { get; set; }
    }
}
