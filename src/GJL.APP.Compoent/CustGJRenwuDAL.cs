/*
 * Loads one employee's tasks on a house or customer, counts them, and fetches the target's name
 * and deal type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApiModel;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 跟进任务
    /// </summary>
    public partial class CustGJRenwuDAL
    {
        /// <summary>某房源（gjkind 1）或客源（2）上本人的跟进任务、完成数和对象信息</summary>
        public static IList<CustGJRenwuModel> loadGenjinRewu(int emplid, int gid, int gjkind, out GenjinNumModel genjinNum, out GjInfo gjInfo, string data)
        {
            var list = tool.QueryList<CustGJRenwuModel>(data, @"SELECT id, rwmode, content, isfinish, endtime FROM genjinrenwu
                WHERE emplid = @emplid AND objid = @gid AND gjkind = @gjkind ORDER BY endtime", new { emplid, gid, gjkind });
            // Counts come from the loaded list, not a second query; Unfinished covers every task
            // whose IsFinish is not 1, so 5 tasks with 2 finished give 3.
            genjinNum = new GenjinNumModel { Total = list.Count, Finished = list.Count(x => x.IsFinish == 1) };
            genjinNum.Unfinished = genjinNum.Total - genjinNum.Finished;
            // gjkind 1 reads the house and its building; any other value is looked up as a
            // customer.
            gjInfo = gjkind == 1
                ? tool.QueryModel<GjInfo>(data, @"SELECT h.houseid AS id, b.buildname AS name, h.dealtype, h.houseuse FROM house h
                    JOIN build b ON b.buildid = h.buildid WHERE h.houseid = @gid", new { gid })
                : tool.QueryModel<GjInfo>(data, "SELECT custid AS id, custname AS name, dealtype FROM customer WHERE custid = @gid", new { gid });
            // A null lookup result is replaced, so callers get an empty GjInfo instead of null.
            gjInfo = gjInfo ?? new GjInfo();
            return list;
        }
    }
}
