/*
 * Searches departments and active employees by substring. Both queries share one parameter object,
 * so the same key and scope apply to each.
 */
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>
        /// 归属搜索：名称含 key 的部门（返回）与姓名、工号含 key 的员工（esList，不含停用）；员工、店经理只在本部门内搜
        /// </summary>
        public static IList<DepartmentSearchModel> guishuSearch(string key, int emplid, out IList<EmployeeSearchModel> esList, string dutyName, string data)
        {
            // Duty names 员工 and 店经理 set own to 1, which limits both lists to the caller's
            // department; any other duty searches everywhere.
            int own = dutyName == "员工" || dutyName == "店经理" ? 1 : 0;
            // A null key becomes "%%", which matches every row.
            var paras = new { key = "%" + (key ?? "") + "%", own, emplid };
            esList = tool.QueryList<EmployeeSearchModel>(data, @"SELECT e.emplid, e.emplname, e.deptid, d.deptname
                FROM employee e LEFT JOIN department d ON d.deptid = e.deptid
                WHERE (e.emplname ILIKE @key OR e.emplacco ILIKE @key) AND e.accostatu <> '停用'
                AND (@own = 0 OR e.deptid = (SELECT deptid FROM employee WHERE emplid = @emplid)) ORDER BY e.emplid", paras);
            return tool.QueryList<DepartmentSearchModel>(data, @"SELECT deptid, deptname, parentid FROM department
                WHERE deptname ILIKE @key AND (@own = 0 OR deptid = (SELECT deptid FROM employee WHERE emplid = @emplid))
                ORDER BY sort, deptid", paras);
        }
    }
}
