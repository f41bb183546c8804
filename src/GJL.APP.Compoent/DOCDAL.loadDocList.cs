/*
 * Pages work summaries for one employee or for a department. It counts first to get the page
 * total, then reads the page with the same filter and parameters. seeKind 2 puts the rows in
 * teamList; any other value returns them directly.
 */
using System;
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class DOCDAL
    {
        /// <summary>
        /// 工作总结：seeKind 1 为 emplID 本人的（返回值），2 为部门 deptId 的团队总结（teamList，emplID 非 0 时只看此人）；
        /// 日期可为空；pageIndex 从 1 起，sumPages 为总页数
        /// </summary>
        public static IList<SelfDOCModel> loadDocList(int seeKind, int emplID, string beginTime, string endTime, int deptId, int creatorID, int limit, int pageSize, int pageIndex, out int sumPages, out IList<TeamDOCModel> teamList, string data)
        {
            // Empty dates become -infinity and infinity. The end date gets one day added and a
            // strict bound, so the whole end day is included.
            string where = @" WHERE d.createtime >= COALESCE(CAST(NULLIF(@beginTime, '') AS date), '-infinity')
                AND d.createtime < COALESCE(CAST(NULLIF(@endTime, '') AS date) + 1, 'infinity')"
                + (seeKind == 2 ? " AND d.deptid = @deptId AND (@emplID = 0 OR d.emplid = @emplID)" : " AND d.emplid = @emplID");
            // A pageIndex below 1 is treated as 1, so skip is never negative.
            var paras = new { beginTime = beginTime ?? "", endTime = endTime ?? "", deptId, emplID, size = pageSize, skip = (Math.Max(pageIndex, 1) - 1) * pageSize };
            int total = Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM doc d" + where, paras));
            // Ceiling division: 45 rows at 10 per page give (45 + 9) / 10 = 5 pages.
            sumPages = (total + pageSize - 1) / pageSize;
            string select = @"SELECT d.docid AS id, d.emplid, d.emplname, dp.deptname, d.ugc, to_char(d.createtime, 'YYYY.MM.DD') AS ceatetime, d.yelp, d.yelpname,
                to_char(COALESCE(d.ycreatetime, '1900-01-01'), 'YYYY.MM.DD') AS yceatetime FROM doc d LEFT JOIN department dp ON dp.deptid = d.deptid"
                + where + " ORDER BY d.createtime DESC, d.docid DESC LIMIT @size OFFSET @skip";
            if (seeKind == 2)
            {
                teamList = tool.QueryList<TeamDOCModel>(data, select, paras);
                return new List<SelfDOCModel>();
            }
            teamList = new List<TeamDOCModel>();
            return tool.QueryList<SelfDOCModel>(data, select, paras);
        }
    }
}
