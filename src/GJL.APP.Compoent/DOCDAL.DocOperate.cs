/*
 * Creates, rewrites or reviews a daily work summary depending on operateKind; values other than 1,
 * 2 or 3 return 0.
 */
using System;

namespace GJL.APP.Compoent
{
    public partial class DOCDAL
    {
        /// <summary>
        /// 工作总结操作：operateKind 1 新写（今天已写过返回 -1，成功返回编号），2 重做 docId，3 点评 docId（yelp）；
        /// 返回大于 0 为成功
        /// </summary>
        public static int DocOperate(string ugc, int emplid, string emplname, string yelp, int operatorId, string operatorName, int operateKind, int docId, string data)
        {
            if (operateKind == 1)
            {
                // Any summary created from the start of today onward blocks a second one the same
                // day.
                if (Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM doc WHERE emplid = @emplid AND createtime >= current_date", new { emplid })) > 0)
                {
                    return -1;
                }
                // The row is built from the employee record, so it takes the employee's current
                // deptid; when emplid is not in employee, nothing is inserted.
                return Convert.ToInt32(tool.Scalar(data, @"INSERT INTO doc (emplid, emplname, deptid, ugc)
                    SELECT emplid, @emplname, deptid, @ugc FROM employee WHERE emplid = @emplid RETURNING docid", new { emplid, emplname, ugc = ugc ?? "" }));
            }
            if (operateKind == 2)
            {
                // A rewrite only touches the author's own summary and clears the earlier review
                // fields, so the summary waits for a new review.
                return tool.Execute(data, "UPDATE doc SET ugc = @ugc, createtime = now(), yelp = '', yelpid = 0, yelpname = '', ycreatetime = NULL WHERE docid = @docId AND emplid = @emplid",
                    new { ugc = ugc ?? "", docId, emplid });
            }
            if (operateKind == 3)
            {
                return tool.Execute(data, "UPDATE doc SET yelp = @yelp, yelpid = @operatorId, yelpname = @operatorName, ycreatetime = now() WHERE docid = @docId",
                    new { yelp = yelp ?? "", operatorId, operatorName, docId });
            }
            return 0;
        }
    }
}
