/*
 * Tests FocusController's pushes of focus houses. Dept9 builds an isolated department 9 with a
 * manager who holds push power, two houses and two pushes. The tests check the house and push
 * lists, the per-day and per-department statistics, view counting and the publish rules.
 * Publishing depends on the static SettingController.time window, which one test changes and
 * restores in finally because every test shares it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    public class FocusTests
    {
        static Dictionary<string, object> Json(System.Web.Mvc.ActionResult r) { return Site.Json(r); }
        /// <summary>
        /// The reply's data list as row dictionaries; it throws when data is not a list.
        /// </summary>
        static List<Dictionary<string, object>> Rows(System.Web.Mvc.ActionResult r) { return ((ArrayList)Json(r)["data"]).Cast<Dictionary<string, object>>().ToList(); }

        /// <summary>A manager of his own department 9 with push power, two houses there and two pushes (today: h1; yesterday: h1, h2).</summary>
        static string Dept9(out int emplid, out int h1, out int h2, out int today, out int yesterday)
        {
            // ON CONFLICT lets every test reuse the same manager, and the focuspower row gives him
            // power 1.
            Site.Sql("INSERT INTO employee (emplacco, emplname, pwd, deptid, dutyname) VALUES ('100063', '赵九', upper(md5('abc123')), 9, '店经理') ON CONFLICT DO NOTHING");
            emplid = (int)Site.Scalar("SELECT emplid FROM employee WHERE emplacco = '100063'");
            Site.Sql("INSERT INTO focuspower (emplid, power) VALUES (@emplid, 1) ON CONFLICT DO NOTHING", new { emplid });
            // Clears earlier department 9 rows, so the ordered assertions see only the two houses
            // and two pushes made here.
            Site.Sql("DELETE FROM focus WHERE deptid = 9; DELETE FROM house WHERE deptid = 9");
            h1 = (int)Site.Scalar("INSERT INTO house (buildid, fang, ting, price, deptid) VALUES (1, 2, 1, 900000, 9) RETURNING houseid");
            h2 = (int)Site.Scalar("INSERT INTO house (buildid, fang, ting, price, deptid) VALUES (1, 3, 1, 1200000, 9) RETURNING houseid");
            today = (int)Site.Scalar("INSERT INTO focus (houseid, houseids, emplid, deptid) VALUES (@h1, @h1::text, @emplid, 9) RETURNING focusid", new { h1, emplid });
            yesterday = (int)Site.Scalar("INSERT INTO focus (houseid, houseids, emplid, deptid, addtime) VALUES (@h1, @hs, @emplid, 9, now() - interval '1 day') RETURNING focusid",
                new { h1, hs = h1 + "," + h2, emplid });
            return Site.Token("100063");
        }

        [Fact]
        public void ListsAndStatisticsOfPushes()
        {
            int emplid, h1, h2, today, yesterday;
            string token = Dept9(out emplid, out h1, out h2, out today, out yesterday);
            var houses = Rows(Site.Make<FocusController>().getFocusHouseList(token));
            // Houses come newest id first. isChoose is true only for h1, the house in today's
            // push, even though h2 was pushed yesterday.
            Assert.Equal(new[] { h2, h1 }, houses.Select(h => (int)h["HouseID"]));
            Assert.Equal(new[] { false, true }, houses.Select(h => (bool)h["isChoose"]));
            Assert.Equal("", houses[0]["dzname"]);

            var mine = Rows(Site.Make<FocusController>().getJLFocusList(token));
            // Pushes come newest first, and HouseNum counts the ids in houseids: 1 for today's and
            // 2 for yesterday's.
            Assert.Equal(new[] { today, yesterday }, mine.Select(p => (int)p["FocusID"]));
            Assert.Equal(new[] { 1, 2 }, mine.Select(p => (int)p["HouseNum"]));
            // getJLHouseList expands yesterday's houseids in their stored order.
            Assert.Equal(new[] { h1, h2 }, Rows(Site.Make<FocusController>().getJLHouseList(token, yesterday)).Select(h => (int)h["HouseID"]));

            string day = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            Assert.Equal(yesterday, Rows(Site.Make<FocusController>().getOneDayPushList(token, emplid, day)).Single()["FocusID"]);
            var days = Rows(Site.Make<FocusController>().getDeptPushList(token, emplid, day, DateTime.Now.ToString("yyyy-MM-dd")));
            // The department push list spans yesterday to today and gives one row per day, latest
            // first.
            Assert.Equal(new[] { DateTime.Now.ToString("yyyy-MM-dd"), day }, days.Select(d => (string)d["PushDate"]));
            // The summary holds a row for the manager carrying department 9 and at least one push.
            var sum = Rows(Site.Make<FocusController>().getSumDeptList(token)).Single(d => (int)d["EmplID"] == emplid);
            Assert.Equal(9, sum["DeptID"]);
            Assert.True((int)sum["PushNum"] >= 1);
            Assert.Equal(-1, Json(Site.Make<FocusController>().getFocusHouseList("bad"))["code"]);
        }

        [Fact]
        public void HasLookedCountsEachEmployeeOnce()
        {
            int emplid, h1, h2, today, yesterday;
            Dept9(out emplid, out h1, out h2, out today, out yesterday);
            string token = Site.Token();
            // The default token views today's push. A second HasLooked still leaves one focuslook
            // row, so each employee is counted once.
            Assert.Equal(0, Json(Site.Make<FocusController>().HasLooked(token, today))["code"]);
            Site.Make<FocusController>().HasLooked(token, today);
            Assert.Equal(1L, Site.Scalar("SELECT count(*) FROM focuslook WHERE focusid = @today", new { today }));
            Assert.Equal(-1, Json(Site.Make<FocusController>().HasLooked("bad", today))["code"]);
        }

        [Fact]
        public void PublishingOncePerTimeSlotAndThePowerFollows()
        {
            // Saves the shared window so the finally block can put it back whatever fails.
            string old = SettingController.time;
            try
            {
                // A window over the whole day lets publishing pass at almost any test time.
                SettingController.time = "00:00-23:59:59";
                string boss = Site.Token("100002");
                var power = (Dictionary<string, object>)Json(Site.Make<FocusController>().getFocusPower(boss))["data"];
                Assert.Equal(1, power["Power"]);
                Assert.Equal(1, power["CanPub"]);
                Assert.Equal(0, ((Dictionary<string, object>)Json(Site.Make<FocusController>().getFocusPower(Site.Token()))["data"])["Power"]);

                // pubFocus stores the given ids as houseids, then CanPub drops to 0 for that
                // window.
                Assert.Equal(0, Json(Site.Make<FocusController>().pubFocus(boss, "1"))["code"]);
                Assert.Equal("1", Site.Scalar("SELECT houseids FROM focus WHERE emplid = 2 ORDER BY focusid DESC LIMIT 1"));
                Assert.Equal(0, ((Dictionary<string, object>)Json(Site.Make<FocusController>().getFocusPower(boss))["data"])["CanPub"]);
                var again = Json(Site.Make<FocusController>().pubFocus(boss, "1"));
                // A second publish in the same window gives code -5 with the matching message.
                Assert.Equal(-5, again["code"]);
                Assert.Equal("该时间段已经发布了一次聚焦房源！", again["info"]);

                Site.Sql("INSERT INTO employee (emplacco, emplname, pwd, deptid, dutyname) VALUES ('100064', '钱一', upper(md5('abc123')), 1, '店经理') ON CONFLICT DO NOTHING");
                // A new dept 1 manager publishing an empty list gets code -4.
                var none = Json(Site.Make<FocusController>().pubFocus(Site.Token("100064"), ""));
                Assert.Equal(-4, none["code"]);

                // An empty window gives the past-time message, and CanPub reads 0.
                SettingController.time = "";
                Assert.Equal("已经过了推送聚焦房源的时间！", Json(Site.Make<FocusController>().pubFocus(boss, "1"))["info"]);
                Assert.Equal(0, ((Dictionary<string, object>)Json(Site.Make<FocusController>().getFocusPower(boss))["data"])["CanPub"]);
            }
            finally
            {
                SettingController.time = old;
            }
        }
    }
}
