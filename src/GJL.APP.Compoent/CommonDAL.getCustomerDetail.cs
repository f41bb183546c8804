/*
 * Loads one customer with its latest follow-ups and linked houses, and skips both list queries
 * when the customer is not found or not visible.
 */
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>客户详细，带最近 20 条跟进与关联房源；kind 0 只查自己的客户，1 不限归属人（客户不存在时为空的模型）</summary>
        public static CustomerDetailModel getCustomerDetail(int emplid, int id, out IList<CustomerGJModel> gjList, out IList<HouseModel> houseList, int kind, string data)
        {
            // The out lists are set first, so callers get empty lists rather than null on the
            // early return.
            gjList = new List<CustomerGJModel>();
            houseList = new List<HouseModel>();
            // Kind 1 ignores ownership; any other kind requires c.emplid to equal emplid.
            var model = tool.QueryModel<CustomerDetailModel>(data, @"SELECT c.custid, c.custname AS customername, c.phone, c.birth, e.emplname, c.addtime
                FROM customer c LEFT JOIN employee e ON e.emplid = c.emplid WHERE c.custid = @id AND (@kind = 1 OR c.emplid = @emplid)", new { id, kind, emplid });
            if (model == null) return new CustomerDetailModel();
            // Same columns as loadGenjinList's first page, capped at 20 rows.
            gjList = tool.QueryList<CustomerGJModel>(data, @"SELECT g.autoid, g.gjid, g.gjtype, g.content AS gjinfo, g.mode, g.houseids AS houseid, e.emplname,
                to_char(g.addtime, 'YYYY-MM-DD HH24:MI') AS createtime FROM genjin g LEFT JOIN employee e ON e.emplid = g.emplid
                WHERE g.kind = '客源' AND g.objid = @id ORDER BY g.addtime DESC, g.id DESC LIMIT 20", new { id });
            // Houses are linked through chr rows and ordered by chrid.
            houseList = tool.QueryList<HouseModel>(data, @"SELECT r.chrid, h.houseid, b.buildname, h.fang, h.ting, h.area, h.price
                FROM chr r JOIN house h ON h.houseid = r.houseid JOIN build b ON b.buildid = h.buildid
                WHERE r.custid = @id ORDER BY r.chrid", new { id });
            return model;
        }
    }
}
