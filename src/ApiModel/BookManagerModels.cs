/*
 * Shapes for the booking module: badge counts, the caller's own bookings, bookings waiting for the
 * caller's review, and per-employee statistics with their detail rows. YYID is the booking key on
 * the list, review and detail rows, and EmplID keys a statistics row. Dates and status values are
 * strings.
 */
namespace ApiModel
{
    /// <summary>预约管理的提示数</summary>
    public class GuanliNum_ZC
    {
        /// <summary>
        /// Two integer counts; a fresh instance reports 0 for both.
        /// </summary>
        public int YYGLNum { get; set; }
        public int YYSPNum { get; set; }
    }

    /// <summary>我的预约</summary>
    public class BookListModel
    {
        public int YYID { get; set; }
        public string Kind { get; set; }
        public string CustName { get; set; }
        public string HouseInfo { get; set; }
        public string OrderDate { get; set; }
        public string Statu { get; set; }
    }

    /// <summary>待我审核的预约</summary>
    public class SpListModel
    {
        public int YYID { get; set; }
        public string EmplName { get; set; }
        public string CustName { get; set; }
        public string HouseInfo { get; set; }
        public string OrderDate { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>预约统计：按员工</summary>
    public class TjListModel
    {
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        /// <summary>
        /// Total sits beside four other integer counters, and nothing here checks that they add up
        /// to it, so the code that fills a row must keep them consistent.
        /// </summary>
        public int Total { get; set; }
        public int YSH { get; set; }
        public int WCL { get; set; }
        public int YSX { get; set; }
        public int WSX { get; set; }
    }

    /// <summary>预约统计明细</summary>
    public class TjDetailModel
    {
        public int YYID { get; set; }
        public string EmplName { get; set; }
        public string CustName { get; set; }
        public string HouseInfo { get; set; }
        public string OrderDate { get; set; }
        public string Statu { get; set; }
        /// <summary>
        /// ShiXian is an extra string that only the detail rows carry, next to Statu.
        /// </summary>
        public string ShiXian { get; set; }
    }
}
