/*
 * Tests the mortgage and appraisal app API on Ajqz_ZCController. This covers entering and editing
 * mortgages, status changes with their reminders and history, lookups of banks, companies,
 * buildings and prices, and the performance lists. NewAj creates a mortgage whose property address
 * works as a marker, so each test can find its own row among the rows other tests leave. Success
 * comes back as code 200, and the helpers L, List and Row unwrap the data array of the JSON reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    public class Ajqz_ZCTests
    {
        static Ajqz_ZCController C() { return Site.Make<Ajqz_ZCController>(); }
        static List<object> List(Dictionary<string, object> r) { return L(r["data"]); }
        static List<object> L(object o) { return ((ArrayList)o).Cast<object>().ToList(); }
        /// <summary>
        /// Row returns the i-th entry of the data array, by default the first.
        /// </summary>
        static Dictionary<string, object> Row(Dictionary<string, object> r, int i = 0) { return (Dictionary<string, object>)List(r)[i]; }

        /// <summary>张三录入一笔按揭（物业地址作标记），返回 ajid</summary>
        static string NewAj(string token, string wydz)
        {
            // The reply does not give the new id. It is read back as the highest ajid for this
            // address, which is why each caller passes its own address.
            Assert.Equal(200, Site.Json(C().AddAjxx(token, mfmc: "卖方", jkrmc: "借款人", wydz: wydz, dkje: "500000"))["code"]);
            return Site.Scalar("SELECT max(ajid) FROM ajxx WHERE wydz = @wydz", new { wydz }).ToString();
        }

        [Fact]
        public void AppraisalAndMortgageEntrySaveRows()
        {
            string token = Site.Token();
            Assert.Equal(200, Site.Json(C().AddPgSbPrice(token, "1", "示例花园", "98.5", "15000", "住宅", "精装", pggs: "示例评估"))["code"]);
            Assert.Equal(1L, Site.Scalar("SELECT count(*) FROM pgsbprice WHERE danjia = 15000 AND pggs = '示例评估' AND emplid = 1"));
            string ajid = NewAj(token, "录入路1号");
            // New mortgages get a number that starts with AJ.
            Assert.StartsWith("AJ", (string)Site.Scalar("SELECT ajbh FROM ajxx WHERE ajid = " + ajid));
            // Passing an existing ajid edits that row instead of inserting a new one.
            Assert.Equal(200, Site.Json(C().AddAjxx(token, ajid, mfmc: "新卖方", wydz: "录入路1号"))["code"]);
            Assert.Equal("新卖方", Site.Scalar("SELECT mfmc FROM ajxx WHERE ajid = " + ajid));
            // A token that cannot be read gives code 100, not 200.
            Assert.Equal(100, Site.Json(C().AddAjxx("bad token"))["code"]);
        }

        [Fact]
        public void MyMortgagesTheirStatusAndTheRightToAdd()
        {
            string token = Site.Token();
            string ajid = NewAj(token, "状态路2号");
            var mine = Row(Site.Json(C().SeletcAll(token)));
            Assert.Equal("状态路2号", mine["Wydz"]);
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), mine["CreateTime"]);
            Assert.Equal(200, Site.Json(C().UpdateAjzt(token, ajid, "签件未交", DateTime.Now.ToString("yyyy-MM-dd"), "备注"))["code"]);
            Assert.Equal("签件未交", Site.Scalar("SELECT zt FROM ajxx WHERE ajid = " + ajid));
            // A status date three days ahead is answered with code 300.
            Assert.Equal(300, Site.Json(C().UpdateAjzt(token, ajid, "已交件", DateTime.Now.AddDays(3).ToString("yyyy-MM-dd"), ""))["code"]);
            // Panduan gives 0 for employee 1. It gives 1 once employee 2's positionname is set to
            // the mortgage officer title, and the test resets that afterwards.
            Assert.Equal("0", Site.Json(C().Panduan(token))["data"]);
            Site.Sql("UPDATE employee SET positionname = '按揭专员' WHERE emplid = 2");
            Assert.Equal("1", Site.Json(C().Panduan(Site.Token("100002")))["data"]);
            Site.Sql("UPDATE employee SET positionname = '0' WHERE emplid = 2");
        }

        [Fact]
        public void BanksCompaniesAndAppraisers()
        {
            string token = Site.Token();
            var data = (Dictionary<string, object>)Site.Json(C().BankAndComp(token))["data"];
            Assert.Contains("建设银行", L(data["bank"]));
            Assert.Contains("示例评估", L(data["comp"]));
            var comp = List(Site.Json(C().GetComp(token)));
            Assert.Contains("示例评估", comp);
            Assert.DoesNotContain("建设银行", comp);
        }

        [Fact]
        public void SearchBuildFindsBuildingsByNameAndKind()
        {
            string token = Site.Token();
            var hit = Row(Site.Json(C().SearchBuild(1, "示例", token)));
            // Kind 1 returns only buildings of CompType 1. Kind 2 finds none for this text, and
            // kind 0 does not filter by kind.
            Assert.Equal("1", hit["CompType"]);
            Assert.Equal("示例花园", hit["CompName"]);
            Assert.Empty(List(Site.Json(C().SearchBuild(2, "示例", token))));
            Assert.NotEmpty(List(Site.Json(C().SearchBuild(0, "示例", token))));
        }

        [Fact]
        public void LinkedAmountsAndNextStatuses()
        {
            string token = Site.Token();
            // The two rows are 80 m² at 9000 and 60 m² at 30000 per m².
            C().AddPgSbPrice(token, "1", "价格苑", "80", "9000");
            C().AddPgSbPrice(token, "1", "价格苑", "60", "30000");
            // With 10000 only the 60 m² row at 30000 comes back, not the one at 9000.
            var list = List(Site.Json(C().AllPrice(token, "价格苑", "10000", "")));
            Assert.Single(list);
            Assert.Equal("60.00", ((Dictionary<string, object>)list[0])["Mj"]);
            // Passing orderprice 2 puts the 9000 row first.
            Assert.Equal("9000.00", Row(Site.Json(C().AllPrice(token, "价格苑", orderprice: "2")))["Danjia"]);
            // From the submitted status, the allowed next statuses are these three, in this order.
            Assert.Equal(new List<object> { "审批通过", "已退件", "换签" }, List(Site.Json(C().Gxkxx(token, "已交件"))));
        }

        [Fact]
        public void StatusChangesRemindTheOwnerUntilHistoryIsRead()
        {
            string token = Site.Token();
            string ajid = NewAj(token, "提醒路3号");
            // Employee 2 changes the status of employee 1's mortgage, so the change becomes a
            // reminder for employee 1.
            C().UpdateAjzt(Site.Token("100002"), ajid, "签件未交", "", "李四改的");
            var tx = List(Site.Json(C().Ajtx(token)));
            Assert.Contains(tx, t => ((Dictionary<string, object>)t)["Wydz"].Equals("提醒路3号"));
            var history = Row(Site.Json(C().HistoryRecord(token, ajid)));
            Assert.Equal("李四改的", history["Bz"]);
            Assert.Equal("李四", history["EmplName"]);
            // After the history is read, the reminder for that mortgage is gone.
            tx = List(Site.Json(C().Ajtx(token)));
            Assert.DoesNotContain(tx, t => ((Dictionary<string, object>)t)["Wydz"].Equals("提醒路3号"));
        }

        [Fact]
        public void DetailChangeLogAndPerformance()
        {
            string token = Site.Token();
            string ajid = NewAj(token, "详情路4号");
            Assert.Equal("借款人", Row(Site.Json(C().Ajdetail(token, ajid)))["Jkrmc"]);
            C().AddAjxx(token, ajid, mfmc: "卖方", jkrmc: "新借款人", wydz: "详情路4号", dkje: "500000");
            // The newest log row is this mortgage's edit. Only the borrower changed, so its detail
            // holds exactly one field change.
            var log = Row(Site.Json(C().AjxxUpdateLog(token)));
            Assert.Equal(int.Parse(ajid), log["AjID"]);
            var changes = List(Site.Json(C().AjxxUpdateDetail(token, log["ID"].ToString(), (string)log["Ajbh"])));
            var change = (Dictionary<string, object>)Assert.Single(changes);
            Assert.Equal("jkrmc", change["Ziduan"]);
            Assert.Equal("借款人", change["OldValue"]);
            Assert.Equal("新借款人", change["NewValue"]);

            C().UpdateAjzt(token, ajid, "已放款", "", "");
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            var me = Row(Site.Json(C().Ajyglist(token, today, today)));
            Assert.Equal("张三", me["EmplName"]);
            // The test checks at least 1 because other tests may also record loans for employee 1
            // today.
            Assert.True((int)me["Fkcount"] >= 1);
            var loaned = List(Site.Json(C().AjDetailList(token, "1", "2", today, today)));
            Assert.Contains(loaned, a => ((Dictionary<string, object>)a)["Wydz"].Equals("详情路4号"));
            Assert.All(loaned, a => Assert.Equal("已放款", ((Dictionary<string, object>)a)["Zt"]));
        }

        [Fact]
        public void SigningPageGetsItsCategories()
        {
            var r = Site.Json(C().AjSigncategory(Site.Token()));
            Assert.Equal(200, r["code"]);
            Assert.Equal("等额本息", Row(r)["Name"]);
            Assert.Equal("登录数据有误", Site.Json(C().AjSigncategory("bad"))["info"]);
        }
    }
}
