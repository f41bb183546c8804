/*
 * Finds a task type's id and attachment folder by exact task name. It falls back to an empty
 * TaskType, so callers can read TaskID without a null check.
 */
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class XinfangBaobeiDAL
    {
        /// <summary>按任务名取任务类型（编号、附件目录）；没有时为空对象</summary>
        public static TaskType GetTaskTypeInfo(string taskname, string data)
        {
            return tool.QueryModel<TaskType>(data, "SELECT taskid, taskftp FROM tasktype WHERE taskname = @taskname", new { taskname }) ?? new TaskType();
        }
    }
}
