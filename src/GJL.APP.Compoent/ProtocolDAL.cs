/*
 * Reads this month's signed deals for one employee or one department and sums their Distr values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApiModel;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 成交业绩
    /// </summary>
    public partial class ProtocolDAL
    {
        /// <summary>
        /// 本月业绩：searchtype 1 个人，3 部门；有业绩返回 1
        /// </summary>
        public static int getScores(int emplid, int searchtype, int isload, int deptid, int pagesize, int nowpage, out int total,
            out SumDistrModel sum, out IList<DistrDetailModel> details, out DetailSumDistrModel detailSum, int loginEmplid, string data)
        {
            // searchtype 3 filters by department, and any other value, not just 1, filters by
            // emplid. The month starts at date_trunc of the database's now().
            details = tool.QueryList<DistrDetailModel>(data, @"SELECT p.id, p.emplid, e.emplname, d.deptname, p.distr, p.signdate
                FROM protocol p JOIN employee e ON e.emplid = p.emplid LEFT JOIN department d ON d.deptid = p.deptid
                WHERE p.signdate >= date_trunc('month', now()) AND (@searchtype = 3 AND p.deptid = @deptid OR @searchtype <> 3 AND p.emplid = @emplid)
                ORDER BY p.signdate DESC", new { searchtype, deptid, emplid });
            total = details.Count;
            // Each Distr passes through Convert.ToDecimal, so a non-numeric value throws.
            decimal distr = details.Sum(x => Convert.ToDecimal(x.Distr));
            // The sum is formatted with at most two decimals and none when whole: 1234.5 becomes
            // "1234.5", and 1000 becomes "1000".
            sum = new SumDistrModel { DistrSum = distr.ToString("0.##") };
            detailSum = new DetailSumDistrModel { DistrSum = sum.DistrSum, Count = total };
            return total > 0 ? 1 : 0;
        }
    }
}
