/*
 * Drives EntrustController's public entrust flow, where each action takes the city database name
 * as a string. checkphone stores a four-digit code in smsyzm and texts it to the phone. AddEntrust
 * requires that code before it saves an entrust and texts the agent, and Index and EntrustDetail
 * fill ViewBag for their views. Tests that expect SMS traffic call Site.Standin first, then read
 * the recorded requests by path with Site.Sent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web.Mvc;
using EvneTix.Controllers;
using GJL.APP.Domain;
using Xunit;

namespace EvneTix.Tests
{
    public class EntrustTests
    {
        /// <summary>
        /// Each recorded request keeps its form fields under "fields".
        /// </summary>
        static Dictionary<string, object> Fields(Dictionary<string, object> record) { return (Dictionary<string, object>)record["fields"]; }

        [Fact]
        public void IndexShowsTheHouseOfTheCity()
        {
            var entrust = Site.Make<EntrustController>();
            // Index fills ViewBag instead of returning data, so the checks read the city, names,
            // num and house from it.
            entrust.Index("1", "1", 1);
            Assert.Equal("remy", (string)entrust.ViewBag.city);
            Assert.Equal("示例地产", (string)entrust.ViewBag.companyShortName);
            Assert.Equal("示例总部公司", (string)entrust.ViewBag.cityName);
            Assert.Equal(1, (int)entrust.ViewBag.num);
            Assert.Equal("示例花园", ((FangDetail)entrust.ViewBag.fang).BuildName);
        }

        [Fact]
        public void CheckphoneKeepsTheCodeAndTextsIt()
        {
            Site.Standin();
            // The reply holds no code, so the test reads the stored code back from smsyzm.
            Assert.Equal("发送成功", ((JsonResult)Site.Make<EntrustController>().checkphone("13911112001", "6", "remy", "", "")).Data);
            string yzm = (string)Site.Scalar("SELECT yzm FROM smsyzm WHERE phone = '13911112001' AND type = '6'");
            Assert.Equal(4, yzm.Length);
            // The message may arrive after checkphone returns, so the test polls up to 50 times at
            // 100 ms, about five seconds, before asserting.
            for (int i = 0; i < 50 && !Site.Sent("/sendsms").Select(Fields).Any(f => (string)f["data"] == "yzm:" + yzm); i++) Thread.Sleep(100);
            Assert.Contains(Site.Sent("/sendsms").Select(Fields), f => (string)f["phone"] == "13911112001" && (string)f["data"] == "yzm:" + yzm);
        }

        [Fact]
        public void AddEntrustChecksTheCodeThenTextsTheAgent()
        {
            Site.Standin();
            var eo = new EntrustInfo { emplid = 2, houseid = 1, type = "1", entrustname = "孙女士", entrustphone = "13911112002", content = "想卖房", yzm = "1234" };
            // With no stored code for the phone, the reply asks the user to request one.
            Assert.Equal("请点击发送验证码", ((JsonResult)Site.Make<EntrustController>().AddEntrust(eo, "remy")).Data);
            // logintime is set ten minutes ahead and acts as the expiry time of the code.
            Site.Sql("INSERT INTO smsyzm (phone, type, yzm, logintime) VALUES ('13911112002', '6', '5678', now() + interval '10 minutes')");
            Assert.Equal("验证码错误", ((JsonResult)Site.Make<EntrustController>().AddEntrust(eo, "remy")).Data);
            Site.Sql("INSERT INTO smsyzm (phone, type, yzm, logintime) VALUES ('13911112002', '6', '5678', now() + interval '10 minutes')");
            eo.yzm = "5678";
            // Success returns an empty string and deletes the code row.
            Assert.Equal("", ((JsonResult)Site.Make<EntrustController>().AddEntrust(eo, "remy")).Data);
            Assert.Null(Site.Scalar("SELECT yzm FROM smsyzm WHERE phone = '13911112002'"));
            int id = (int)Site.Scalar("SELECT id FROM entrust WHERE phone = '13911112002' AND emplid = 2 AND houseid = 1");
            // The agent, employee 2, is texted a message naming the client and linking to
            // entrustdetail with the new id and the city database.
            Assert.Contains(Site.Sent("/Service1").Select(Fields), f => (string)f["mobile"] == "13800000002" && ((string)f["smsInfo"]).Contains("孙女士")
                && ((string)f["smsInfo"]).Contains("entrustdetail?id=" + id + "&dbname=remy"));
        }

        [Fact]
        public void AddEntrustRefusesAnExpiredOrWronglyTriedCode()
        {
            var eo = new EntrustInfo { emplid = 2, houseid = 1, type = "1", entrustname = "钱女士", entrustphone = "13911112004", content = "想卖房", yzm = "2468" };
            // A code whose logintime has passed counts as absent.
            Site.Sql("INSERT INTO smsyzm (phone, type, yzm, logintime) VALUES ('13911112004', '6', '2468', now() - interval '1 minute')");
            Assert.Equal("请点击发送验证码", ((JsonResult)Site.Make<EntrustController>().AddEntrust(eo, "remy")).Data);
            Site.Sql("INSERT INTO smsyzm (phone, type, yzm, logintime) VALUES ('13911112004', '6', '1357', now() + interval '10 minutes')");
            Assert.Equal("验证码错误", ((JsonResult)Site.Make<EntrustController>().AddEntrust(eo, "remy")).Data);
            eo.yzm = "1357";
            Assert.Equal("请点击发送验证码", ((JsonResult)Site.Make<EntrustController>().AddEntrust(eo, "remy")).Data);
            Assert.Null(Site.Scalar("SELECT id FROM entrust WHERE phone = '13911112004'"));
        }

        [Fact]
        public void CheckphoneTextsNoNewMessageWhileTheCodeIsValid()
        {
            Site.Standin();
            // A still-valid code already exists, so checkphone reports success but texts nothing
            // new.
            Site.Sql("INSERT INTO smsyzm (phone, type, yzm, logintime) VALUES ('13911112005', '6', '8642', now() + interval '10 minutes')");
            int sent = Site.Sent("/sendsms").Count(s => (string)Fields(s)["phone"] == "13911112005");
            Assert.Equal("发送成功", ((JsonResult)Site.Make<EntrustController>().checkphone("13911112005", "6", "remy", "", "")).Data);
            // The test waits up to three seconds for any late message, then checks that the count
            // is unchanged.
            for (int i = 0; i < 30 && Site.Sent("/sendsms").Count(s => (string)Fields(s)["phone"] == "13911112005") == sent; i++) Thread.Sleep(100);
            Assert.Equal(sent, Site.Sent("/sendsms").Count(s => (string)Fields(s)["phone"] == "13911112005"));
        }

        [Fact]
        public void DetailShowsTheEntrust()
        {
            // The entrust is tied to employee 2 and house 1, so the detail joins in the house's
            // building name and the agent's name.
            int id = (int)Site.Scalar("INSERT INTO entrust (emplid, houseid, name, phone, content) VALUES (2, 1, '周先生', '13911112003', '出租') RETURNING id");
            var entrust = Site.Make<EntrustController>();
            entrust.EntrustDetail(id.ToString(), "remy");
            var eo = (GJL.APP.Domain.EntrustDetail)entrust.ViewBag.eo;
            Assert.Equal("周先生", eo.Name);
            Assert.Equal("示例花园", eo.BuildName);
            Assert.Equal("李四", eo.EmplName);
        }
    }
}
