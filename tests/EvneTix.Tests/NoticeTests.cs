/*
 * Exercises NoticeController. Index logs in with an emplid and a city, then fills ViewBag.data and
 * ViewBag.maxpage. getbypage reads the filters px, cy, keyword, se and ee from the form that
 * Site.Make puts on the request. getbypage and IsShow are called after Index on the same
 * controller, so the login that Index stores is already in place. Show and tzShow need no login
 * and only pass a URL on to the view.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.Mvc;
using ApiModel;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    public class NoticeTests
    {
        [Fact]
        public void IndexShowsTheNoticesOfTheEmployee()
        {
            Site.Token();
            // The second notice belongs to emplid 2, so the test can see whether Index keeps to
            // the logged-in employee.
            Site.Sql("INSERT INTO notice (title, emplid) VALUES ('通知页一', 1), ('别人的通知', 2)");
            var controller = Site.Make<NoticeController>();
            Assert.IsType<ViewResult>(controller.Index("1", Site.City));
            var list = (IList<NewsInfo>)controller.ViewBag.data;
            Assert.Contains(list, n => n.Title == "通知页一");
            Assert.DoesNotContain(list, n => n.Title == "别人的通知");
            // maxpage is a string page count, and it is not "0" once the employee has a notice.
            Assert.NotEqual("0", (string)controller.ViewBag.maxpage);
            // opened again with the login kept in the session
            controller.Index(null, null);
            Assert.Contains((IList<NewsInfo>)controller.ViewBag.data, n => n.Title == "通知页一");
        }

        [Fact]
        public void IndexWithoutALoginRedirectsToTheErrorPage()
        {
            // An emplid with no account makes Index redirect, with the authentication-failed
            // message in the query string.
            var result = (RedirectResult)Site.Make<NoticeController>().Index("99999", Site.City);
            Assert.StartsWith("/error/index?str=身份验证失效", result.Url);
        }

        [Fact]
        public void GetByPageFiltersByCategoryAndKeyword()
        {
            Site.Token();
            Site.Sql("INSERT INTO notice (title, content, url, emplid, category) VALUES ('制度更新', '制度正文', '/up/zd.pdf', 1, '文件'), ('制度二', '', '', 1, '公告'), ('活动', '', '/up/hd.pdf', 1, '文件')");
            // px is the page, cy the category and keyword the title search. Only the first row
            // matches both filters: the second has the other category and the third lacks the
            // keyword.
            var controller = Site.Make<NoticeController>(new NameValueCollection { { "px", "1" }, { "cy", "文件" }, { "keyword", "制度" } });
            controller.Index("1", Site.City);
            var list = (IList<NewsInfo>)((JsonResult)controller.getbypage()).Data;
            Assert.Equal(new[] { "制度更新" }, list.Select(n => n.Title).Distinct());
            // Info carries the content column of the notice.
            Assert.Equal("制度正文", list[0].Info);
        }

        [Fact]
        public void PagesHoldTenNotices()
        {
            Site.Token();
            // Creates twelve notices a minute apart, so the one with suffix 1 is the newest and
            // the one with 12 the oldest.
            Site.Sql("INSERT INTO notice (title, emplid, category, addtime) SELECT '分页' || i, 1, '分页', now() - i * interval '1 minute' FROM generate_series(1, 12) i");
            var controller = Site.Make<NoticeController>(new NameValueCollection { { "px", "2" }, { "cy", "分页" }, { "se", "2000-01-01" }, { "ee", "2999-01-01" } });
            controller.Index("1", Site.City);
            var list = (IList<NewsInfo>)((JsonResult)controller.getbypage()).Data;
            // At ten notices per page, page 2 holds the two oldest, 11 and 12, and twelve notices
            // give a maxpage of 2.
            Assert.Equal(new[] { "分页11", "分页12" }, list.Select(n => n.Title));
            Assert.Equal("2", (string)controller.ViewBag.maxpage);
        }

        [Fact]
        public void IsShowMarksTheNoticeRead()
        {
            Site.Token();
            int id = (int)Site.Scalar("INSERT INTO notice (title, emplid) VALUES ('待读', 1) RETURNING id");
            var controller = Site.Make<NoticeController>(new NameValueCollection { { "id", id.ToString() } });
            controller.Index("1", Site.City);
            // IsShow takes the id from the form, returns 1 and sets isshow to 1 on that row.
            Assert.Equal(1, ((JsonResult)controller.IsShow()).Data);
            Assert.Equal(1, Site.Scalar("SELECT isshow FROM notice WHERE id = @id", new { id }));
        }

        [Fact]
        public void ShowAndTzShowHandTheUrlToTheView()
        {
            var controller = Site.Make<NoticeController>();
            Assert.IsType<ViewResult>(controller.Show("/h5/a?id=1", "/notice/index"));
            // Show appends its second argument to the URL as a furl parameter, and tzShow passes
            // its URL on unchanged.
            Assert.Equal("/h5/a?id=1&furl=/notice/index", (string)controller.ViewBag.url);
            Assert.IsType<ViewResult>(controller.tzShow("/h5/survey"));
            Assert.Equal("/h5/survey", (string)controller.ViewBag.url);
        }
    }
}
