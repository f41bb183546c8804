/*
 * Drives WorkController's daily-summary actions, using employees created for each test. Writer
 * adds the employee if the account is new, logs in once and returns the id. Logged puts
 * CommonDAL's token for that id into the session under apiInfo, which the summary actions read.
 * The first test takes one summary through writing, a refused duplicate, a redo and a review.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using EvneTix.Controllers;
using GJL.APP.Compoent;
using Xunit;

namespace EvneTix.Tests
{
    public class WorkTests
    {
        /// <summary>
        /// City decoded once, in the form CommonDAL.getToken and Index take.
        /// </summary>
        static readonly string Data = HttpUtility.UrlDecode(Site.City);

        /// <summary>An employee of its own, so that "one summary a day" holds whatever else ran.</summary>
        internal static int Writer(string acco, string name)
        {
            // ON CONFLICT DO NOTHING lets a rerun reuse the account. The password is the uppercase
            // MD5 of abc123, the one Token logs in with.
            Site.Sql("INSERT INTO employee (emplacco, emplname, pwd, deptid) VALUES (@acco, @name, upper(md5('abc123')), 2) ON CONFLICT DO NOTHING", new { acco, name });
            Site.Token(acco);
            return (int)Site.Scalar("SELECT emplid FROM employee WHERE emplacco = @acco", new { acco });
        }

        static WorkController Logged(int emplid)
        {
            var c = Site.Make<WorkController>();
            c.Session["apiInfo"] = CommonDAL.getToken(emplid, Data);
            return c;
        }

        /// <summary>
        /// Unboxing throws unless the action returned a bare int as its JSON data.
        /// </summary>
        static int Status(ActionResult r) { return (int)((JsonResult)r).Data; }

        [Fact]
        public void SummaryIsWrittenOnceADayThenRedoneAndReviewed()
        {
            int me = Writer("100811", "周一");
            Site.Token("100002");
            int doc = Status(Logged(me).addDoc("今天带看三组", "", 1, 0));
            Assert.True(doc > 0);
            // With no session token the action redirects, and the message appears in the target
            // URL.
            Assert.Contains("身份验证失效", ((RedirectResult)Site.Make<WorkController>().addDoc("没登录", "", 1, 0)).Url);
            // A second write on the same day gives -1. Mode 2 redoes doc and gives 1, and employee
            // 2 reviewing in mode 3 gives 1 and fills yelp.
            Assert.Equal(-1, Status(Logged(me).addDoc("再写一次", "", 1, 0)));
            Assert.Equal(1, Status(Logged(me).addDoc("重做的总结", "", 2, doc)));
            Assert.Equal(1, Status(Logged(2).addDoc("", "不错", 3, doc)));
            Assert.Equal("不错", Site.Scalar("SELECT yelp FROM doc WHERE docid = @doc AND ugc = '重做的总结'", new { doc }));
        }

        [Fact]
        public void ListShowsMyOwnSummaries()
        {
            int me = Writer("100812", "周二");
            Site.Sql("INSERT INTO doc (emplid, emplname, deptid, ugc) VALUES (@me, '周二', 2, '列表里的总结')", new { me });
            var c = Site.Make<WorkController>();
            var v = (ViewResult)c.Index(me.ToString(), Data);
            var list = (System.Collections.Generic.IList<GJL.APP.Domain.SelfDOCModel>)v.ViewBag.selflist;
            Assert.Equal("列表里的总结", list[0].Ugc);
            Assert.Equal("", list[0].Yelp);
            // An unreviewed summary has an empty Yelp and 1900.01.01 in YCeateTime.
            Assert.Equal("1900.01.01", list[0].YCeateTime);
            Assert.Equal(1, v.ViewBag.sumPages);
            Assert.NotNull(c.Session["apiInfo"]);
        }

        [Fact]
        public void WritePageAndRedoPage()
        {
            Site.Token();
            var v = (ViewResult)Logged(1).Add("Work");
            Assert.Equal("200", v.ViewBag.leg);
            Assert.IsType<RedirectResult>(Logged(1).Add("other"));
            Assert.Equal("5", ((ViewResult)Logged(1).repeat("5")).ViewBag.id);
            Assert.IsType<RedirectResult>(Logged(1).repeat("x"));
        }
    }
}
