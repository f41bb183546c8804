using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>客户详细，带最近 20 条跟进与关联房源；kind 0 只查自己的客户，1 不限归属人</summary>
        public static CustomerDetailModel getCustomerDetail(int emplid, int id, out IList<CustomerGJModel> gjList, out IList<HouseModel> houseList, int kind, string data)
        {
            gjList = new List<CustomerGJModel>();
            houseList = new List<HouseModel>();
            var model = tool.QueryModel<CustomerDetailModel>(data, @"SELECT custname AS customername, birth FROM customer
                WHERE custid = @id AND (@kind = 1 OR emplid = @emplid)", new { id, kind, emplid });
            if (model == null) return new CustomerDetailModel();
            gjList = tool.QueryList<CustomerGJModel>(data, @"SELECT g.autoid, g.addtime AS createtime, e.emplname, g.gjid, g.content AS gjinfo,
                g.gjtype, g.houseids AS houseid, g.mode FROM genjin g LEFT JOIN employee e ON e.emplid = g.emplid
                WHERE g.kind = '客源' AND g.objid = @id ORDER BY g.addtime DESC, g.id DESC LIMIT 20", new { id });
            houseList = tool.QueryList<HouseModel>(data, @"SELECT r.chrid, h.houseid, b.buildname, h.fang, h.ting, h.area, h.price
                FROM chr r JOIN house h ON h.houseid = r.houseid JOIN build b ON b.buildid = h.buildid
                WHERE r.custid = @id ORDER BY r.chrid", new { id });
            return model;
        }
    }
}
