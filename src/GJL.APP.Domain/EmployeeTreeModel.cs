/*
 * An employee leaf of the department tree; DeptID attaches it to a DepartmentTreeModel node.
 */
namespace GJL.APP.Domain
{
    /// <summary>
    /// 部门树下的一个员工节点
    /// </summary>
    public class EmployeeTreeModel
    {
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public int DeptID { get; set; }
    }
}
