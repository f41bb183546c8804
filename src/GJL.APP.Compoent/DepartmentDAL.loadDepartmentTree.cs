/*
 * Returns one level of the department tree: departments come back through dtList and active
 * employees through the return value. loadkind chooses which of the two are filled.
 */
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class DepartmentDAL
    {
        /// <summary>
        /// 部门树：loadkind 0 根部门（员工、店经理只看本部门），1 deptId 的下级部门和员工，2 deptId 的员工；
        /// 部门由 dtList 带回，返回员工（不含停用）
        /// </summary>
        public static IList<EmployeeTreeModel> loadDepartmentTree(int loadkind, int emplid, int deptId, out IList<DepartmentTreeModel> dtList, string dutyName, string data)
        {
            dtList = new List<DepartmentTreeModel>();
            if (loadkind == 0)
            {
                // Staff and store managers (员工, 店经理) see only their own department; any other duty
                // sees the departments with parentid 0.
                int own = dutyName == "员工" || dutyName == "店经理" ? 1 : 0;
                // AND binds tighter than OR, so this reads as (own = 1 AND own department) OR (own
                // = 0 AND top level).
                dtList = tool.QueryList<DepartmentTreeModel>(data, @"SELECT deptid, deptname, depttype, parentid FROM department
                    WHERE @own = 1 AND deptid = (SELECT deptid FROM employee WHERE emplid = @emplid) OR @own = 0 AND parentid = 0
                    ORDER BY sort, deptid", new { own, emplid });
                return new List<EmployeeTreeModel>();
            }
            if (loadkind == 1)
            {
                dtList = tool.QueryList<DepartmentTreeModel>(data, @"SELECT deptid, deptname, depttype, parentid FROM department
                    WHERE parentid = @deptId ORDER BY sort, deptid", new { deptId });
            }
            // Reached for loadkind 1 and for any value other than 0, so loadkind 2 returns
            // employees with an empty dtList.
            return tool.QueryList<EmployeeTreeModel>(data, @"SELECT emplid, emplname, deptid FROM employee
                WHERE deptid = @deptId AND accostatu <> '停用' ORDER BY emplid", new { deptId });
        }
    }
}
