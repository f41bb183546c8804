/*
 * Builds the caller's daily log from the house, customer and genjin tables. Each of the three
 * queries filters on addtime from the database's current_date onward, so "today" follows the
 * database clock. The emplid text is converted with Convert.ToInt32, which throws on non-numeric
 * input.
 */
using System;
using System.Collections.Generic;
using ApiModel;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 今日日志
    /// </summary>
    public partial class Common
    {
        /// <summary>今天新增的房源、客源和跟进数</summary>
        public static IList<Rizhi_ZC_1> SelectRizhi_1(string emplid, string data)
        {
            // This returns one row for a known employee, with three correlated counts, and an
            // empty list when the id matches no employee.
            return tool.QueryList<Rizhi_ZC_1>(data, @"SELECT e.emplname AS empname,
                (SELECT count(*) FROM house WHERE emplid = e.emplid AND addtime >= current_date) AS housenum,
                (SELECT count(*) FROM customer WHERE emplid = e.emplid AND addtime >= current_date) AS customernum,
                (SELECT count(*) FROM genjin WHERE emplid = e.emplid AND addtime >= current_date) AS genjinnum
                FROM employee e WHERE e.emplid = @emplid", new { emplid = Convert.ToInt32(emplid) });
        }

        /// <summary>今天的房源跟进</summary>
        public static IList<Rizhi_ZC_2> SelectRizhi_2(string emplid, string data)
        {
            // The inner joins drop follow-ups whose house or building row is gone. Rows come
            // oldest first.
            return tool.QueryList<Rizhi_ZC_2>(data, @"SELECT g.objid AS houseid, b.buildname, g.content, g.addtime FROM genjin g
                JOIN house h ON h.houseid = g.objid JOIN build b ON b.buildid = h.buildid
                WHERE g.kind = '房源' AND g.emplid = @emplid AND g.addtime >= current_date ORDER BY g.addtime", new { emplid = Convert.ToInt32(emplid) });
        }

        /// <summary>今天的客源跟进</summary>
        public static IList<Rizhi_ZC_3> SelectRizhi_3(string emplid, string data)
        {
            // Follow-ups whose customer row is gone are dropped by the join. Rows come oldest
            // first.
            return tool.QueryList<Rizhi_ZC_3>(data, @"SELECT g.objid AS custid, c.custname, g.content, g.addtime FROM genjin g
                JOIN customer c ON c.custid = g.objid
                WHERE g.kind = '客源' AND g.emplid = @emplid AND g.addtime >= current_date ORDER BY g.addtime", new { emplid = Convert.ToInt32(emplid) });
        }
    }
}
