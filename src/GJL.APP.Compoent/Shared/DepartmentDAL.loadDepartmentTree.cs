using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class DepartmentDAL
    {
        /// <summary>
        /// 部门树：loadkind 0 顶级部门，其他为 deptId 的下级部门；loadkind 2 时返回 deptId 的员工
        /// </summary>
        public static IList<EmployeeTreeModel> loadDepartmentTree(int loadkind, int emplid, int deptId, out IList<DepartmentTreeModel> depts, string dutyName, string data)
        {
            depts = tool.QueryList<DepartmentTreeModel>(data, "SELECT deptid, deptname, parentid FROM department WHERE parentid = @parentid ORDER BY sort, deptid",
                new { parentid = loadkind == 0 ? 0 : deptId });
            if (loadkind != 2)
            {
                return new List<EmployeeTreeModel>();
            }
            return tool.QueryList<EmployeeTreeModel>(data, "SELECT emplid, emplname, deptid FROM employee WHERE deptid = @deptId AND accostatu <> '停用' ORDER BY emplid",
                new { deptId });
        }
    }
}
