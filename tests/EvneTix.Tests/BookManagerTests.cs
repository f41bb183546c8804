/*
 * Tests the booking list, the approver's list and the booking statistics on BookManagerController.
 * Book inserts a booking with employee 1 as booker and employee 2 as approver. Each test then
 * finds its own rows by yyid or by a date range no other test uses, because the tables are shared
 * between tests.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    /// <summary>Booking lists and booking statistics.</summary>
    public class BookManagerTests
    {
        static List<Dictionary<string, object>> List(Dictionary<string, object> r)
        {
            // Every call expected to succeed must return code 0 before its data.dataList is
            // unwrapped.
            Assert.Equal(0, r["code"]);
            return ((ArrayList)((Dictionary<string, object>)r["data"])["dataList"]).Cast<Dictionary<string, object>>().ToList();
        }

        static int Book(int kind, string house, string date, string statu = "未处理", string shixian = "")
        {
            // The date string is cast to a date in SQL, and custid is always 0 here.
            return (int)Site.Scalar(@"INSERT INTO yuyue (kind, emplid, custid, houseinfo, orderdate, statu, shixian, sprid)
                VALUES (@kind, 1, 0, @house, CAST(@date AS date), @statu, @shixian, 2) RETURNING yyid", new { kind, house, date, statu, shixian });
        }

        [Fact]
        public void BookListShowsMyBookings()
        {
            // Kind 1 is shown with the viewing-booking label, and the date comes back as
            // yyyy-MM-dd.
            int id = Book(1, "示例花园 1-101", "2030-01-02");
            var row = List(Site.Json(Site.Make<BookManagerController>().getBookList(Site.Token()))).Single(x => (int)x["YYID"] == id);
            Assert.Equal("预约看房", row["Kind"]);
            Assert.Equal("2030-01-02", row["OrderDate"]);
        }

        [Fact]
        public void BookManagerListShowsTheApproversOpenBookingsOfAKind()
        {
            int id = Book(2, "示例花园 1-102", "2030-01-03");
            string manager = Site.Token("100002");
            Assert.Contains(List(Site.Json(Site.Make<BookManagerController>().getBookManagerList(manager, 2))), x => (int)x["YYID"] == id);
            // The approver sees the kind-2 booking only when asking for kind 2.
            Assert.DoesNotContain(List(Site.Json(Site.Make<BookManagerController>().getBookManagerList(manager, 1))), x => (int)x["YYID"] == id);
        }

        [Fact]
        public void TjListCountsTheBookingsOfTheDepartmentsEmployees()
        {
            // One booking is approved and realised and one is open, so employee 1 counts Total 2,
            // YSH 1 and YSX 1.
            Book(1, "a", "2031-05-01", "已审核", "已实现");
            Book(1, "b", "2031-05-02");
            var rows = List(Site.Json(Site.Make<BookManagerController>().getTjList(Site.Token(), 2, 2, "2031-05-01", "2031-05-31")));
            var me = rows.Single(x => (int)x["EmplID"] == 1);
            Assert.Equal(2, me["Total"]);
            Assert.Equal(1, me["YSH"]);
            Assert.Equal(1, me["YSX"]);
            Assert.Contains(rows, x => (int)x["EmplID"] == 2);
        }

        [Fact]
        public void TjDetailFiltersByStatus()
        {
            int done = Book(3, "c", "2032-06-01", "已审核");
            int open = Book(3, "d", "2032-06-02");
            // Filtering by the approved status keeps the approved booking and drops the open one.
            var rows = List(Site.Json(Site.Make<BookManagerController>().getTjDetail(Site.Token(), 0, 0, "2032-06-01", "2032-06-30", "已审核", 3)));
            Assert.Contains(rows, x => (int)x["YYID"] == done);
            Assert.DoesNotContain(rows, x => (int)x["YYID"] == open);
        }

        [Fact]
        public void ABadTokenIsRefused()
        {
            // A token that cannot be read gives code -1.
            Assert.Equal(-1, Site.Json(Site.Make<BookManagerController>().getBookList("bad"))["code"]);
        }
    }
}
