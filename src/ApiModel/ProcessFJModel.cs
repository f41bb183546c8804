/*
 * Pairs an attachment's name with its URL, holding both as plain strings.
 */
namespace ApiModel
{
    /// <summary>
    /// 给手机端的附件：名称与地址
    /// </summary>
    public class ProcessFJModel
    {
        public string FjName { get; set; }
        public string FjUrl { get; set; }
    }
}
