/*
 * Checks surname registration and adds or claims a customer by phone number. editCustomer runs its
 * checks in a fixed order. A valid customer with the same phone and a nonzero owner ends it with
 * -2. Next comes the employee's quota of valid customers, and only then does it either assign the
 * ownerless match or insert a new row.
 */
using System;
using System.Data;
using ApiModel;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 客源：新增（完善）客源
    /// </summary>
    public partial class CustomerDAL
    {
        /// <summary>姓氏是否已在公司登记：返回登记数，0 为没有</summary>
        public static int XSyanzheng_BELVITO(string xing, string data)
        {
            // count(*) on an exact name match, so the result is the number of matching rows rather
            // than a yes/no.
            return Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM xingshi WHERE name = @xing", new { xing }));
        }

        /// <summary>
        /// 新增客源（按电话 CustomerTel1 查重）：0 新增成功，1 公客（无归属人）转为本人私客，
        /// -2 已是他人的客源，-4 私客数已达 customerTop；isNewInto "1" 记为新进客源
        /// </summary>
        public static int editCustomer(EditCustomerModel model, int customerTop, int deptid, string deptname, int emplid, string emplname, string source,
            int opEmplid, string opEmplname, string data, string isNewInto = "0")
        {
            // Only rows with statu 有效 are considered. The lowest custid wins when a phone appears
            // more than once, and a null phone is searched as an empty string.
            DataTable dt = tool.Query(data, "SELECT custid, emplid FROM customer WHERE phone = @phone AND statu = '有效' ORDER BY custid LIMIT 1",
                new { phone = model.CustomerTel1 ?? "" });
            if (dt.Rows.Count > 0 && (int)dt.Rows[0]["emplid"] != 0)
            {
                return -2;
            }
            object own = tool.Scalar(data, "SELECT count(*) FROM customer WHERE emplid = @emplid AND statu = '有效'", new { emplid });
            // The quota check comes before claiming, so with customerTop 50 and 50 valid customers
            // already owned, even an ownerless match returns -4.
            if (Convert.ToInt32(own) >= customerTop)
            {
                return -4;
            }
            if (dt.Rows.Count > 0)
            {
                // Claiming sets only emplid and deptid on the matched row.
                tool.Execute(data, "UPDATE customer SET emplid = @emplid, deptid = @deptid WHERE custid = @custid",
                    new { emplid, deptid, custid = (int)dt.Rows[0]["custid"] });
                return 1;
            }
            tool.Execute(data, @"INSERT INTO customer (custname, firstname, lastname, phone, cclass, source, isnewinto, emplid, deptid)
                VALUES (@name, @first, @last, @phone, @cclass, @source, @isnew, @emplid, @deptid)",
                new
                {
                    name = model.CustomerName,
                    first = model.FirstName ?? "",
                    last = model.Lastname ?? "",
                    phone = model.CustomerTel1 ?? "",
                    cclass = model.Cclass ?? "",
                    source,
                    isnew = isNewInto == "1" ? 1 : 0,
                    emplid,
                    deptid
                });
            return 0;
        }
    }
}
