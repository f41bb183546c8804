/*
 * Runs the mopan actions MP_Faqi, MP_Mpjilu and MP_Zhengquelv against the database. Each test
 * first sets isclose = 1 on every mp row so that a new round can be started. It then starts a
 * round as account 100002 and finds it as the highest mpid for emplid 2. After that it records
 * entries or reads the results for each participant.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    public class NewMopan_BELVITOTests
    {
        static NewMopan_BELVITOController C() { return Site.Make<NewMopan_BELVITOController>(); }

        static string Record(string token, string mpid, string bj)
        {
            // Posts a fixed entry for the given round, where only bj varies, and returns the
            // reply's data field as a string.
            return (string)Site.Json(C().MP_Mpjilu(token, mpid, "1", "1栋", "1单元", "101", "98.5", "80", bj))["data"];
        }

        [Fact]
        public void StartingACheckWithALimit()
        {
            Site.Sql("UPDATE mp SET isclose = 1");
            string boss = Site.Token("100002");
            var r = Site.Json(C().MP_Faqi(boss, "1", mpcount: "1"));
            Assert.Equal(200, r["code"]);
            // A second start by the same account is refused, and a start by another employee is
            // refused while a round is still open.
            Assert.Equal("请不要重复发起默盘", Site.Json(C().MP_Faqi(boss, "1"))["info"]);
            Assert.Equal("张三,没有结束上轮默盘", Site.Json(C().MP_Faqi(Site.Token(), "1"))["info"]);
        }

        [Fact]
        public void RecordsKeepToTheCountAndTime()
        {
            Site.Sql("UPDATE mp SET isclose = 1");
            string boss = Site.Token("100002"), token = Site.Token();
            C().MP_Faqi(boss, "1", mpcount: "1");
            string mpid = Site.Scalar("SELECT max(mpid) FROM mp WHERE emplid = 2").ToString();
            Assert.Equal("1", Record(token, mpid, "1"));
            // With mpcount 1 the first entry is accepted with data 1, and the second one gets -5.
            Assert.Equal("-5", Record(token, mpid, "1"));
            // Zeroing mpcount and moving mptime an hour back makes the next entry fail on the time
            // rule.
            Site.Sql("UPDATE mp SET mpcount = 0, mptime = now() - interval '1 hour' WHERE mpid = " + mpid);
            Assert.Equal("超出墨盘时间！", Site.Json(C().MP_Mpjilu(token, mpid, "1", "1栋", "1单元", "101", "98.5", "80", "1"))["info"]);
        }

        [Fact]
        public void AccuracyPerParticipant()
        {
            Site.Sql("UPDATE mp SET isclose = 1");
            string boss = Site.Token("100002"), token = Site.Token();
            C().MP_Faqi(boss, "1,2");
            string mpid = Site.Scalar("SELECT max(mpid) FROM mp WHERE emplid = 2").ToString();
            Assert.Equal("1", Record(token, mpid, "1500000"));
            // The round was started for participants 1 and 2 and only one entry was recorded. So
            // the first row reads 100% and the second reads 0%.
            var all = (ArrayList)Site.Json(C().MP_Zhengquelv(token, mpid, "0"))["data"];
            Assert.Equal("100%", ((Dictionary<string, object>)all[0])["ZQL"]);
            Assert.Equal("0%", ((Dictionary<string, object>)all[1])["ZQL"]);
            // A third argument of 2 narrows the list to one participant, and a non-numeric mpid
            // gives code -1.
            Assert.Single((ArrayList)Site.Json(C().MP_Zhengquelv(token, mpid, "2"))["data"]);
            Assert.Equal(-1, Site.Json(C().MP_Zhengquelv(token, "x", "0"))["code"]);
        }
    }
}
