/*
 * Two single-value reads: a rate check on recent phone-number views and a lookup of a named
 * company parameter.
 */
using System;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>违规查看电话：一分钟内查看电话达 10 次返回 true</summary>
        public static bool warn(string id, int emplid, string data)
        {
            // Counts this employee's seephonelog rows from the last minute of database time; 10 or
            // more returns true.
            object n = tool.Scalar(data, "SELECT count(*) FROM seephonelog WHERE emplid = @emplid AND addtime > now() - interval '1 minute'", new { emplid });
            return Convert.ToInt32(n) >= 10;
        }

        /// <summary>公司参数（parameter 表中的名称），如“首勘倒计时”；没有为空串</summary>
        public static string GetCompanyParameterInfo(string name, string data)
        {
            // When a name appears more than once, the row with the lowest id wins.
            return (string)tool.Scalar(data, "SELECT pvalue FROM parameter WHERE pname = @name ORDER BY id LIMIT 1", new { name }) ?? "";
        }
    }
}
