/*
 * Pages through an employee's notices. One shared WHERE fragment and one parameter object feed
 * first a count for the page total, then the page query.
 */
using System;
using System.Collections.Generic;
using ApiModel;

namespace GJL.APP.Compoent
{
    public partial class NoticeDAL
    {
        const int NoticePageSize = 10;

        /// <summary>
        /// 我的通知，每页 10 条，新的在前：nowpage 页码（空为 1），startdate/enddate 发布日期范围，category 类别，
        /// keyword 标题关键字；没有通知时 msg 为提示，maxpage 为总页数
        /// </summary>
        public static IList<NewsInfo> getmynotice(string nowpage, string startdate, string enddate, string category, string emplid, string keyword,
            ref string msg, ref string maxpage, string data)
        {
            // NULLIF turns an empty date into NULL before the cast, so '' never reaches CAST.
            // Adding 1 to the end date keeps the whole end day in the range.
            string where = @" FROM notice WHERE emplid = @emplid AND (@start = '' OR addtime >= CAST(NULLIF(@start, '') AS date))
                AND (@end = '' OR addtime < CAST(NULLIF(@end, '') AS date) + 1) AND (@category = '' OR category = @category) AND title ILIKE @keyword";
            int page = string.IsNullOrEmpty(nowpage) ? 1 : Convert.ToInt32(nowpage);
            var paras = new
            {
                emplid = string.IsNullOrEmpty(emplid) ? 0 : Convert.ToInt32(emplid),
                start = startdate ?? "",
                end = enddate ?? "",
                category = category ?? "",
                keyword = "%" + (keyword ?? "") + "%",
                skip = (page - 1) * NoticePageSize,
                size = NoticePageSize
            };
            int total = Convert.ToInt32(tool.Scalar(data, "SELECT count(*)" + where, paras));
            // This is ceiling division: 21 notices give (21+9)/10 = 3 pages, and no notices give
            // 0. msg is set only when there are none.
            maxpage = ((total + NoticePageSize - 1) / NoticePageSize).ToString();
            if (total == 0)
            {
                msg = "暂无通知";
            }
            // Page 3 skips 20 rows and takes 10. id breaks ties on addtime, so pages do not
            // overlap.
            return tool.QueryList<NewsInfo>(data, "SELECT id, title, content AS info, url, addtime, category" + where + " ORDER BY addtime DESC, id DESC LIMIT @size OFFSET @skip", paras);
        }
    }
}
