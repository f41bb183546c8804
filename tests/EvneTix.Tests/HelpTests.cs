/*
 * Covers HelpController's public pages and its maintenance actions on the employee table. These
 * actions drop a device binding, blacklist an account, clear the last login place, register and
 * cancel an entry, reset a forgotten password by ID card and look up an employee by virtual
 * number. Help builds a controller from form values and, unless login is false, puts the decoded
 * token's Employee into Session["apiInfo"]. StaffToolsNeedALogin relies on that switch to show
 * that, without a login, the staff actions redirect and leave rows unchanged. UaRequest and
 * UaContext supply an iPhone user agent for Load.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using ApiModel;
using EvneTix.Controllers;
using GJL.APP.Domain;
using Xunit;

namespace EvneTix.Tests
{
    public class HelpTests
    {
        /// <summary>
        /// Only UserAgent is overridden; the empty form comes from FakeRequest.
        /// </summary>
        class UaRequest : FakeRequest
        {
            public UaRequest() : base(new NameValueCollection()) { }
            public override string UserAgent { get { return "Mozilla/5.0 (iPhone; CPU iPhone OS 16_0)"; } }
        }

        /// <summary>
        /// Holds one UaRequest and returns it from Request, so the controller sees the iPhone user
        /// agent.
        /// </summary>
        class UaContext : FakeContext
        {
            readonly UaRequest request = new UaRequest();
            public UaContext() : base(new NameValueCollection()) { }
            public override HttpRequestBase Request { get { return request; } }
        }

        static HelpController Help(NameValueCollection form = null, bool login = true)
        {
            var help = Site.Make<HelpController>(form);
            if (login) help.Session["apiInfo"] = GJL.APP.Compoent.tool.deSerializerModel(Site.Token());
            return help;
        }

        /// <summary>
        /// Seeds an account with a bid binding, a lastaddr and an ID card ending in 011234. ON
        /// CONFLICT DO NOTHING keeps reruns from failing, and an existing row is then left as it
        /// is.
        /// </summary>
        static void Employee(string acco)
        {
            Site.Sql("INSERT INTO employee (emplacco, emplname, pwd, deptid, bid, lastaddr, idcard) VALUES (@a, '赵六', upper(md5('abc123')), 2, 'dev-1', '成都', '510100199001011234') ON CONFLICT DO NOTHING", new { a = acco });
        }

        [Fact]
        public void PagesListTheCities()
        {
            var help = Help();
            foreach (var page in new System.Func<ActionResult>[] { help.xxx, help.xxxx, help.djlregsc, help.Hjreg, help.xreg, help.zzz, help.Forget, help.EmployeeInformation })
            {
                // The list is cleared before each page, so a value left by the previous page
                // cannot satisfy the check.
                help.ViewBag.list = null;
                Assert.IsType<ViewResult>(page());
                Assert.Contains((IList<SysLoginModel>)help.ViewBag.list, c => c.DBName == "remy" && c.CityName == "总部");
            }
        }

        [Fact]
        public void LoadPointsIPhonesAtTheAppStore()
        {
            var help = new HelpController();
            // ControllerContext is built directly instead of through Site.Make, so the UaContext
            // request is the one used.
            help.ControllerContext = new ControllerContext(new UaContext(), new RouteData(), help);
            help.Load();
            // Load is expected to put the iPhone download address into ViewBag.url.
            Assert.Equal("https://apps.example.com/evnetix", (string)help.ViewBag.url);
        }

        [Fact]
        public void BindingIsRemovedOrBlacklisted()
        {
            Employee("120001");
            // Removal answers "1" and empties bid. Blacklisting then sets isblack to 1, and an
            // unknown account answers "0".
            Assert.Equal("1", ((ContentResult)Help().delBinding("120001", "remy")).Content);
            Assert.Equal("", Site.Scalar("SELECT bid FROM employee WHERE emplacco = '120001'"));
            Assert.Equal("1", ((ContentResult)Help().blackedBinding("120001", "remy")).Content);
            Assert.Equal(1, Site.Scalar("SELECT isblack FROM employee WHERE emplacco = '120001'"));
            Assert.Equal("0", ((ContentResult)Help().delBinding("no-such", "remy")).Content);
        }

        [Fact]
        public void StaffToolsNeedALogin()
        {
            Employee("120004");
            var form = new NameValueCollection { { "mc", "钱七" } };
            // Each action runs without a session login and must redirect. The checks that follow
            // confirm bid and isblack kept their seeded values.
            foreach (var call in new System.Func<HelpController, ActionResult>[] { h => h.delBinding("120004", "remy"), h => h.blackedBinding("120004", "remy"),
                h => h.emptyBelongs("120004", "remy"), h => h.xregs("remy"), h => h.EmployeeInfor(null, "remy") })
                Assert.IsType<RedirectResult>(call(Help(form, false)));
            Assert.Equal("dev-1", Site.Scalar("SELECT bid FROM employee WHERE emplacco = '120004'"));
            Assert.Equal(0, Site.Scalar("SELECT isblack FROM employee WHERE emplacco = '120004'"));
        }

        [Fact]
        public void RegisterOnceThenCancel()
        {
            var form = new NameValueCollection { { "eo", "E120" }, { "mc", "钱七" }, { "xz", "测量" } };
            // The second registration of the same eo code is refused. Cancelling works once and
            // then reports that there is no such account.
            Assert.Equal("注册成功", ((JsonResult)Help(form).regs("remy")).Data);
            Assert.Equal("该员工代码已注册", ((JsonResult)Help(form).regs("remy")).Data);
            Assert.Equal("注销成功", ((JsonResult)Help(form).xregs("remy")).Data);
            Assert.Equal("没有该账户", ((JsonResult)Help(form).xregs("remy")).Data);
        }

        [Fact]
        public void EmptyBelongsClearsTheLoginPlace()
        {
            Employee("120002");
            Assert.Equal("1", ((ContentResult)Help().emptyBelongs("120002", "remy")).Content);
            // lastaddr is seeded non-empty, so an empty string shows the clear took effect.
            Assert.Equal("", Site.Scalar("SELECT lastaddr FROM employee WHERE emplacco = '120002'"));
        }

        [Fact]
        public void ForgottenPasswordIsFoundAndResetByIdCard()
        {
            Employee("120003");
            // ForgetSel finds the employee by the account in mc and returns its department.
            var found = (IList<EmployeePwd>)((JsonResult)Help(new NameValueCollection { { "mc", "120003" } }).ForgetSel(null, "remy")).Data;
            Assert.Equal("一分店", found.Single().DeptName);
            var wrong = new NameValueCollection { { "emplacco", "120003" }, { "idcard", "510100199001019999" } };
            Assert.Equal("账号或身份证号不正确", ((JsonResult)Help(wrong).ForgetUpd(null, null, "remy")).Data);
            var right = new NameValueCollection { { "emplacco", "120003" }, { "idcard", "510100199001011234" } };
            // With the matching ID card the password becomes pwdMd5 of its last six digits, 011234
            // for the seeded card.
            Assert.Equal("密码已重置为身份证号后六位", ((JsonResult)Help(right).ForgetUpd(null, null, "remy")).Data);
            Assert.Equal(GJL.APP.Compoent.Common.pwdMd5("011234"), Site.Scalar("SELECT pwd FROM employee WHERE emplacco = '120003'"));
        }

        [Fact]
        public void CallerLookupFindsTheVirtualNumber()
        {
            // The virtualphone row maps employee 2 to a display number and a subid. EmployeeInfor
            // with that number in mc returns employee 2's phone and the subid.
            Site.Sql("INSERT INTO virtualphone (emplid, calling_display, subid) VALUES (2, '17000001201', 'sub-1201')");
            var form = new NameValueCollection { { "mc", "17000001201" }, { "city", "remy" } };
            var info = (PhoneInfo)((JsonResult)Help(form).EmployeeInfor(null, "remy")).Data;
            Assert.Equal("13800000002", info.Phone);
            Assert.Equal("sub-1201", info.Subid);
        }
    }
}
