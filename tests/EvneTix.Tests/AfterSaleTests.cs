/*
 * Tests the after-sale H5 pages and the app API. Work builds a fresh after-sale case. Page gives a
 * controller whose session already holds a logged-in employee, and the H5 actions read the login
 * from that session. The tests check view flags per employee and step, and step submits with their
 * database updates, push records and texts. They also check the app's list, detail, attachment
 * URLs and step colours. Outgoing texts and pushes are read back with Site.Sent and a path.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web.Mvc;
using EvneTix.Controllers;
using GJL.APP.Domain;
using Xunit;

namespace EvneTix.Tests
{
    /// <summary>After-sale H5 pages, step submits (SMS, push) and the app's list and detail.</summary>
    public class AfterSaleTests
    {
        /// <summary>An after-sale work with 张三 (1) as handler, 李四 (2) as mortgage officer, and one open step.</summary>
        static int Work(string openStep, string buyerPhone = "")
        {
            // The case has contract 77, employee 1 as handler (shjbrid) and employee 2 as mortgage
            // officer (ajzyid). It gets a finished A00 step, one open step with no endtime, and
            // one attachment.
            int work = (int)Site.Scalar(@"INSERT INTO aftersale (contid, address, paymode, shjbrid, ajzyid, kfkhphone, qfkhphone)
                VALUES (77, '示例花园1-101', '买卖双方均按揭', 1, 2, @buyerPhone, '') RETURNING workid", new { buyerPhone });
            Site.Sql("INSERT INTO aftersale_bz (workid, procecode, procename, starttime, endtime, proceresult) VALUES (@work, 'A00', '签约', now(), now(), '完成')", new { work });
            Site.Sql("INSERT INTO aftersale_bz (workid, procecode, procename, starttime) VALUES (@work, @openStep, '进行中的步骤', now())", new { work, openStep });
            Site.Sql("INSERT INTO aftersale_fj (workid, fjmc, xtwjm) VALUES (@work, '合同', 'ht.png')", new { work });
            return work;
        }

        /// <summary>
        /// The token is deserialized into Session["apiInfo"], the slot the H5 actions read to find
        /// the logged-in employee.
        /// </summary>
        static AfterSaleController Page(string account = "100001")
        {
            var c = Site.Make<AfterSaleController>();
            c.Session["apiInfo"] = GJL.APP.Compoent.tool.deSerializerModel(Site.Token(account));
            return c;
        }

        static Dictionary<string, object> Data(ActionResult r) { return (Dictionary<string, object>)Site.Json(r)["data"]; }

        [Fact]
        public void DetailPageLogsInFromTheUrlAndShowsTheSteps()
        {
            Site.Token();
            int work = Work("A01");
            var c = Site.Make<AfterSaleController>();
            var view = (ViewResult)c.Detail(work, "1", "1", Site.City);
            Assert.Equal("示例花园1-101", ((AfterSaleDetail)view.Model).Address);
            Assert.Contains("进行中的步骤", (string)view.ViewBag.bzlist);
            Assert.Equal("张三", ((Employee)c.Session["apiInfo"]).EmplName);
            // Without the credential arguments the page redirects, and the redirect URL carries
            // the authentication-failed text.
            Assert.Contains("身份验证失效", ((RedirectResult)Site.Make<AfterSaleController>().Detail(work, "1", null, null)).Url);
        }

        [Fact]
        public void StepPageRendersTheStepViewWithItsFlag()
        {
            int work = Work("A01");
            var view = (ViewResult)Page().Xdetail(work.ToString(), "A01", "77", "/back");
            Assert.Equal("A01", view.ViewName);
            Assert.Equal(0, view.ViewBag.flag);
            Assert.Equal(2, ((ViewResult)Page("100002").Xdetail(work.ToString(), "A01", "77", "/back")).ViewBag.flag);
            Assert.Equal(1, ((ViewResult)Page().Xdetail(work.ToString(), "A07", "77", "/back")).ViewBag.flag);
            // A02 not started yet: read-only for its mortgage officer too
            Assert.Equal(1, ((ViewResult)Page("100002").Xdetail(work.ToString(), "A02", "77", "/back")).ViewBag.flag);
            // 客户领资料 (A12) needs the power
            int a12 = Work("A12");
            Assert.Equal(1, ((ViewResult)Page().Xdetail(a12.ToString(), "A12", "77", "/back")).ViewBag.flag);
            // ON CONFLICT DO NOTHING lets the power be granted even if the row already exists.
            // After this the same page turns from flag 1 to flag 0.
            Site.Sql("INSERT INTO emplpower (emplid, module, power) VALUES (1, '售后', '客户领资料') ON CONFLICT DO NOTHING");
            Assert.Equal(0, ((ViewResult)Page().Xdetail(a12.ToString(), "A12", "77", "/back")).ViewBag.flag);
            // A non-numeric work id with no session in the controller ends in a redirect, not a
            // view.
            Assert.IsType<RedirectResult>(Site.Make<AfterSaleController>().Xdetail("x", "A01", "77", ""));
        }

        [Fact]
        public void SubmittingBankApprovalTextsTheCustomerAndPushes()
        {
            Site.Standin();
            // Ticks modulo 100000000, padded to 8 digits after 139, gives an 11-digit number that
            // differs between runs. Texts can then find only this test's messages.
            string phone = "139" + (System.DateTime.Now.Ticks % 100000000).ToString("D8");
            int work = Work("A07", phone);
            var c = Page();
            // The last argument, 7007, is the contract id. It shows up as contId in the recorded
            // push.
            Assert.Equal("1", ((JsonResult)c.A01Submit("{\"WorkID\":" + work + ",\"ajzyId\":2}", "A07", 7007)).Data);
            Assert.NotNull(Site.Scalar("SELECT zstime FROM aftersale WHERE workid = @work", new { work }));
            Assert.Contains(Site.Sent("/push/AfterSaleNotifi"), r => (string)((Dictionary<string, object>)r["fields"])["contId"] == "7007");
            // The text is polled for up to 5 seconds because it may be sent after the submit
            // returns.
            for (int i = 0; i < 50 && !Texts(phone).Any(); i++) Thread.Sleep(100);
            Assert.Contains(Texts(phone), f => ((string)f["smsInfo"]).Contains("通过银行审批") && (string)f["emplID"] == "2");
            // the step is closed now: a second submit changes nothing and sends no text
            Assert.Equal("该步骤不在进行中", ((JsonResult)c.A01Submit("{\"WorkID\":" + work + ",\"ajzyId\":2}", "A07", 7007)).Data);
            // The half-second wait gives a wrongly sent second text time to be recorded before the
            // count is checked.
            Thread.Sleep(500);
            Assert.Single(Texts(phone));
        }

        static List<Dictionary<string, object>> Texts(string phone)
        {
            // Only records sent to /Service1 whose fields carry this mobile number are kept.
            return Site.Sent("/Service1").Select(r => (Dictionary<string, object>)r["fields"]).Where(f => f.ContainsKey("mobile") && (string)f["mobile"] == phone).ToList();
        }

        [Fact]
        public void SubmitsRecordEachStepsResult()
        {
            Site.Standin();
            int work = Work("A03");
            // DataStatu is saved on the case row and Remark on that step's row.
            Assert.Equal("1", ((JsonResult)Page().A01Submit("{\"WorkID\":" + work + ",\"DataStatu\":\"资料不齐\",\"Remark\":\"缺身份证\"}", "A03", 0)).Data);
            Assert.Equal("资料不齐", Site.Scalar("SELECT datastatu FROM aftersale WHERE workid = @work", new { work }));
            Assert.Equal("缺身份证", Site.Scalar("SELECT remark FROM aftersale_bz WHERE workid = @work AND procecode = 'A03'", new { work }));
        }

        [Fact]
        public void SubmitNeedsTheLoginAndTheWorksEmployee()
        {
            int work = Work("A04");
            string json = "{\"WorkID\":" + work + "}";
            // With no session the submit fails authentication. Account 100901 is not an employee
            // of the case and is refused. Either way the A04 step stays open with no endtime.
            Assert.Equal("身份验证失效", ((JsonResult)Site.Make<AfterSaleController>().A01Submit(json, "A04", 0)).Data);
            Assert.Equal("权限不足", ((JsonResult)Page("100901").A01Submit(json, "A04", 0)).Data);
            Assert.Equal(1L, Site.Scalar("SELECT count(*) FROM aftersale_bz WHERE workid = @work AND procecode = 'A04' AND endtime IS NULL", new { work }));
        }

        [Fact]
        public void AppListsMyWorksAndShowsOneWithColours()
        {
            string token = Site.Token();
            int work = Work("A02");
            var rows = (ArrayList)Data(Site.Make<AfterSaleApiController>().getAfterSaleList(token))["rows"];
            Assert.Contains(rows.Cast<Dictionary<string, object>>(), r => (int)r["WorkID"] == work && (string)r["ProceName"] == "进行中的步骤");
            Assert.Equal(-1, Site.Json(Site.Make<AfterSaleApiController>().getAfterSaleList("bad"))["code"]);
            Assert.Equal(-1, Site.Json(Site.Make<AfterSaleApiController>().getAfterSaleDetail(work, "bad"))["code"]);

            var d = Data(Site.Make<AfterSaleApiController>().getAfterSaleDetail(work, token));
            Assert.Equal("买卖双方均按揭", ((Dictionary<string, object>)d["detail"])["Paymode"]);
            // Attachment URLs are built as /img/sh/{workid}/{stored file name}.
            Assert.Equal("/img/sh/" + work + "/ht.png", ((Dictionary<string, object>)((ArrayList)d["FJList"])[0])["FjUrl"]);
            var colors = ((ArrayList)d["ColorList"]).Cast<Dictionary<string, object>>().ToList();
            // The finished step has colour 1 and the open step has colour 2.
            Assert.Equal(1, colors.Single(x => (string)x["ProceCode"] == "A00")["Color"]);
            Assert.Equal(2, colors.Single(x => (string)x["ProceCode"] == "A02")["Color"]);
        }
    }
}
