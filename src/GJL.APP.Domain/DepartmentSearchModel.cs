/*
 * A department found by name; ParentID links it to its parent department.
 */
namespace GJL.APP.Domain
{
    /// <summary>
    /// 归属搜索：按名称找到的部门
    /// </summary>
    public class DepartmentSearchModel
    {
        public int DeptID { get; set; }
        public string DeptName { get; set; }
        public int ParentID { get; set; }
    }
}
