/*
 * Searches employees who are not disabled by name, account or phone, and returns each with its
 * department name, ordered by employee id.
 */
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 员工
    /// </summary>
    public partial class EmployeeDAL
    {
        /// <summary>员工查询：姓名、工号或电话含 key 的在用员工</summary>
        public static IList<EmployeeListModel> getEmployeeList(string key, string data)
        {
            // A null key becomes "%%", which matches any non-null value; ILIKE ignores case, and
            // the LEFT JOIN keeps employees who have no department row.
            return tool.QueryList<EmployeeListModel>(data, @"SELECT e.emplid, e.emplname, d.deptname, e.dutyname, e.phone
                FROM employee e LEFT JOIN department d ON d.deptid = e.deptid
                WHERE (e.emplname ILIKE @key OR e.emplacco ILIKE @key OR e.phone ILIKE @key) AND e.accostatu <> '停用'
                ORDER BY e.emplid", new { key = "%" + (key ?? "") + "%" });
        }
    }
}
