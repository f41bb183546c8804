/*
 * Handles viewing appointments in yuyue: detail reads, validated creation, approval and date
 * postponement. Details use LEFT JOIN to customer and employee, so an appointment is returned even
 * when those rows are missing. The Detail text ends in a space so the owner filter can be
 * appended.
 */
using System;
using System.Collections.Generic;
using ApiModel;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 带看预约
    /// </summary>
    public partial class YuyueEditDAL
    {
        const string Detail = @"SELECT y.yyid AS id, c.custname, c.phone AS custphone, y.houseid, y.houseno, y.houseinfo, y.bookmoney, y.type, y.memo,
            to_char(y.orderdate, 'YYYY-MM-DD') AS orderdate, y.ordertimestart, y.ordertimeend, y.statu, y.auditmemo, e.emplname
            FROM yuyue y LEFT JOIN customer c ON c.custid = y.custid LEFT JOIN employee e ON e.emplid = y.emplid WHERE y.yyid = @id ";

        public static IList<YyxqModel> Yuyuexiangqing(string yyid, string type, string ca, string data)
        {
            // Returns the appointment whoever owns it. The other overload adds the emplid filter.
            return tool.QueryList<YyxqModel>(data, Detail, new { id = Convert.ToInt32(yyid) });
        }

        /// <summary>只看本人的预约</summary>
        public static IList<YyxqModel> Yuyuexiangqing(string yyid, string type, string ca, string emplid, string data)
        {
            return tool.QueryList<YyxqModel>(data, Detail + "AND y.emplid = @emplid", new { id = Convert.ToInt32(yyid), emplid = Convert.ToInt32(emplid) });
        }

        /// <summary>新增预约：新编号；-3 日期早于今天，-1 已预约过，-2 房源不是出售的</summary>
        public static int AddYuyue(string emplid, string customerid, string houseid, string houseno, string houseinfo, string bookmoney, string type, string memo,
            string orderdate, string orderdatetimestart, string orderdatetimeend, string addemplid, string data)
        {
            // Convert.ToDateTime throws on text it cannot parse.
            DateTime date = Convert.ToDateTime(orderdate);
            // Only dates before today are rejected, so an appointment for today passes.
            if (date < DateTime.Today)
            {
                return -3;
            }
            // Any appointment for the same customer and house dated today or later blocks a new
            // one, whichever employee made it.
            object n = tool.Scalar(data, "SELECT count(*) FROM yuyue WHERE custid = @c AND houseid = @h AND orderdate >= current_date",
                new { c = Convert.ToInt32(customerid), h = Convert.ToInt32(houseid) });
            if (Convert.ToInt32(n) > 0)
            {
                return -1;
            }
            // A missing house makes the scalar null, which is treated as 0, so it also returns -2.
            if (Convert.ToInt32(tool.Scalar(data, "SELECT issale FROM house WHERE houseid = @h", new { h = Convert.ToInt32(houseid) }) ?? 0) != 1)
            {
                return -2;
            }
            // sprid comes from the ProcessDAL.StoreManager SQL expression, or 0 when that yields
            // null. RETURNING yyid gives the new id.
            return Convert.ToInt32(tool.Scalar(data, @"INSERT INTO yuyue (emplid, custid, houseid, houseno, houseinfo, bookmoney, type, memo, orderdate, ordertimestart, ordertimeend, addemplid, sprid)
                VALUES (@emplid, @c, @h, @houseno, @houseinfo, @bookmoney, @type, @memo, @date, @orderdatetimestart, @orderdatetimeend, @addemplid,
                COALESCE(" + ProcessDAL.StoreManager + @", 0)) RETURNING yyid",
                new { emplid = Convert.ToInt32(emplid), c = Convert.ToInt32(customerid), h = Convert.ToInt32(houseid), houseno, houseinfo, bookmoney, type = type ?? "",
                      memo = memo ?? "", date, orderdatetimestart, orderdatetimeend, addemplid = Convert.ToInt32(addemplid) }));
        }

        /// <summary>审批：check 为审批结果（审批完成 即 已审核），yy 为审批说明，te 为回访电话</summary>
        public static int YuyueAudit(string yy, string yyid, string check, string te, string ca, string type, string data)
        {
            // The completion value is stored as the audited status. Any other check value is
            // stored verbatim.
            return tool.Execute(data, "UPDATE yuyue SET statu = CASE WHEN @check = '审批完成' THEN '已审核' ELSE @check END, auditmemo = @yy, audittel = @te WHERE yyid = @id",
                new { check, yy = yy ?? "", te = te ?? "", id = Convert.ToInt32(yyid) });
        }

        /// <summary>预约日期顺延</summary>
        public static int Yyrqsy(string yyid, string syrq, string data, string zushou, string type)
        {
            // The new date is not checked against today, unlike AddYuyue.
            return tool.Execute(data, "UPDATE yuyue SET orderdate = @d, zushou = @zushou WHERE yyid = @id",
                new { d = Convert.ToDateTime(syrq), zushou = zushou ?? "", id = Convert.ToInt32(yyid) });
        }
    }
}
