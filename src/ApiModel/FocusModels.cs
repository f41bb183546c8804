/*
 * Shapes for the focus-push feature: a push permission with its time window, a department summary
 * of each manager's push count for the month, a manager's daily counts, and a single push with its
 * house and look counts.
 */
namespace ApiModel
{
    /// <summary>推送权限：Power 为 focuspower 的权限，CanPub 为 1 时本时段可以推送</summary>
    public class PushModel
    {
        public int Power { get; set; }
        /// <summary>
        /// CanPub is an int flag rather than a bool, and BeginTime and EndTime are strings, so the
        /// window they bound is not checked here.
        /// </summary>
        public int CanPub { get; set; }
        public string BeginTime { get; set; }
        public string EndTime { get; set; }
    }

    /// <summary>部门聚焦统计：各有推送权限的经理本月推送次数</summary>
    public class SumDeptModel
    {
        public int DeptID { get; set; }
        public string DeptName { get; set; }
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public int PushNum { get; set; }
    }

    /// <summary>经理某天的推送次数</summary>
    public class DeptPushModel
    {
        public string PushDate { get; set; }
        public int PushNum { get; set; }
    }

    /// <summary>经理的一次聚焦推送</summary>
    public class JLPushModel
    {
        public int FocusID { get; set; }
        public string EmplName { get; set; }
        public string AddTime { get; set; }
        public int HouseNum { get; set; }
        public int LookNum { get; set; }
    }
}
