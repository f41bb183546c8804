namespace GJL.APP.Domain
{
    /// <summary>部门树下的员工</summary>
    public class EmployeeTreeModel
    {
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public int DeptID { get; set; }
    }
}
