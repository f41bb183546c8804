/*
 * Serves the customer management screens: a filtered paged list, detail with the owner's name,
 * ownership and type checks, moving a private customer to public, searching by phone, id or name,
 * and the source list. The list queries share ListColumns, which expects a FROM clause with alias
 * c for customer and e for employee appended after it.
 */
using System;
using System.Collections.Generic;
using GJL.APP.Domain;
using Microsoft.Net.Helper;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 客源：管理列表、详细、私客转公客、公客查询、来源
    /// </summary>
    public partial class CustomerDAL
    {
        /// <summary>客户列表的列（接 FROM customer c LEFT JOIN employee e）</summary>
        internal const string ListColumns = @"SELECT c.custid AS customerid, c.custname AS customername, c.phone, c.custtype, c.dealtype,
            c.fang, c.price, c.area, c.floor, e.emplname, c.addtime";

        /// <summary>客户管理列表（不分私客公客）</summary>
        public static IList<CustomerListModel> getManagerCustomerList(int emplid, string dealtype, string statu, string fang, double leastprice, double highestprice, double minacreage, double maxacreage, string searchkey, int jiedian, int jiedianmemo, int leastfloor, int highestfloor, int selectNum, int pageIndex, ref int recordCount, int istalk, string dutyName, string data)
        {
            // This overload passes ctype 3, so private and public customers are both listed.
            return getManagerCustomerList(emplid, dealtype, statu, fang, leastprice, highestprice, minacreage, maxacreage, searchkey, jiedian, jiedianmemo, leastfloor, highestfloor, selectNum, pageIndex, ref recordCount, istalk, dutyName, 3, data);
        }

        /// <summary>
        /// 客户管理列表，分页。jiedian：1 部门（jiedianmemo 为部门编号），2 员工（jiedianmemo 为员工编号），其余全部；
        /// ctype：1 公客，3 全部，其余为私客；价格、面积、楼层、房数为 0 或空时不限；searchkey 查姓名或电话
        /// </summary>
        public static IList<CustomerListModel> getManagerCustomerList(int emplid, string dealtype, string statu, string fang, double leastprice, double highestprice, double minacreage, double maxacreage, string searchkey, int jiedian, int jiedianmemo, int leastfloor, int highestfloor, int selectNum, int pageIndex, ref int recordCount, int istalk, string dutyName, int ctype, string data)
        {
            int rooms;
            // A non-numeric or empty fang parses to 0, which switches the room filter off.
            int.TryParse(fang, out rooms);
            // Each filter is written as (@p = default OR condition), so one SQL text serves every
            // combination. jiedian 1 tests deptid and 2 tests emplid against the same jiedianmemo;
            // any other jiedian leaves both tests true.
            string where = @" FROM customer c LEFT JOIN employee e ON e.emplid = c.emplid
                WHERE c.statu = @statu AND (@dealtype = '' OR c.dealtype = @dealtype) AND (@rooms = 0 OR c.fang = @rooms)
                AND (@leastprice = 0 OR c.price >= @leastprice) AND (@highestprice = 0 OR c.price <= @highestprice)
                AND (@minacreage = 0 OR c.area >= @minacreage) AND (@maxacreage = 0 OR c.area <= @maxacreage)
                AND (@leastfloor = 0 OR c.floor >= @leastfloor) AND (@highestfloor = 0 OR c.floor <= @highestfloor)
                AND (@key = '' OR c.custname LIKE '%' || @key || '%' OR c.phone LIKE '%' || @key || '%')
                AND ((@jiedian <> 1 OR c.deptid = @memo) AND (@jiedian <> 2 OR c.emplid = @memo))
                AND (@ctype = 3 OR c.custtype = CASE WHEN @ctype = 1 THEN '公客' ELSE '私客' END)";
            // skip is (pageIndex - 1) * selectNum, so page 3 with 20 per page skips 40 rows. The
            // same parameters feed both the count and the page query, so the two agree.
            var paras = new { statu, dealtype = dealtype ?? "", rooms, leastprice, highestprice, minacreage, maxacreage, leastfloor, highestfloor,
                key = searchkey ?? "", jiedian, memo = jiedianmemo, ctype, n = selectNum, skip = (pageIndex - 1) * selectNum };
            recordCount = Convert.ToInt32(tool.Scalar(data, "SELECT count(*)" + where, paras));
            // Newest addtime first, with custid as the tie-break, keeps the row order fixed
            // between page requests.
            return tool.QueryList<CustomerListModel>(data, ListColumns + where + " ORDER BY c.addtime DESC, c.custid DESC LIMIT @n OFFSET @skip", paras);
        }

        /// <summary>客户详细（管理查看，不限归属人），EmplName 为归属人</summary>
        public static ManagerCustomerDetailModel getManagerCustomerDetail(string id, int emplid, ref IList<CustomerGJModel> gjList, ref IList<HouseModel> houseList, string data)
        {
            // A non-numeric id makes Convert.ToInt32 throw FormatException.
            int custid = Convert.ToInt32(id);
            var model = PlatformApi.ConvertModelToModel<ManagerCustomerDetailModel, CustomerDetailModel>(CommonDAL.getCustomerDetail(emplid, custid, out gjList, out houseList, 1, data));
            // The owner name comes from a separate join on the customer's emplid.
            model.EmplName = (string)tool.Scalar(data, "SELECT e.emplname FROM customer c JOIN employee e ON e.emplid = c.emplid WHERE c.custid = @custid", new { custid });
            return model;
        }

        /// <summary>是否为客户的归属人：1 是，0 否</summary>
        public static int PdGsr(int customerID, int emplid, string data)
        {
            // Counts rows matching both the id and the owner, so any positive count gives 1.
            object n = tool.Scalar(data, "SELECT count(*) FROM customer WHERE custid = @customerID AND emplid = @emplid", new { customerID, emplid });
            return Convert.ToInt32(n) > 0 ? 1 : 0;
        }

        /// <summary>客户类型：私客、公客</summary>
        public static string getCustomerType(int customerID, string data)
        {
            // A null scalar result is returned as an empty string.
            return (string)tool.Scalar(data, "SELECT custtype FROM customer WHERE custid = @customerID", new { customerID }) ?? "";
        }

        /// <summary>私客转公客，并记一条跟进</summary>
        public static int CustomerSzZ(int deptid, int emplid, int customerID, string deptName, string emplName, string data)
        {
            // The follow-up text is deptName followed by emplName. The insert runs before the
            // update, and the method returns the update's row count, so 0 means no customer had
            // that id.
            tool.Execute(data, @"INSERT INTO genjin (kind, objid, emplid, gjtype, content, autoid)
                VALUES ('客源', @customerID, @emplid, '私转公', @content, 1)", new { customerID, emplid, content = deptName + emplName + "将私客转为公客" });
            return tool.Execute(data, "UPDATE customer SET custtype = '公客' WHERE custid = @customerID", new { customerID });
        }

        /// <summary>查公客：kind 0 电话，1 客源编号，2 姓名（模糊）</summary>
        public static IList<CustomerListModel> SelectCuGkjs(string gkmh, int kind, string data)
        {
            // Only rows with custtype 公客 are searched, newest id first.
            return tool.QueryList<CustomerListModel>(data, ListColumns + @" FROM customer c LEFT JOIN employee e ON e.emplid = c.emplid
                WHERE c.custtype = '公客' AND " + SearchBy + " ORDER BY c.custid DESC", new { k = gkmh, kind });
        }

        /// <summary>查公客与本人的私客：kind 0 电话，1 客源编号，2 姓名（模糊）</summary>
        public static IList<CustomerListModel> SelectCuGkjsNew(string gkmh, int kind, int emplid, string data)
        {
            // Adds the caller's own customers of any type to the public ones.
            return tool.QueryList<CustomerListModel>(data, ListColumns + @" FROM customer c LEFT JOIN employee e ON e.emplid = c.emplid
                WHERE (c.custtype = '公客' OR c.emplid = @emplid) AND " + SearchBy + " ORDER BY c.custid DESC", new { k = gkmh, kind, emplid });
        }

        /// <summary>
        /// kind 0 matches the phone exactly, 1 compares custid as text and 2 is a substring match
        /// on the name; any other kind matches nothing.
        /// </summary>
        const string SearchBy = "((@kind = 0 AND c.phone = @k) OR (@kind = 1 AND c.custid::text = @k) OR (@kind = 2 AND c.custname LIKE '%' || @k || '%'))";

        /// <summary>客源来源</summary>
        public static IList<CustomerCource> CustomerCource(string data)
        {
            return tool.QueryList<CustomerCource>(data, "SELECT sourceid, sourcename FROM customersource ORDER BY sourceid");
        }
    }
}
