/*
 * Reads yuyue bookings three ways: the caller's own submissions, items awaiting the caller's
 * approval, and per-employee or per-department statistics with matching detail rows. The
 * statistics treat an empty start or end date as unbounded, and both statistics queries choose
 * employees by empOrDept and edid.
 */
using System;
using System.Collections.Generic;
using ApiModel;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 预约管理：我的预约、待审核的预约、预约统计
    /// </summary>
    public partial class BookManagerDAL
    {
        /// <summary>
        /// kind values 1 and 2 get their own labels, and any other value, including NULL, is shown
        /// as 大客户报备.
        /// </summary>
        const string Kinds = "CASE y.kind WHEN 1 THEN '预约看房' WHEN 2 THEN '预约转带看' ELSE '大客户报备' END";

        /// <summary>我提交的预约</summary>
        public static List<BookListModel> getBookList(int emplid, string data)
        {
            // The customer join is a LEFT JOIN, so a booking without a matching customer is still
            // listed with a null custname.
            return tool.QueryList<BookListModel>(data, "SELECT y.yyid, " + Kinds + @" AS kind, c.custname, y.houseinfo, to_char(y.orderdate, 'YYYY-MM-DD') AS orderdate, y.statu
                FROM yuyue y LEFT JOIN customer c ON c.custid = y.custid WHERE y.emplid = @emplid ORDER BY y.addtime DESC", new { emplid });
        }

        /// <summary>待我审核的预约（kind：1 预约看房，2 预约转带看，3 大客户报备）</summary>
        public static List<SpListModel> getSpList(int emplid, int kind, string data)
        {
            // Only bookings still marked 未处理 for this approver and kind appear, oldest first.
            return tool.QueryList<SpListModel>(data, @"SELECT y.yyid, e.emplname, c.custname, y.houseinfo, to_char(y.orderdate, 'YYYY-MM-DD') AS orderdate, y.addtime
                FROM yuyue y JOIN employee e ON e.emplid = y.emplid LEFT JOIN customer c ON c.custid = y.custid
                WHERE y.sprid = @emplid AND y.kind = @kind AND y.statu = '未处理' ORDER BY y.addtime", new { emplid, kind });
        }

        /// <summary>预约时间段：空的起止日期不限</summary>
        static DateTime Day(string date, DateTime none)
        {
            // A null or empty date falls back to the supplied far-past or far-future bound. Any
            // other text that does not parse throws.
            return string.IsNullOrEmpty(date) ? none : Convert.ToDateTime(date);
        }

        /// <summary>预约统计：empOrDept 1 员工 edid，2 部门 edid 的各员工</summary>
        public static List<TjListModel> getTjList(int emplid, int empOrDept, int edid, string startDate, string endDate, string data)
        {
            // The date test sits in the LEFT JOIN condition, so employees with no bookings in
            // range still appear with every count 0. Any empOrDept other than 1 or 2 matches no
            // employee and returns an empty list.
            return tool.QueryList<TjListModel>(data, @"SELECT e.emplid, e.emplname, count(y.yyid) AS total,
                count(*) FILTER (WHERE y.statu = '已审核') AS ysh, count(*) FILTER (WHERE y.statu = '未处理') AS wcl,
                count(*) FILTER (WHERE y.shixian = '已实现') AS ysx, count(*) FILTER (WHERE y.shixian = '未实现') AS wsx
                FROM employee e LEFT JOIN yuyue y ON y.emplid = e.emplid AND y.orderdate BETWEEN @s AND @e
                WHERE (@empOrDept = 1 AND e.emplid = @edid) OR (@empOrDept = 2 AND e.deptid = @edid)
                GROUP BY e.emplid, e.emplname ORDER BY e.emplid",
                new { empOrDept, edid, s = Day(startDate, new DateTime(1900, 1, 1)), e = Day(endDate, new DateTime(9999, 1, 1)) });
        }

        /// <summary>统计明细：si 1 全部，2 已审核，3 未处理，4 已实现，5 未实现；kind 0 为全部类型</summary>
        public static List<TjDetailModel> getTjDetail(int emplid, int empOrDept, int edid, string startDate, string endDate, int si, int kind, string data)
        {
            return tool.QueryList<TjDetailModel>(data, @"SELECT y.yyid, e.emplname, c.custname, y.houseinfo, to_char(y.orderdate, 'YYYY-MM-DD') AS orderdate, y.statu, y.shixian
                FROM yuyue y JOIN employee e ON e.emplid = y.emplid LEFT JOIN customer c ON c.custid = y.custid
                WHERE ((@empOrDept = 1 AND e.emplid = @edid) OR (@empOrDept = 2 AND e.deptid = @edid))
                AND y.orderdate BETWEEN @s AND @e AND (@kind = 0 OR y.kind = @kind)
                AND (@si = 1 OR @si = 2 AND y.statu = '已审核' OR @si = 3 AND y.statu = '未处理' OR @si = 4 AND y.shixian = '已实现' OR @si = 5 AND y.shixian = '未实现')
                ORDER BY y.orderdate DESC, y.yyid DESC",
                new { empOrDept, edid, s = Day(startDate, new DateTime(1900, 1, 1)), e = Day(endDate, new DateTime(9999, 1, 1)), kind, si });
        }
    }
}
