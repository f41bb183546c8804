/*
 * Lists an employee's unfinished follow-up tasks with display fields from the house (gjkind 1) or
 * customer (gjkind 2) each task points at. The gjkind test sits inside each LEFT JOIN, so a task
 * joins only its own kind of target, and COALESCE falls back to empty strings. Ties on endtime are
 * ordered by id.
 */
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CustGJRenwuDAL
    {
        /// <summary>本人未完成的跟进任务，到期早的在前；房源任务带楼盘、室、厅、房号，客源任务带客户名</summary>
        public static IList<GenjinRenwuModel> getRewuList(int emplid, string data)
        {
            return tool.QueryList<GenjinRenwuModel>(data, @"SELECT r.id, r.rwmode, r.content AS memo, r.endtime AS totime, r.creater, r.createtime,
                r.gjkind AS kind, COALESCE(b.buildname, c.custname, '') AS name, COALESCE(h.fang::text, '') AS s1, COALESCE(h.ting::text, '') AS s2,
                COALESCE(h.houseno, '') AS dzname, COALESCE(h.dealtype, c.dealtype, '') AS dealtype
                FROM genjinrenwu r LEFT JOIN house h ON r.gjkind = 1 AND h.houseid = r.objid LEFT JOIN build b ON b.buildid = h.buildid
                LEFT JOIN customer c ON r.gjkind = 2 AND c.custid = r.objid
                WHERE r.emplid = @emplid AND r.isfinish = 0 ORDER BY r.endtime, r.id", new { emplid });
        }
    }
}
