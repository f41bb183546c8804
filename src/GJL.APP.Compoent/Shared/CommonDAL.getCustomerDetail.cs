using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>客源详细，及最近 20 条跟进和关联的房源（客源不存在时为空的模型）</summary>
        public static CustomerDetailModel getCustomerDetail(int emplid, int custid, out IList<CustomerGJModel> gjList, out IList<HouseModel> houses, int kind, string data)
        {
            gjList = tool.QueryList<CustomerGJModel>(data, @"SELECT g.autoid, g.gjid, g.gjtype, g.content AS gjinfo, g.mode, g.houseid, e.emplname,
                to_char(g.addtime, 'YYYY-MM-DD HH24:MI') AS createtime FROM genjin g LEFT JOIN employee e ON e.emplid = g.emplid
                WHERE g.kind = '客源' AND g.objid = @custid ORDER BY g.addtime DESC, g.id DESC LIMIT 20", new { custid });
            houses = tool.QueryList<HouseModel>(data, @"SELECT c.chrid, c.houseid, b.buildname, h.price FROM chr c
                JOIN house h ON h.houseid = c.houseid JOIN build b ON b.buildid = h.buildid WHERE c.custid = @custid ORDER BY c.chrid", new { custid });
            return tool.QueryModel<CustomerDetailModel>(data, @"SELECT c.custid, c.custname AS customername, c.phone, c.birth, e.emplname, c.addtime
                FROM customer c LEFT JOIN employee e ON e.emplid = c.emplid WHERE c.custid = @custid", new { custid }) ?? new CustomerDetailModel();
        }
    }
}
