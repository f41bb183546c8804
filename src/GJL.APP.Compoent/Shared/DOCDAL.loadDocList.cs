using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class DOCDAL
    {
        /// <summary>
        /// 工作总结列表，新的在前：seeKind 1 emplid 本人的（返回），2 部门 deptId 的（emplid 为 0 时全部门，由 teamList 带回）；
        /// begintime/endtime 为空不限；limit 1 只列未点评的；sumPages 总页数
        /// </summary>
        public static IList<SelfDOCModel> loadDocList(int seeKind, int emplid, string begintime, string endtime, int deptId, int loginEmplid, int limit,
            int pagesize, int pageIndex, out int sumPages, out IList<TeamDOCModel> teamList, string data)
        {
            string where = @" FROM doc WHERE (@seeKind = 2 AND deptid = @deptId AND (@emplid = 0 OR emplid = @emplid) OR @seeKind <> 2 AND emplid = @emplid)
                AND (@b = '' OR createtime >= CAST(NULLIF(@b, '') AS date)) AND (@e = '' OR createtime < CAST(NULLIF(@e, '') AS date) + 1)
                AND (@limit <> 1 OR yelp = '')";
            var paras = new { seeKind, deptId, emplid, b = begintime ?? "", e = endtime ?? "", limit, size = pagesize, skip = (pageIndex - 1) * pagesize };
            int total = System.Convert.ToInt32(tool.Scalar(data, "SELECT count(*)" + where, paras));
            sumPages = pagesize > 0 ? (total + pagesize - 1) / pagesize : 0;
            string sql = @"SELECT id, emplid, emplname, ugc, yelp, yemplname, to_char(createtime, 'YYYY.MM.DD') AS createtime,
                to_char(ycreatetime, 'YYYY.MM.DD') AS yceatetime" + where + " ORDER BY createtime DESC, id DESC LIMIT @size OFFSET @skip";
            if (seeKind == 2)
            {
                teamList = tool.QueryList<TeamDOCModel>(data, sql, paras);
                return new List<SelfDOCModel>();
            }
            teamList = new List<TeamDOCModel>();
            return tool.QueryList<SelfDOCModel>(data, sql, paras);
        }
    }
}
