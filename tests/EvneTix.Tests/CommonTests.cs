/*
 * Tests CommonController's area, metro, district and new-house lookups used by the app. Rows
 * unwraps the data array. Children finds a named group in a grouplist and returns the names of its
 * child entries. The asserts pin the order of the seeded areas and districts, with the "no limit"
 * entry first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvneTix.Controllers;
using GJL.APP.Domain;
using Xunit;

namespace EvneTix.Tests
{
    public class CommonTests
    {
        static IEnumerable<Dictionary<string, object>> Rows(Dictionary<string, object> r) { return ((ArrayList)r["data"]).Cast<Dictionary<string, object>>(); }

        static List<string> Children(Dictionary<string, object> group, string name)
        {
            var child = ((ArrayList)group["grouplist"]).Cast<Dictionary<string, object>>().Single(c => (string)c["groupname"] == name);
            return ((ArrayList)child["childlist"]).Cast<Dictionary<string, object>>().Select(c => (string)c["childname"]).ToList();
        }

        [Fact]
        public void GetAreaGivesAreasAndMetroLines()
        {
            // GetArea returns two groups, areas first and metro lines second. Each child list
            // starts with the "no limit" entry.
            var groups = Rows(Site.Json(Site.Make<CommonController>().GetArea("", Site.Token()))).ToList();
            Assert.Equal(2, groups.Count);
            Assert.Equal(new[] { "不限", "东站", "火车站" }, Children(groups[0], "城东"));
            Assert.Equal(new[] { "不限", "东站", "火车站" }, Children(groups[1], "1号线"));
        }

        [Fact]
        public void GetQuyuGivesAreasOnly()
        {
            // GetQuyu_ZC returns only the area group.
            var groups = Rows(Site.Json(Site.Make<CommonController>().GetQuyu_ZC("", Site.Token()))).ToList();
            Assert.Single(groups);
            Assert.Equal(new[] { "不限", "西湖" }, Children(groups[0], "城西"));
        }

        [Fact]
        public void AreaDistrictListGivesAreasOrTheDistrictsOfOne()
        {
            string token = Site.Token();
            Assert.Contains(Rows(Site.Json(Site.Make<CommonController>().AreaDistrictList(1, token))), a => (string)a["AreaName"] == "城东" && (int)a["AreaID"] == 1);
            // Kind 1 lists areas. Kind 2 with area id 1 lists that area's districts in this order,
            // without the "no limit" entry.
            var districts = Rows(Site.Json(Site.Make<CommonController>().AreaDistrictList(2, token, 1))).Select(d => (string)d["DistrictName"]).ToList();
            Assert.Equal(new[] { "东站", "火车站" }, districts);
        }

        [Fact]
        public void NewHouseListSearchesByBuildName()
        {
            string token = Site.Token();
            // A part of the building name is enough to find it, and exactly one house matches.
            var row = Rows(Site.Json(Site.Make<CommonController>().GetNewHouselist(new GlNewHouse { BuildName = "示例" }, token))).Single();
            Assert.Equal("东站示例花园", row["BuildName"]);
            Assert.Equal("101", row["fhname"]);
            Assert.Empty(Rows(Site.Json(Site.Make<CommonController>().GetNewHouselist(new GlNewHouse { BuildName = "没有" }, token))));
        }

        [Fact]
        public void BadTokenIsRefused()
        {
            var r = Site.Json(Site.Make<CommonController>().GetArea("", "bad"));
            Assert.Equal(300, r["code"]);
            Assert.Equal("身份验证失效", r["msg"]);
            Assert.Equal(300, Site.Json(Site.Make<CommonController>().AreaDistrictList(1, "bad"))["code"]);
            // GetArea and AreaDistrictList answer a bad token with code 300. GetNewHouselist puts
            // the token it was given back into data.
            Assert.Equal("bad", Site.Json(Site.Make<CommonController>().GetNewHouselist(new GlNewHouse(), "bad"))["data"]);
        }
    }
}
