/*
 * Runs MyScore_ZCController with a fresh controller for each call from Site.Make, unwrapping its
 * JSON with the Row, List and Data casts. The asserts rely on seed data: house 1 in 示例花园, owned by
 * 周业主, with two pictures; employee 1 张三 behind the default token; and employee 2 李四 behind token
 * 100002. GenjinSP calls Site.Standin first and then reads the outgoing push and SMS requests back
 * through Site.Sent. The phone test rewrites three companyinfo limits and restores them in a
 * finally block.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    /// <summary>Score page, house and customer detail, favourites and links, follow-up approval, phone views.</summary>
    public class MyScoreTests
    {
        static Dictionary<string, object> Row(object o) { return (Dictionary<string, object>)o; }
        static ArrayList List(object o) { return (ArrayList)o; }

        static Dictionary<string, object> Data(System.Web.Mvc.ActionResult r) { return Row(Site.Json(r)["data"]); }

        [Fact]
        public void IndexCountsMyHousesCustomersAndLastFollowUp()
        {
            string token = Site.Token();
            // The 2030 addtime makes this the latest follow-up, so lastTime equals it exactly.
            Site.Sql("INSERT INTO customer (custname, emplid) VALUES ('积分客', 1); INSERT INTO genjin (kind, objid, emplid, addtime) VALUES ('房源', 1, 1, '2030-01-02 03:04')");
            var houses = Data(Site.Make<MyScore_ZCController>().Index(token, "house", 1));
            Assert.Contains(List(houses["List"]).Cast<object>(), h => (string)Row(h)["BuildName"] == "示例花园");
            var customers = Data(Site.Make<MyScore_ZCController>().Index(token, "customer", 1));
            // count comes back as a string equal to the number of customers listed.
            Assert.Equal(List(customers["List"]).Count.ToString(), customers["count"]);
            Assert.Contains(List(customers["List"]).Cast<object>(), c => (string)Row(c)["CustName"] == "积分客");
            Assert.Equal("2030-01-02 03:04", Data(Site.Make<MyScore_ZCController>().Index(token, "genjin", 1))["lastTime"]);
        }

        [Fact]
        public void HouseInfoShowsTheHousePicturesAndFollowUps()
        {
            string token = Site.Token();
            // A follow-up on house 1 by employee 2, so it shows gjName 李四 and mode 实地 as gjModel.
            Site.Sql("INSERT INTO genjin (kind, objid, emplid, content, mode) VALUES ('房源', 1, 2, '业主降价', '实地')");
            var house = Row(List(Site.Json(Site.Make<MyScore_ZCController>().HouseInfo(token, "1", "1"))["data"])[0]);
            Assert.Equal("示例花园", house["buildName"]);
            Assert.Equal("周业主", house["OwnerName"]);
            Assert.Equal("3室2厅1卫", house["fangFlat"]);
            Assert.Equal("无", house["isKey"]);
            // Picture URLs are built from the house id under /img/HouseList/PIC/1/, here 1.jpg and
            // 2.jpg.
            Assert.Equal(new[] { "/img/HouseList/PIC/1/1.jpg", "/img/HouseList/PIC/1/2.jpg" }, List(house["PicMore"]).Cast<string>());
            var gj = Row(List(house["listgj"]).Cast<object>().First(g => (string)Row(g)["gjInfo"] == "业主降价"));
            Assert.Equal("李四", gj["gjName"]);
            Assert.Equal("实地", gj["gjModel"]);
            Assert.Equal("0", gj["gjIDS"]);
        }

        [Fact]
        public void CusInfoShowsTheCustomerAndTheHousesShown()
        {
            string token = Site.Token();
            int cust = (int)Site.Scalar("INSERT INTO customer (custname, phone, emplid, age, sex) VALUES ('详情客', '13700000009', 1, 35, '女') RETURNING custid");
            // houseids "1,-1" comes back as gjHouseID "1,": the -1 is dropped and house 1 is shown
            // by its number FY0001.
            Site.Sql("INSERT INTO genjin (kind, objid, emplid, content, houseids, isyy) VALUES ('客源', @cust, 1, '带看', '1,-1', 1)", new { cust });
            var c = Row(List(Site.Json(Site.Make<MyScore_ZCController>().CusInfo(token, "1", cust.ToString()))["data"])[0]);
            Assert.Equal("详情客", c["cusName"]);
            Assert.Equal("35", c["Nianling"]);
            var gj = Row(List(c["listgj"])[0]);
            Assert.Equal("1,", gj["gjHouseID"]);
            Assert.Equal("FY0001", gj["gjHouseNo"]);
            Assert.Equal(1, gj["Isyy"]);
        }

        [Fact]
        public void FavouritesAndLinkedCustomers()
        {
            string token = Site.Token();
            // Kind 1 adds house 1 to employee 1's favourites. Kind 3 on a new house stores the
            // favourite with dealtype sale.
            Assert.Equal(200, Site.Json(Site.Make<MyScore_ZCController>().ScAndGL(token, "1", 1))["code"]);
            Assert.Equal(1L, Site.Scalar("SELECT count(*) FROM shoucang WHERE emplid = 1 AND houseid = 1"));
            int house = (int)Site.Scalar("INSERT INTO house (buildid) VALUES (1) RETURNING houseid");
            Site.Make<MyScore_ZCController>().ScAndGL(token, house.ToString(), 3);
            Assert.Equal("sale", Site.Scalar("SELECT dealtype FROM shoucang WHERE emplid = 1 AND houseid = @house", new { house }));

            int cust = (int)Site.Scalar("INSERT INTO customer (custname, emplid) VALUES ('关联客', 1) RETURNING custid");
            // Customer ids are passed as a comma-ended list. The linked customer then shows up in
            // RelationCus with DealType sale.
            Assert.Equal(200, Site.Json(Site.Make<MyScore_ZCController>().GLCuster(token, "1", "1", cust + ","))["code"]);
            var linked = List(Site.Json(Site.Make<MyScore_ZCController>().RelationCus(token, "1"))["data"]);
            Assert.Contains(linked.Cast<object>(), x => (int)Row(x)["CustID"] == cust && (string)Row(x)["DealType"] == "sale");

            // A non-numeric id list, or the third argument set to 2 with a valid customer, gives
            // 参数传入有误.
            Assert.Equal("参数传入有误", Site.Json(Site.Make<MyScore_ZCController>().GLCuster(token, "1", "1", "abc"))["info"]);
            Assert.Equal("参数传入有误", Site.Json(Site.Make<MyScore_ZCController>().GLCuster(token, "1", "2", cust.ToString()))["info"]);
        }

        [Fact]
        public void GenjinSPApprovesOncePushesTheHouseAndTextsTheCustomer()
        {
            Site.Standin();
            string token = Site.Token();
            int house = (int)Site.Scalar("INSERT INTO house (buildid, fang, ting, price) VALUES (1, 2, 1, 660000) RETURNING houseid");
            int cust = (int)Site.Scalar("INSERT INTO customer (custname, phone, emplid) VALUES ('审批客', '13700001234', 2) RETURNING custid");
            // houseids is stored as the house id followed by a comma.
            int gj = (int)Site.Scalar("INSERT INTO genjin (kind, objid, emplid, houseids) VALUES ('客源', @cust, 2, @h) RETURNING id", new { cust, h = house + "," });

            Assert.Equal(200, Site.Json(Site.Make<MyScore_ZCController>().GenjinSP("跟进审批", gj, "可以", token, "通过", ""))["code"]);
            Assert.Equal("通过", Site.Scalar("SELECT spstatu FROM genjin WHERE id = @gj", new { gj }));
            // The house push carries the house id as houseId and the customer id in its kind
            // field.
            Assert.Contains(Site.Sent("/push/HouseNotifi"), r => (string)Row(r["fields"])["houseId"] == house.ToString() && (string)Row(r["fields"])["kind"] == cust.ToString());
            // The SMS may be recorded after the action returns, so this polls Site.Sent up to 50
            // times, 100 ms apart (about 5 s), before the assert.
            for (int i = 0; i < 50 && !Site.Sent("/sendsms").Any(r => (string)Row(r["fields"])["phone"] == "13700001234"); i++) System.Threading.Thread.Sleep(100);
            Assert.Contains(Site.Sent("/sendsms"), r => (string)Row(r["fields"])["phone"] == "13700001234");

            // An already approved follow-up is refused with 跟进不存在或已审批.
            Assert.Equal("跟进不存在或已审批", Site.Json(Site.Make<MyScore_ZCController>().GenjinSP("跟进审批", gj, "", token, "通过", ""))["info"]);
        }

        [Fact]
        public void UnLockPhoneKeepsTheDailyLimitsAndLogsViews()
        {
            string token = Site.Token("100002");
            Assert.Equal(200, Site.Json(Site.Make<MyScore_ZCController>().unLockPhone(token, "1"))["code"]);
            Assert.Equal(200, Site.Json(Site.Make<MyScore_ZCController>().AddSeePhoneLog(token, 1))["code"]);
            // count(*) returns a bigint, so it is cast to long.
            Assert.True((long)Site.Scalar("SELECT count(*) FROM seephonelog WHERE emplid = 2 AND kind = 1 AND objid = 1") > 0);
            // A sealed house (fengpan 1) blocks lookups of the owner's phone.
            int sealedHouse = (int)Site.Scalar("INSERT INTO house (buildid, emplid, fengpan) VALUES (1, 1, 1) RETURNING houseid");
            Assert.Equal("封盘期间业主联系电话禁止查询", Site.Json(Site.Make<MyScore_ZCController>().unLockPhone(token, sealedHouse.ToString()))["info"]);
            // The finally block puts the three settings back to 30, 5 and 0 even if an assert
            // fails, because other tests read the same companyinfo rows.
            try
            {
                Site.Sql("UPDATE companyinfo SET value = '0' WHERE name = '每日查看电话上限'");
                // A daily view limit of 0 stops the lookup at once.
                Assert.Equal("亲，您今天查看次数已经超过限制，不能再联系，请明日再试哟", Site.Json(Site.Make<MyScore_ZCController>().unLockPhone(token, "1"))["info"]);
                // Raises the viewer's limit to 1000, sets the owner's daily call limit to 0 and
                // 隐号启用 to 1, so the per-owner limit message shows instead.
                Site.Sql("UPDATE companyinfo SET value = CASE name WHEN '每日查看电话上限' THEN '1000' WHEN '业主每日通话人数' THEN '0' ELSE '1' END WHERE name IN ('每日查看电话上限', '业主每日通话人数', '隐号启用')");
                Assert.Equal("亲，该业主今天通话人数超过限制，不能再联系，请明日再试哟", Site.Json(Site.Make<MyScore_ZCController>().unLockPhone(token, "1"))["info"]);
            }
            finally
            {
                Site.Sql("UPDATE companyinfo SET value = CASE name WHEN '每日查看电话上限' THEN '30' WHEN '业主每日通话人数' THEN '5' ELSE '0' END WHERE name IN ('每日查看电话上限', '业主每日通话人数', '隐号启用')");
            }
        }

        [Fact]
        public void ABadTokenIsReportedAsBadLoginData()
        {
            Assert.Equal("登录数据有误", Site.Json(Site.Make<MyScore_ZCController>().HouseInfo("bad", "1", "1"))["info"]);
            Assert.Equal("登录数据有误", Site.Json(Site.Make<MyScore_ZCController>().unLockPhone("bad", "1"))["info"]);
        }
    }
}
