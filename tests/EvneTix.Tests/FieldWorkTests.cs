/*
 * Runs the field-work controllers end to end against the shared database, building a new
 * controller with Site.Make for each call. JSON replies are unpacked with List and Row, and dates
 * go in as yyyy-MM-dd strings from Today, so the tests read records written on the day of the run.
 * Rules under test are checked both by an accepting call and by the exact refusal text of a
 * rejecting one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    /// <summary>Vouchers, portal publishing, shop patrols, bookings, follow-up tasks, daily logs.</summary>
    public class FieldWorkTests
    {
        static string Today { get { return DateTime.Today.ToString("yyyy-MM-dd"); } }
        /// <summary>
        /// The "data" member as the ArrayList that list replies carry; it throws when data is a
        /// single object.
        /// </summary>
        static ArrayList List(Dictionary<string, object> r) { return (ArrayList)r["data"]; }
        static Dictionary<string, object> Row(object o) { return (Dictionary<string, object>)o; }

        [Fact]
        public void VouchersAddListCountAndDeleteTodaysOnly()
        {
            string token = Site.Token();
            var qz = Site.Make<QzChaozuo_BELVITOController>();
            // AddQuanzheng reports success as code 200.
            Assert.Equal(200, Site.Json(qz.AddQuanzheng(token, "过户", "赵买", "钱卖", "示例花园1栋101"))["code"]);
            var records = List(Site.Json(Site.Make<QzChaozuo_BELVITOController>().Qzrzjl(token, Today, Today)));
            // Last picks the newest '过户' record in case earlier runs left others today.
            var mine = Row(records.Cast<object>().Last(r => (string)Row(r)["Chaozuoxiangmu"] == "过户"));
            // Qztjdetail returns plain strings that start with the item name and a colon.
            Assert.Contains(List(Site.Json(Site.Make<QzChaozuo_BELVITOController>().Qztjdetail(token, Today, Today))).Cast<string>(), s => s.StartsWith("过户:"));

            int old = (int)Site.Scalar("INSERT INTO quanzheng (emplid, chaozuoxiangmu, addtime) VALUES (1, '抵押', now() - interval '2 days') RETURNING id");
            Assert.Equal("只能删除当日的记录", Site.Json(Site.Make<QzChaozuo_BELVITOController>().Delqzrz(token, old))["info"]);
            Assert.Equal(200, Site.Json(Site.Make<QzChaozuo_BELVITOController>().Delqzrz(token, (int)mine["ID"]))["code"]);
            // A bad token here gives code 100, not the -1 used by other controllers.
            Assert.Equal(100, Site.Json(Site.Make<QzChaozuo_BELVITOController>().AddQuanzheng("bad"))["code"]);
        }

        [Fact]
        public void ContractsArePagedAndSearched()
        {
            string token = Site.Token();
            // The search finds the seeded contract on page 1, and page 2 of the same search is
            // empty.
            var found = List(Site.Json(Site.Make<QzChaozuo_BELVITOController>().ContractList(token, 1, "HT0002")));
            Assert.Equal("孙买", Row(found[0])["Buyer"]);
            Assert.Empty(List(Site.Json(Site.Make<QzChaozuo_BELVITOController>().ContractList(token, 2, "HT0002"))));
        }

        [Fact]
        public void PublishingReachesEachPortalTimeAfterTime()
        {
            Site.Standin();
            // each reply is closed, or the connections to the portal run out after a few publishes
            for (int i = 0; i < 5; i++)
            {
                // TickCount is added to make each loop's title and text distinct, so the Contains
                // checks match this iteration's request.
                string title = "示例花园三房" + Environment.TickCount, text = "五十八同城的描述" + Environment.TickCount;
                var anjuke = Site.Make<Yijianfabu_BELVITOController>();
                // The result is written to Response rather than returned, so the test checks the
                // recorded portal request and FakeResponse.Written.
                anjuke.Yijian_Add("b1", "1001", "", "1", "98", "3-2-1", "150", "5", "2010", "2", "", "", title, "描述", "", "", "1", "", "", "", "1", "", "", "");
                Assert.Contains(Site.Sent("/1.0/rest/properties/add"), r => ((string)r["body"]).Contains(title));
                Assert.NotEmpty(((FakeResponse)anjuke.Response).Written.ToString());

                // The second publish posts to the same portal path and is told apart by its text.
                Site.Make<Yijianfabu_BELVITOController>().Yijian_58("15", "3101", text, "", "3000", "2", "1", "1", "", "60", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                Assert.Contains(Site.Sent("/1.0/rest/properties/add"), r => ((string)r["body"]).Contains(text));
            }
        }

        [Fact]
        public void ShopPatrolsOncePerShopADay()
        {
            string token = Site.Token();
            // Selectmd finds the shop by name, and its MdID keys the patrol calls.
            var shops = List(Site.Json(Site.Make<Xuandian_ZCController>().Selectmd(token, "一分店")));
            string mdid = Row(shops[0])["MdID"].ToString();
            // Removes earlier patrols of this shop, since a same-day patrol would make the first
            // Addxd below a duplicate.
            Site.Sql("DELETE FROM xundian WHERE mdid = @m", new { m = int.Parse(mdid) });
            Assert.Equal(200, Site.Json(Site.Make<Xuandian_ZCController>().Addxd(token, "卫生良好", mdid, "一分店", "示例路1号", "104.06", "30.67"))["code"]);
            // A second patrol of the same shop on the same day is refused.
            Assert.Equal("请不要重复提交！", Site.Json(Site.Make<Xuandian_ZCController>().Addxd(token, "再来", mdid, "一分店", "示例路1号", "104.06", "30.67"))["info"]);
            var list = List(Site.Json(Site.Make<Xuandian_ZCController>().Listxd(token, mdid, Today, Today)));
            string xdid = Row(list[0])["ID"].ToString();
            Assert.Equal("卫生良好", Row(Site.Json(Site.Make<Xuandian_ZCController>().Detailxz(token, xdid))["data"])["More"]);
            Assert.Equal(200, Site.Json(Site.Make<Xuandian_ZCController>().Delxd(token, xdid))["code"]);
            // Without date bounds Listxd still returns nothing once the only patrol is deleted.
            Assert.Empty(List(Site.Json(Site.Make<Xuandian_ZCController>().Listxd(token, mdid))));
        }

        [Fact]
        public void BookingsAddAuditPostponeAndRules()
        {
            string token = Site.Token();
            int cust = (int)Site.Scalar("INSERT INTO customer (custname, phone, emplid) VALUES ('预约客', '13600000001', 1) RETURNING custid");
            // issale 0 makes this a rental house, which the booking rules refuse.
            int rent = (int)Site.Scalar("INSERT INTO house (buildid, issale) VALUES (1, 0) RETURNING houseid");
            string tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            var yy = Site.Make<YyMake_ZCController>();
            Assert.Equal("只能预约今天以后的", Site.Json(yy.AddYuyue(cust.ToString(), "1", "F1", "3室,南向", "", "1", "", "2000-01-01", "09:00", "10:00", token))["info"]);
            Assert.Equal("只能选择出售的房源", Site.Json(Site.Make<YyMake_ZCController>().AddYuyue(cust.ToString(), rent.ToString(), "F2", "", "", "1", "", tomorrow, "09:00", "10:00", token))["info"]);
            var added = Site.Json(Site.Make<YyMake_ZCController>().AddYuyue(cust.ToString(), "1", "F1", "3室,南向", "", "1", "", tomorrow, "09:00", "10:00", token));
            Assert.Equal(200, added["code"]);
            // The same customer, house and date cannot be booked twice.
            Assert.Equal("已经预约过了", Site.Json(Site.Make<YyMake_ZCController>().AddYuyue(cust.ToString(), "1", "F1", "", "", "1", "", tomorrow, "09:00", "10:00", token))["info"]);
            // data holds the new yyid, which then appears in the list page for account 100002.
            string id = added["data"].ToString();
            var approver = Site.Json(Site.Make<BookManagerController>().getBookManagerList(Site.Token("100002"), 1));
            Assert.Contains(((ArrayList)Row(approver["data"])["dataList"]).Cast<object>(), x => Row(x)["YYID"].ToString() == id);

            var detail = Row(List(Site.Json(Site.Make<YyMake_ZCController>().Yuyuexiangqing(id, "1", "", token)))[0]);
            Assert.Equal("预约客", detail["CustName"]);
            // The house text "3室,南向" is split on the comma into Strs.
            Assert.Equal(new ArrayList { "3室", "南向" }, detail["Strs"]);
            Assert.Equal(200, Site.Json(Site.Make<YyMake_ZCController>().YuyueAudit("电话", id, "审批完成", "13600000001", "", "1", token))["code"]);
            // After the audit, Yyrqsy moves the booking three days ahead. The row then reads '已审核'
            // with that orderdate.
            Assert.Equal(200, Site.Json(Site.Make<YyMake_ZCController>().Yyrqsy(id, DateTime.Today.AddDays(3).ToString("yyyy-MM-dd"), token, "出售", "1"))["code"]);
            Assert.Equal("已审核", Site.Scalar("SELECT statu FROM yuyue WHERE yyid = @id", new { id = int.Parse(id) }));
            Assert.Equal(DateTime.Today.AddDays(3), Site.Scalar("SELECT orderdate FROM yuyue WHERE yyid = @id", new { id = int.Parse(id) }));
        }

        [Fact]
        public void FollowUpTasksFilterByMode()
        {
            string token = Site.Token();
            // One finished task of mode 1 and one open task of mode 2 on object 1.
            Site.Sql("INSERT INTO genjinrenwu (emplid, objid, gjkind, rwmode, isfinish) VALUES (1, 1, 1, 1, 1), (1, 1, 1, 2, 0)");
            // Filtering by mode "2" leaves only mode-2 tasks. For gjkind 1, gjInfo describes house
            // 1, and genjinNum counts finished tasks.
            var data = Row(Site.Json(Site.Make<MyGenjin_ZCController>().GenjinRenwu(token, "1", 1, "2"))["data"]);
            Assert.True(((ArrayList)data["NewgenjinRenwuList"]).Cast<object>().All(r => (int)Row(r)["RwMode"] == 2));
            Assert.Equal("示例花园", Row(data["gjInfo"])["Name"]);
            Assert.True((int)Row(data["genjinNum"])["Finished"] >= 1);
            object cust = Site.Scalar("INSERT INTO customer (custname, emplid, dealtype) VALUES ('跟进客', 1, '求租') RETURNING custid");
            // gjkind 2 points at a customer, so gjInfo carries that customer's DealType.
            var customer = Row(Site.Json(Site.Make<MyGenjin_ZCController>().GenjinRenwu(token, cust.ToString(), 2))["data"]);
            Assert.Equal("求租", Row(customer["gjInfo"])["DealType"]);
            // A non-numeric object id gives code 100.
            Assert.Equal(100, Site.Json(Site.Make<MyGenjin_ZCController>().GenjinRenwu(token, "x", 1))["code"]);
        }

        [Fact]
        public void DailyLogsOfToday()
        {
            string token = Site.Token();
            int cust = (int)Site.Scalar("INSERT INTO customer (custname, emplid) VALUES ('日志客', 1) RETURNING custid");
            // One house follow-up and one customer follow-up feed the three daily-log actions.
            Site.Sql("INSERT INTO genjin (kind, objid, emplid, content) VALUES ('房源', 1, 1, '房源回访'), ('客源', @c, 1, '客源回访')", new { c = cust });
            // MyRizhi_ZC_1 summarises today with the department name and a follow-up count of at
            // least two.
            var first = Row(List(Site.Json(Site.Make<MyRizhi_ZCController>().MyRizhi_ZC_1(token)))[0]);
            Assert.Equal("一分店", first["EmpDept"]);
            Assert.True((int)first["GenjinNum"] >= 2);
            Assert.Contains(List(Site.Json(Site.Make<MyRizhi_ZCController>().MyRizhi_ZC_2(token))).Cast<object>(), r => (string)Row(r)["Content"] == "房源回访");
            Assert.Contains(List(Site.Json(Site.Make<MyRizhi_ZCController>().MyRizhi_ZC_3(token))).Cast<object>(), r => (string)Row(r)["CustName"] == "日志客");
            Site.Sql("INSERT INTO employee (emplacco, emplname, pwd, deptid) VALUES ('100014', '新人', upper(md5('abc123')), 2) ON CONFLICT DO NOTHING");
            // The new employee with no dutyname gets code 300 from MyRizhi_ZC_2.
            Assert.Equal(300, Site.Json(Site.Make<MyRizhi_ZCController>().MyRizhi_ZC_2(Site.Token("100014")))["code"]);
        }
    }
}
