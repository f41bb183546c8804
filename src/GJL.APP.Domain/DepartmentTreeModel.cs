/*
 * ParentID links each flat department row to its parent, which is what lets the rows form a tree.
 */
namespace GJL.APP.Domain
{
    /// <summary>
    /// 部门树的一个部门节点
    /// </summary>
    public class DepartmentTreeModel
    {
        public int DeptID { get; set; }
        public string DeptName { get; set; }
        public string DeptType { get; set; }
        public int ParentID { get; set; }
    }
}
