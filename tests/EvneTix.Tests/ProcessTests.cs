/*
 * Exercises ProcessController's approval pages and JSON actions for processes, attendance
 * registrations (gsr) and follow-ups (genjin). Logged builds a controller and puts the employee
 * from CommonDAL.getToken under the session key apiInfo, which the actions read as the current
 * user. Plain passes a JsonResult's data through JavaScriptSerializer and back, so anonymous
 * objects become values that can be compared. The follow-up approval test calls Site.Standin
 * first, then polls the recorded sends because the SMS may arrive after the action returns.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using EvneTix.Controllers;
using GJL.APP.Compoent;
using Xunit;

namespace EvneTix.Tests
{
    public class ProcessTests
    {
        /// <summary>
        /// Site.City is URL-encoded, and getToken and Detail take the decoded form.
        /// </summary>
        static readonly string Data = HttpUtility.UrlDecode(Site.City);

        /// <summary>A controller whose session holds the employee, as the H5 pages have it.</summary>
        static ProcessController Logged(int emplid = 1, NameValueCollection form = null)
        {
            var c = Site.Make<ProcessController>(form);
            c.Session["apiInfo"] = CommonDAL.getToken(emplid, Data);
            return c;
        }

        static object Plain(ActionResult r)
        {
            var s = new JavaScriptSerializer();
            // Serialising and deserialising again turns anonymous types into Dictionary<string,
            // object>, object[] and plain numbers.
            return s.DeserializeObject(s.Serialize(((JsonResult)r).Data));
        }

        [Fact]
        public void ApprovalPageCarriesItsParameters()
        {
            var v = (ViewResult)Site.Make<ProcessController>().SP("请款", "7", "1", null, "0", "0", "/back");
            Assert.Equal("请款", v.ViewBag.taskname);
            Assert.Equal("7", v.ViewBag.workid);
            // ghrq is passed as null and reaches the ViewBag as an empty string.
            Assert.Equal("", v.ViewBag.ghrq);
        }

        [Fact]
        public void DetailPageShowsTheProcessAndClearsANotice()
        {
            int id = (int)Site.Scalar("INSERT INTO process (taskname, proceid, emplid, content) VALUES ('请款', 1, 1, '页面详细') RETURNING workid");
            int news = (int)Site.Scalar("INSERT INTO procenews (workid, taskname, emplid, opertype) VALUES (@id, '请款', 2, '知会') RETURNING id", new { id });
            var c = Site.Make<ProcessController>();
            // With no session login, Detail stores the employee for the passed id in the session.
            // It renders the view named by the fifth argument and deletes the procenews row given
            // as the notice id.
            var v = (ViewResult)c.Detail(id, "3", news, "请款", "qtqk", null, "2", Data);
            Assert.Equal("qtqk", v.ViewName);
            Assert.Equal("页面详细", ((GJL.APP.Domain.ProcessDetailModel)v.Model).Content);
            Assert.Equal("img/qk", v.ViewBag.ftpUrl);
            Assert.Equal("李四", ((GJL.APP.Domain.Employee)c.Session["apiInfo"]).EmplName);
            Assert.Equal(0L, Site.Scalar("SELECT count(*) FROM procenews WHERE id = @news", new { news }));
            // A workid of -5 finds no process, so Detail redirects.
            Assert.IsType<RedirectResult>(Logged().Detail(-5, "1", 0, "请款", "qtqk", null, null, null));
        }

        [Fact]
        public void AttendanceOperationAndDetail()
        {
            int cust = (int)Site.Scalar("INSERT INTO customer (custname, phone, emplid) VALUES ('钱客', '13900000811', 1) RETURNING custid");
            int gsr = (int)Site.Scalar("INSERT INTO gsr (custid, emplid) VALUES (@cust, 1) RETURNING id", new { cust });
            int news = (int)Site.Scalar("INSERT INTO procenews (workid, taskname, emplid) VALUES (@gsr, '出勤登记', 2) RETURNING id", new { gsr });
            var v = (ViewResult)Logged(2).Detail(gsr, "1", news, "出勤登记", "dlgsr", null, null, null);
            // For this task the view is gsr, whatever view name is passed in.
            Assert.Equal("gsr", v.ViewName);
            Assert.Equal("钱客", v.ViewBag.info.CustomerName);
            // An operate argument of 0 records a refusal: the call returns 1 and statu is set to
            // the refusal text.
            Assert.Equal(1, Plain(Logged(2).GsrOperate(gsr, 0, 0)));
            Assert.Equal("拒绝", Site.Scalar("SELECT statu FROM gsr WHERE id = @gsr", new { gsr }));
            var d = (ViewResult)Logged().GsrDetail(cust, "1");
            Assert.Equal("钱客", d.ViewBag.model.CustomerName);
            // Birth is reported as the string "0" for a customer inserted without a birth date.
            Assert.Equal("0", d.ViewBag.model.Birth);
            Assert.IsType<RedirectResult>(Logged().GsrDetail(-1, "1"));
        }

        [Fact]
        public void FollowUpApprovalPushesTheHouseAndTextsTheCustomer()
        {
            Site.Standin();
            int cust = (int)Site.Scalar("INSERT INTO customer (custname, phone, emplid) VALUES ('孙客', '13900000812', 1) RETURNING custid");
            int gj = (int)Site.Scalar("INSERT INTO genjin (kind, objid, emplid, content, houseids) VALUES ('客源', @cust, 1, '带看', '1') RETURNING id", new { cust });
            // ghrq reaches genjinSP through the request form, not through its arguments.
            var form = new NameValueCollection { { "ghrq", "2024-07-01" } };
            // An approval that passes returns an empty string and stores ghrq on the follow-up.
            Assert.Equal("", Plain(Logged(2, form).genjinSP("跟进", gj, "好", "通过")));
            Assert.Equal("2024-07-01", Site.Scalar("SELECT ghrq FROM genjin WHERE id = @gj", new { gj }));
            // The house push is recorded with the customer id in its kind field.
            Assert.Contains(Site.Sent("/push/HouseNotifi"), p => (string)((Dictionary<string, object>)p["fields"])["kind"] == cust.ToString());
            bool texted = false;
            // Polls up to 50 times at 100 ms each, about five seconds, for an SMS to the
            // customer's phone.
            for (int i = 0; i < 50 && !texted; i++)
            {
                Thread.Sleep(100);
                texted = Site.Sent("/sendsms").Any(s => (string)((Dictionary<string, object>)s["fields"])["phone"] == "13900000812");
            }
            Assert.True(texted);
            // Approving again is refused because the follow-up has already been approved.
            Assert.Equal("跟进不存在或已审批", Plain(Logged(2, form).genjinSP("跟进", gj, "好", "通过")));
        }

        [Fact]
        public void FollowUpsLoadByPage()
        {
            int cust = (int)Site.Scalar("INSERT INTO customer (custname) VALUES ('李客') RETURNING custid");
            Site.Sql("INSERT INTO genjin (kind, objid, emplid, content) SELECT '客源', @cust, 1, 'g' || n FROM generate_series(1, 21) n", new { cust });
            // With 21 follow-ups, page 1 holds the single remaining one and page 0 holds the first
            // 20.
            Assert.Single((object[])Plain(Logged().ajaxLoadGenjin(1, cust, "1")));
            Assert.Equal(20, ((object[])Plain(Logged().ajaxLoadGenjin(0, cust, "1"))).Length);
        }
    }
}
