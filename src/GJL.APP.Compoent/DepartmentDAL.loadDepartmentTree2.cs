/*
 * Returns the child departments of the top level (loadkind 0) or of deptId. For a nonzero loadkind
 * it also returns the employees of deptId whose statu is not 离职. deptdata is replaced on every
 * call.
 */
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class DepartmentDAL
    {
        /// <summary>
        /// 选人用的部门树：loadkind 为 0 时取顶级部门，否则取 deptId 的下级部门（deptdata）及其员工（返回值）
        /// </summary>
        public static IList<EmployeeTreeModel> loadDepartmentTree2(int loadkind, int emplid, int deptId, ref IList<DepartmentTreeModel> deptdata, string dutyName, string data)
        {
            int parentid = loadkind == 0 ? 0 : deptId;
            deptdata = tool.QueryList<DepartmentTreeModel>(data, "SELECT deptid, deptname, parentid FROM department WHERE parentid = @parentid ORDER BY sort, deptid", new { parentid });
            // At the top level no employees are loaded.
            if (loadkind == 0) return new List<EmployeeTreeModel>();
            return tool.QueryList<EmployeeTreeModel>(data, "SELECT emplid, emplname, deptid FROM employee WHERE deptid = @deptId AND statu <> '离职' ORDER BY emplid", new { deptId });
        }
    }
}
