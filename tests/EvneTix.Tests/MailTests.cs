/*
 * Checks MailController's two contact lists against the shared test database, calling them with
 * tokens from Site.Token. getMailList is searched by name and must return only active staff.
 * getMailList_HZ must leave the caller out of the list while still counting them in its total. A
 * bad token must give code -1 from both lists. Data and Names unwrap the JSON "data" dictionary
 * and its "list" ArrayList of rows into employee names.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    public class MailTests
    {
        static Dictionary<string, object> Data(Dictionary<string, object> r) { return (Dictionary<string, object>)r["data"]; }
        static List<string> Names(Dictionary<string, object> data) { return ((ArrayList)data["list"]).Cast<Dictionary<string, object>>().Select(x => (string)x["EmplName"]).ToList(); }

        [Fact]
        public void MailListFindsActiveStaff()
        {
            // A disabled employee whose name also matches the "张" search. ON CONFLICT DO NOTHING
            // lets the insert run again on the same database.
            Site.Sql("INSERT INTO employee (emplacco, emplname, pwd, deptid, accostatu) VALUES ('100053', '张停用', '', 2, '停用') ON CONFLICT DO NOTHING");
            var r = Site.Json(Site.Make<MailController>().getMailList("张", Site.Token()));
            Assert.Equal(0, r["code"]);
            var names = Names(Data(r));
            Assert.Contains("张三", names);
            Assert.DoesNotContain("张停用", names);
            Assert.Equal(names.Count, Data(r)["alllength"]);
        }

        [Fact]
        public void MailListHzLeavesOutTheCallerAndCountsAll()
        {
            var data = Data(Site.Json(Site.Make<MailController>().getMailList_HZ("", Site.Token())));
            var names = Names(data);
            Assert.Contains("李四", names);
            Assert.DoesNotContain("张三", names);
            // The total is one more than the names listed because it also counts the caller, 张三,
            // who is not listed.
            Assert.Equal(names.Count + 1, data["total"]);
        }

        [Fact]
        public void BadTokenGivesMinusOne()
        {
            Assert.Equal(-1, Site.Json(Site.Make<MailController>().getMailList("", "bad"))["code"]);
            Assert.Equal(-1, Site.Json(Site.Make<MailController>().getMailList_HZ("", "bad"))["code"]);
        }
    }
}
