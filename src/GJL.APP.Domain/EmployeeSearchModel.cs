/*
 * An employee found by name or staff number, with the department so results show where each one
 * sits.
 */
namespace GJL.APP.Domain
{
    /// <summary>
    /// 归属搜索：按姓名或工号找到的员工
    /// </summary>
    public class EmployeeSearchModel
    {
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public int DeptID { get; set; }
        public string DeptName { get; set; }
    }
}
