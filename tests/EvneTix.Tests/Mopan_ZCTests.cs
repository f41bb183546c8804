/*
 * Tests Mopan_ZCController's check rounds (默盘): starting a round, recording listings, the A and B
 * lists, per-employee counts, closing, permissions, and the block and unit dropdowns. Round is the
 * shared setup. It closes every round in the table, has the manager 100002 start one for building
 * 1, and returns the manager's token with the new mpid. Record posts a listing in 1栋/1单元 with a
 * given room and price, and returns the action's data string, which holds a result code.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    public class Mopan_ZCTests
    {
        static Mopan_ZCController C() { return Site.Make<Mopan_ZCController>(); }
        static List<object> List(Dictionary<string, object> r) { return L(r["data"]); }
        static List<object> L(object o) { return ((ArrayList)o).Cast<object>().ToList(); }

        /// <summary>关掉所有默盘，李四发起一轮、张三参与；返回李四的 token 与 mpid</summary>
        internal static string Round(out string mpid)
        {
            // Closing every round first stops an earlier open round from blocking MP_Faqi. It also
            // makes max(mpid) for employee 2 point at the round started here.
            Site.Sql("UPDATE mp SET isclose = 1");
            string boss = Site.Token("100002");
            var r = Site.Json(C().MP_Faqi(boss, "1"));
            Assert.Equal(200, r["code"]);
            Assert.Equal("发起成功", r["info"]);
            // The new mpid is read back from the table and passed on as a string, the form the
            // actions take.
            mpid = Site.Scalar("SELECT max(mpid) FROM mp WHERE emplid = 2").ToString();
            return boss;
        }

        static string Record(string token, string mpid, string fh = "101", string bj = "1500000")
        {
            return (string)Site.Json(C().MP_Mpjilu(token, mpid, "1", "1栋", "1单元", fh, "98.5", "80", bj))["data"];
        }

        [Fact]
        public void StartingACheckAndRecordingListings()
        {
            string mpid;
            string boss = Round(out mpid);
            // A starter who already has an open round is refused. Starting as 张三, who already
            // takes part in that round, gives code 100 and names the busy staff.
            Assert.Equal("已经发布了一次默盘，请先关闭后再发布！", Site.Json(C().MP_Faqi(boss, "1"))["info"]);
            string token = Site.Token();
            var busy = Site.Json(C().MP_Faqi(token, "1"));
            Assert.Equal(100, busy["code"]);
            Assert.Equal("张三,一共1名员工已经在默盘中！", busy["info"]);

            // The first listing returns "1" and is stored with iszq 1. The same room again returns
            // "-1", and room 999 returns "-4".
            Assert.Equal("1", Record(token, mpid));
            Assert.Equal(1, Site.Scalar("SELECT iszq FROM mp_jilu WHERE mpid = " + mpid));
            Assert.Equal("-1", Record(token, mpid));
            Assert.Equal("-4", Record(token, mpid, "999"));
            C().MP_CloseMP(boss, mpid);
            // Once the starter closes the round, recording into it reports that it is closed.
            Assert.Equal("默盘已经关闭", Site.Json(C().MP_Mpjilu(token, mpid, "1", "1栋", "1单元", "101", "98.5", "80", "1"))["info"]);
        }

        [Fact]
        public void ListsAAndBAndRemoval()
        {
            string mpid;
            string boss = Round(out mpid);
            string token = Site.Token();
            Record(token, mpid);
            var a = (Dictionary<string, object>)Assert.Single(List(Site.Json(C().MP_ListA(boss, "1"))));
            Assert.Equal("示例花园", a["BuildName"]);
            var b = (Dictionary<string, object>)Assert.Single(List(Site.Json(C().MP_ListB(token, mpid))));
            Assert.Equal("101", b["Fh"]);
            string jiluid = b["JiluID"].ToString();
            // The manager cannot delete a listing that 张三 recorded; only the recorder can. After
            // that the B list reports 没有数据.
            Assert.Equal("操作失败", Site.Json(C().MP_DelListB(boss, mpid, jiluid))["info"]);
            Assert.Equal("操作成功", Site.Json(C().MP_DelListB(token, mpid, jiluid))["info"]);
            Assert.Equal("没有数据", Site.Json(C().MP_ListB(token, mpid))["info"]);
        }

        [Fact]
        public void PerEmployeeListAndCounts()
        {
            string mpid;
            string boss = Round(out mpid);
            string token = Site.Token();
            // MP_Ygtj counts the round's listings: 0 before Record, 1 after.
            Assert.Equal(0, Site.Json(C().MP_Ygtj(boss, mpid))["data"]);
            Record(token, mpid);
            var yg = (Dictionary<string, object>)Assert.Single(List(Site.Json(C().MP_AllYG(boss))));
            Assert.Equal("张三", yg["EmplName"]);
            Assert.Equal(1, yg["Count"]);
            Assert.Equal(1, Site.Json(C().MP_Ygtj(boss, mpid))["data"]);
            // MP_Count counts only the caller's own listings, so it is 1 for 张三 and 0 for the
            // starter.
            Assert.Equal(1, Site.Json(C().MP_Count(token, mpid))["data"]);
            Assert.Equal(0, Site.Json(C().MP_Count(boss, mpid))["data"]);
        }

        [Fact]
        public void OnlyTheStarterClosesTheCheckOnce()
        {
            string mpid;
            string boss = Round(out mpid);
            // Only the starter can close the round, and only once. A non-numeric mpid gives code
            // -1.
            Assert.Equal("操作失败", Site.Json(C().MP_CloseMP(Site.Token(), mpid))["info"]);
            Assert.Equal("操作成功", Site.Json(C().MP_CloseMP(boss, mpid))["info"]);
            Assert.Equal("操作失败", Site.Json(C().MP_CloseMP(boss, mpid))["info"]);
            Assert.Equal(-1, Site.Json(C().MP_CloseMP(boss, "x"))["code"]);
        }

        [Fact]
        public void PermissionsCarryTheOpenChecks()
        {
            string mpid;
            string boss = Round(out mpid);
            // The starter gets one permission row with Faqi 1 and FqMpID set to the open round.
            // Another employee gets 没有数据, and a bad token gets 登录数据有误.
            var q = (Dictionary<string, object>)Assert.Single(List(Site.Json(C().MP_Quanxian2(boss))));
            Assert.Equal(1, q["Faqi"]);
            Assert.Equal(int.Parse(mpid), q["FqMpID"]);
            Assert.Equal("没有数据", Site.Json(C().MP_Quanxian2(Site.Token()))["info"]);
            Assert.Equal("登录数据有误", Site.Json(C().MP_Quanxian2("bad"))["info"]);
        }

        [Fact]
        public void BlocksAndUnitsOfABuilding()
        {
            string token = Site.Token();
            // DDL_Lpdz lists the blocks of building 1, and DDL_Lpdy lists the units of one block;
            // an unknown block gives 没有数据.
            Assert.Contains("1栋", List(Site.Json(C().DDL_Lpdz(token, "1"))));
            Assert.Contains("1单元", List(Site.Json(C().DDL_Lpdy(token, "1", "1栋"))));
            Assert.Equal("没有数据", Site.Json(C().DDL_Lpdy(token, "1", "无此栋"))["info"]);
        }
    }
}
