/*
 * TaskID is an int and TaskFtp plain text, with no path checks.
 */
namespace GJL.APP.Domain
{
    /// <summary>
    /// 任务类型：编号与附件目录
    /// </summary>
    public class TaskType
    {
        public int TaskID { get; set; }
        public string TaskFtp { get; set; }
    }
}
