/*
 * Covers the PersonalCenter_ZC actions for favourites (shoucang), daily work summaries (doc),
 * follow-up tasks (genjinrenwu) and notices, each reached with a token for emplid 1. Each test
 * seeds rows with SQL, calls an action on a new controller and reads the JSON through the Row and
 * List casts. The notice test gives the controller a context whose Server encodes URLs with
 * HttpUtility, so the encoded file links can be checked.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    /// <summary>Favourites, work summaries, follow-up tasks and notices of the personal centre.</summary>
    public class PersonalCenterTests
    {
        static Dictionary<string, object> Row(object o) { return (Dictionary<string, object>)o; }
        static ArrayList List(Dictionary<string, object> r) { return (ArrayList)r["data"]; }

        [Fact]
        public void GetMySCListsFavouritesWithTheirFirstSurveyState()
        {
            string token = Site.Token();
            // Adds a second house owned by emplid 2 with issale 0, to compare with house 1 in the
            // favourites list.
            int other = (int)Site.Scalar("INSERT INTO house (buildid, price, emplid, issale) VALUES (1, 3000, 2, 0) RETURNING houseid");
            // ON CONFLICT DO NOTHING lets the insert run even when the favourite already exists.
            Site.Sql("INSERT INTO shoucang (emplid, houseid) VALUES (1, 1), (1, @other) ON CONFLICT DO NOTHING", new { other });
            var list = List(Site.Json(Site.Make<PersonalCenter_ZCController>().GetMySC(token))).Cast<object>().Select(Row).ToList();
            var own = list.First(h => (int)h["HouseID"] == 1);
            // House 1 leads to FangDeatil with isCanSK 2, while the issale 0 house leads to
            // FangDetailRent with isCanSK 0.
            Assert.Equal("/PersonalCenter_ZC/FangDeatil", own["maxPage"]);
            Assert.Equal(2, own["isCanSK"]);
            var rent = list.First(h => (int)h["HouseID"] == other);
            Assert.Equal("/PersonalCenter_ZC/FangDetailRent", rent["maxPage"]);
            Assert.Equal(0, rent["isCanSK"]);
            // Once emplid 1 has a shoukan row for the second house, the list reports isCanSK 3 for
            // that house.
            Site.Sql("INSERT INTO shoukan (houseid, emplid) VALUES (@other, 1)", new { other });
            Assert.Equal(3, List(Site.Json(Site.Make<PersonalCenter_ZCController>().GetMySC(token))).Cast<object>().Select(Row).First(h => (int)h["HouseID"] == other)["isCanSK"]);
        }

        [Fact]
        public void ClearAllEmptiesTheFavouritesOnce()
        {
            string token = Site.Token();
            Site.Sql("INSERT INTO shoucang (emplid, houseid) VALUES (1, 1) ON CONFLICT DO NOTHING");
            Assert.Equal(200, Site.Json(Site.Make<PersonalCenter_ZCController>().ClearAll(token))["code"]);
            // count(*) comes back as a long, hence 0L.
            Assert.Equal(0L, Site.Scalar("SELECT count(*) FROM shoucang WHERE emplid = 1"));
            // With nothing left to delete, a second ClearAll returns code 100.
            Assert.Equal(100, Site.Json(Site.Make<PersonalCenter_ZCController>().ClearAll(token))["code"]);
        }

        [Fact]
        public void SummaryOncePerDayListedForMeAndMyTeam()
        {
            string token = Site.Token();
            // Removes today's summaries of emplid 1 so that the once-per-day rule starts afresh.
            Site.Sql("DELETE FROM doc WHERE emplid = 1 AND createtime >= current_date");
            Assert.Equal("添加成功", Site.Json(Site.Make<PersonalCenter_ZCController>().AddSummary(token, "1", "0", "今天带看三组"))["info"]);
            Assert.Equal("今天已经写过工作总结啦", Site.Json(Site.Make<PersonalCenter_ZCController>().AddSummary(token, "1", "0", "再写一次"))["info"]);
            // Kind 9 with no further arguments is rejected as bad parameters.
            Assert.Equal("参数传入有误", Site.Json(Site.Make<PersonalCenter_ZCController>().AddSummary(token, "9"))["info"]);

            var mine = Row(Site.Json(Site.Make<PersonalCenter_ZCController>().Summary(token))["data"]);
            var doc = Row(((ArrayList)mine["DocList"]).Cast<object>().First(d => (string)Row(d)["Ugc"] == "今天带看三组"));
            // YCeateTime stays empty while the summary has no review.
            Assert.Equal("", doc["YCeateTime"]);
            Assert.True((int)mine["Total"] >= 1);

            // Kind 3, the summary's ID and a comment from account 100002 add a review to the
            // summary.
            Assert.Equal("添加成功", Site.Json(Site.Make<PersonalCenter_ZCController>().AddSummary(Site.Token("100002"), "3", doc["ID"].ToString(), "", "不错"))["info"]);
            // Kind 2 lists the team's summaries, where the review shows with its text and the
            // reviewer's name.
            var team = Row(Site.Json(Site.Make<PersonalCenter_ZCController>().Summary(token, kind: "2"))["data"]);
            var reviewed = Row(((ArrayList)team["DocList"]).Cast<object>().First(d => (int)Row(d)["ID"] == (int)doc["ID"]));
            Assert.Equal("不错", reviewed["Yelp"]);
            Assert.Equal("李四", reviewed["YelpName"]);
        }

        [Fact]
        public void GetGenjinListShowsMyOpenTasks()
        {
            string token = Site.Token();
            // Adds two tasks and then marks one as finished, so only the open task may be listed.
            Site.Sql("INSERT INTO genjinrenwu (emplid, objid, gjkind, content, creater) VALUES (1, 1, 1, '回访业主', '李四'), (1, 1, 1, '已做完', '李四')");
            Site.Sql("UPDATE genjinrenwu SET isfinish = 1 WHERE content = '已做完'");
            var tasks = List(Site.Json(Site.Make<PersonalCenter_ZCController>().GetGenjinList(token))).Cast<object>().Select(Row).ToList();
            var task = tasks.First(t => (string)t["Memo"] == "回访业主");
            Assert.Equal("示例花园", task["name"]);
            // For this task on house 1, s1 comes back as the string "3" and DealType as the sale
            // type.
            Assert.Equal("3", task["s1"]);
            Assert.Equal("出售", task["DealType"]);
            Assert.Equal("李四", task["Creater"]);
            Assert.DoesNotContain(tasks, t => (string)t["Memo"] == "已做完");
        }

        // a 文件 notice with an empty URL makes the controller's Replace throw, hence the date range of its own
        [Fact]
        public void NoticeBlanksTheBodyAndEncodesFileNames()
        {
            string token = Site.Token();
            // Both notices share one add time, which the call uses as its date range. Both URLs
            // contain a space, so the test shows which of them gets encoded.
            Site.Sql("INSERT INTO notice (title, content, url, emplid, category, addtime) VALUES ('规章文件', '正文', '/up/a b.pdf', 1, '文件', '2001-02-03'), ('活动通知', '正文', '/h5/a b', 1, '公告', '2001-02-03')");
            var controller = Site.Make<PersonalCenter_ZCController>();
            // The controller calls Server.UrlEncode on file URLs, so it needs a context whose
            // Server actually encodes.
            controller.ControllerContext = new ControllerContext(new EncodingContext(), new System.Web.Routing.RouteData(), controller);
            var news = ((ArrayList)Row(Site.Json(controller.Notice(token, null, "2001-02-03", "2001-02-03"))["data"])["NewsList"]).Cast<object>().Select(Row).ToList();
            // HttpUtility.UrlEncode turns the space into +, and only the notice in the 文件 category
            // is encoded.
            Assert.Equal("/up/a+b.pdf", news.First(n => (string)n["Title"] == "规章文件")["Url"]);
            Assert.Equal("/h5/a b", news.First(n => (string)n["Title"] == "活动通知")["Url"]);
            // Info is blank for every notice in the list.
            Assert.All(news, n => Assert.Equal("", n["Info"]));
            Assert.Equal("登录数据有误", Site.Json(Site.Make<PersonalCenter_ZCController>().Notice("bad"))["info"]);
        }

        /// <summary>Server.UrlEncode as the site has it.</summary>
        class EncodingContext : FakeContext
        {
            public EncodingContext() : base(new System.Collections.Specialized.NameValueCollection()) { }
            /// <summary>
            /// Returns a new EncodingServer on each access, which is harmless because that class
            /// holds no state.
            /// </summary>
            public override HttpServerUtilityBase Server { get { return new EncodingServer(); } }
        }

        class EncodingServer : FakeServer
        {
            /// <summary>
            /// Only UrlEncode is overridden, so every other member keeps the behaviour of
            /// FakeServer.
            /// </summary>
            public override string UrlEncode(string s) { return HttpUtility.UrlEncode(s); }
        }
    }
}
