/*
 * Serves the personal client list and the area and district pickers for the client form. The paged
 * list runs one filter string twice, once for the total count and once for the page, with the same
 * parameters, so the total always matches the filter.
 */
using System.Collections.Generic;
using ApiModel;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>个人客户列表（本人的私客，前 100 条）</summary>
        public static IList<CustomerListModel> getCustomerList(int emplid, string dealtype, string statu, string data)
        {
            int recordCount = 0;
            // This is page 1 of 100 with ctype 0, which means only the caller's own private
            // clients; the total is discarded.
            return getCustomerList(emplid, dealtype, statu, 0, 100, 1, ref recordCount, data);
        }

        /// <summary>个人客户列表，分页；ctype：1 公客，3 本人私客与公客，其余为本人私客；dealtype、statu 为空不限</summary>
        public static IList<CustomerListModel> getCustomerList(int emplid, string dealtype, string statu, int ctype, int selectNum, int pageIndex, ref int recordCount, string data)
        {
            // For example, ctype 1 gives only public clients, ctype 3 gives the caller's private
            // clients plus all public ones, and any other value gives only the caller's private
            // clients.
            string where = @" FROM customer c LEFT JOIN employee e ON e.emplid = c.emplid
                WHERE (@dealtype = '' OR c.dealtype = @dealtype) AND (@statu = '' OR c.statu = @statu)
                AND ((@ctype <> 1 AND c.emplid = @emplid AND c.custtype = '私客') OR (@ctype IN (1, 3) AND c.custtype = '公客'))";
            // pageIndex is 1-based: page 3 with selectNum 20 skips 40 rows. A null dealtype or
            // statu becomes '', which disables that filter.
            var paras = new { emplid, dealtype = dealtype ?? "", statu = statu ?? "", ctype, n = selectNum, skip = (pageIndex - 1) * selectNum };
            recordCount = System.Convert.ToInt32(tool.Scalar(data, "SELECT count(*)" + where, paras));
            return tool.QueryList<CustomerListModel>(data, CustomerDAL.ListColumns + where
                + " ORDER BY c.addtime DESC, c.custid DESC LIMIT @n OFFSET @skip", paras);
        }

        /// <summary>客户表单的区域</summary>
        public static IList<CustomerAreaModel> getCustomerAreaList(string data)
        {
            return tool.QueryList<CustomerAreaModel>(data, "SELECT areaid, areaname FROM customerarea ORDER BY sort, areaid");
        }

        /// <summary>区域下的板块</summary>
        public static IList<CustomerDistrictModel> getCustomerDistrictList(int areaId, string data)
        {
            return tool.QueryList<CustomerDistrictModel>(data, "SELECT districtid, districtname FROM customerdistrict WHERE areaid = @areaId ORDER BY districtid", new { areaId });
        }
    }
}
