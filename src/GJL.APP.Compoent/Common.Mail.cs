/*
 * Address-book search. Both methods build on one employee–department query that matches the key
 * anywhere in the name, the department name or the phone. The query skips accounts whose accostatu
 * is '停用' and sorts by department sort order, then by department and employee id. The _HZ variant
 * also leaves out the caller and reports a headcount taken from a separate query.
 */
using System;
using System.Collections.Generic;
using ApiModel;

namespace GJL.APP.Compoent
{
    public partial class Common
    {
        const string MailSql = @"SELECT e.emplid, e.emplname, e.deptid, d.deptname, e.dutyname, e.positionname, e.phone
            FROM employee e LEFT JOIN department d ON d.deptid = e.deptid
            WHERE (e.emplname ILIKE @key OR d.deptname ILIKE @key OR e.phone ILIKE @key) AND e.accostatu <> '停用' ";

        /// <summary>通讯录：姓名、部门或电话含 key 的在用员工</summary>
        public static IList<MailModel> GetApiMailModelList(string key, string data)
        {
            // A null key becomes the pattern "%%", which matches any row where at least one of the
            // three searched columns is non-null.
            return tool.QueryList<MailModel>(data, MailSql + "ORDER BY d.sort, e.deptid, e.emplid", new { key = "%" + (key ?? "") + "%" });
        }

        /// <summary>通讯录（_HZ 版）：同上但不含本人；total 为通讯录的总人数</summary>
        public static IList<MailModel_HZ> GetApiMailModelList_HZ(string key, string data, int emplid, out int total)
        {
            // The total ignores the key and includes the caller, so it counts every account not
            // marked '停用' and can be larger than the returned list.
            total = Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM employee WHERE accostatu <> '停用'"));
            return tool.QueryList<MailModel_HZ>(data, MailSql + "AND e.emplid <> @emplid ORDER BY d.sort, e.deptid, e.emplid",
                new { key = "%" + (key ?? "") + "%", emplid });
        }
    }
}
