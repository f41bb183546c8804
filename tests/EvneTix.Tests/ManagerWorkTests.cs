/*
 * Tests ManagerWorkController's team page and its document list. Each test inserts a doc row by a
 * fresh writer from WorkTests.Writer, then calls the controller with the decoded Site.City value
 * as its data argument. Index returns a ViewResult whose ViewBag carries the team summaries, the
 * department tree and the department id. ajaxLoadDocList returns an object that is serialized and
 * deserialized again, so its fields can be read as dictionaries and object arrays.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using EvneTix.Controllers;
using GJL.APP.Compoent;
using GJL.APP.Domain;
using Xunit;

namespace EvneTix.Tests
{
    public class ManagerWorkTests
    {
        /// <summary>
        /// Site.City is URL-decoded once here and reused as the data argument of both tests.
        /// </summary>
        static readonly string Data = HttpUtility.UrlDecode(Site.City);

        [Fact]
        public void TeamPageShowsTheDepartmentsSummariesAndTree()
        {
            int me = WorkTests.Writer("100813", "周三");
            Site.Token("100002");
            Site.Sql("INSERT INTO doc (emplid, emplname, deptid, ugc) VALUES (@me, '周三', 2, '团队里的总结')", new { me });
            var c = Site.Make<ManagerWorkController>();
            var v = (ViewResult)c.Index("2", "2", Data);
            Assert.Contains((IList<TeamDOCModel>)v.ViewBag.selflist, d => d.Ugc == "团队里的总结" && d.DeptName == "一分店");
            Assert.Contains((IList<DepartmentTreeModel>)v.ViewBag.list, d => d.DeptName == "一分店");
            Assert.Equal(2, v.ViewBag.deptId);
        }

        [Fact]
        public void ListLoadsMineOrTheTeams()
        {
            int me = WorkTests.Writer("100814", "周四");
            Site.Sql("INSERT INTO doc (emplid, emplname, deptid, ugc, createtime) VALUES (@me, '周四', 2, '上周的总结', '2024-01-03')", new { me });
            var c = Site.Make<ManagerWorkController>();
            // The session login is the writer itself, built by CommonDAL.getToken, so mode 1 lists
            // that writer's own documents.
            c.Session["apiInfo"] = CommonDAL.getToken(me, Data);
            var s = new JavaScriptSerializer();
            // The 2024-01-01 to 2024-01-07 range covers the doc's 2024-01-03 createtime, so it
            // comes back as the first row.
            var mine = (Dictionary<string, object>)s.DeserializeObject(s.Serialize(((JsonResult)c.ajaxLoadDocList(1, 0, 2, "2024-01-01", "2024-01-07", 1, 0)).Data));
            Assert.Equal("上周的总结", ((Dictionary<string, object>)((object[])mine["data"])[0])["Ugc"]);
            var team = (Dictionary<string, object>)s.DeserializeObject(s.Serialize(((JsonResult)c.ajaxLoadDocList(2, me, 2, "", "", 1, 0)).Data));
            Assert.Equal("周四", ((Dictionary<string, object>)((object[])team["data"])[0])["EmplName"]);
            // A range a year earlier matches none of this writer's documents, giving an empty data
            // array and sumPages 0.
            var none = (Dictionary<string, object>)s.DeserializeObject(s.Serialize(((JsonResult)c.ajaxLoadDocList(1, 0, 2, "2023-01-01", "2023-01-07", 1, 0)).Data));
            Assert.Empty((object[])none["data"]);
            Assert.Equal(0, none["sumPages"]);
        }
    }
}
