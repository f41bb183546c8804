namespace ApiModel
{
    /// <summary>流程附件：名称与地址</summary>
    public class ProcessFJModel
    {
        public string FjName { get; set; }
        public string FjUrl { get; set; }
    }
}
