/*
 * Lists the caller's favourite properties and decides whether the caller may claim a property's
 * first survey. Both use skHours to turn a countdown setting into hours, with 24 as the fallback,
 * and compare a house's addtime against now minus that many hours. RobSKNew reads the countdown
 * from company parameters and reports a status code in SkHelperNew.num.
 */
using System;
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 个人中心：收藏的房源与首勘
    /// </summary>
    public partial class Common
    {
        /// <summary>
        /// 我收藏的房源，新收藏的在前；scjsq 首勘倒计时（小时），房源登记超过这个时间或已无效 isCanSK 为 1，否则 0；
        /// mode 1 只列有效房源，2 也列无效的
        /// </summary>
        public static IList<RobSkHouse> GetMySC(int emplid, string scjsq, string data, int mode)
        {
            // For example, with 24 hours, a valid house added 30 hours ago gets iscansk 1. A sale
            // house (issale = 1) shows its price in units of 10,000 with '万', and any other house
            // shows the raw price as monthly rent. A mode other than 2 behaves like 1.
            return tool.QueryList<RobSkHouse>(data, @"SELECT h.houseid, h.buildid AS buildid, b.buildname, e.dutyname,
                CASE WHEN h.issale = 1 THEN round(h.price / 10000, 2) ELSE h.price END AS price,
                CASE WHEN h.issale = 1 THEN '万' ELSE '元/月' END AS pricedw,
                CASE WHEN h.statu = '有效' AND h.addtime > now() - make_interval(hours => @hours) THEN 0 ELSE 1 END AS iscansk
                FROM shoucang s JOIN house h ON h.houseid = s.houseid JOIN build b ON b.buildid = h.buildid
                LEFT JOIN employee e ON e.emplid = h.emplid
                WHERE s.emplid = @emplid AND (@mode = 2 OR h.statu = '有效') ORDER BY s.addtime DESC, h.houseid DESC",
                new { emplid, hours = skHours(scjsq), mode });
        }

        /// <summary>
        /// 能否抢首勘（kind 0 只检查）：num 0 可以，-2 他人已首勘，-3 本人已首勘，-4 已过首勘倒计时，-5 房源无效，-6 本人的房源
        /// </summary>
        public static SkHelperNew RobSKNew(int emplid, string houseid, int kind, string data)
        {
            var helper = new SkHelperNew();
            // The shoukan subquery must find at most one row per house, because PostgreSQL raises
            // an error when a scalar subquery returns more than one row.
            var dt = tool.Query(data, @"SELECT h.emplid, h.statu, (SELECT emplid FROM shoukan WHERE houseid = h.houseid) AS skemplid,
                h.addtime > now() - make_interval(hours => @hours) AS inwindow FROM house h WHERE h.houseid = @houseid",
                new { houseid = Convert.ToInt32(houseid), hours = skHours(CommonDAL.GetCompanyParameterInfo("首勘倒计时", data)) });
            // The checks run in a fixed order: a missing or invalid house wins, then any existing
            // first survey, then the caller's own house, then the time window. When no check
            // trips, num keeps the value SkHelperNew starts with.
            if (dt.Rows.Count == 0 || (string)dt.Rows[0]["statu"] != "有效")
                helper.num = -5;
            else if (dt.Rows[0]["skemplid"] != DBNull.Value)
                helper.num = (int)dt.Rows[0]["skemplid"] == emplid ? -3 : -2;
            else if ((int)dt.Rows[0]["emplid"] == emplid)
                helper.num = -6;
            else if (!(bool)dt.Rows[0]["inwindow"])
                helper.num = -4;
            return helper;
        }

        /// <summary>清空我的收藏，返回清掉的条数</summary>
        public static int ClearAll(int emplid, string data)
        {
            // The returned count is the number of rows Execute reports as deleted; it is 0 when
            // the caller had no favourites.
            return tool.Execute(data, "DELETE FROM shoucang WHERE emplid = @emplid", new { emplid });
        }

        /// <summary>
        /// Empty or non-numeric countdown text falls back to 24 hours.
        /// </summary>
        static int skHours(string scjsq)
        {
            int hours;
            return int.TryParse(scjsq, out hours) ? hours : 24;
        }
    }
}
