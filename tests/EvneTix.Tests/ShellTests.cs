/*
 * Checks three parts of the site shell, using controllers built by Site.Make. The privacy action
 * returns a view, and the error action copies its argument into ViewBag.error. AnyCaseViewEngine
 * resolves a view name to an all-lowercase path under the controller's folder, and returns no view
 * when no such file exists.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    public class ShellTests
    {
        [Fact]
        public void PrivacyRendersItsView()
        {
            var result = Site.Make<AboutController>().Privacy();
            Assert.IsType<ViewResult>(result);
        }

        [Fact]
        public void ErrorPageShowsTheText()
        {
            var controller = Site.Make<ErrorController>();
            controller.Index("some-text");
            Assert.Equal("some-text", (string)controller.ViewBag.error);
        }

        [Fact]
        public void ViewsAreFoundWhateverTheCaseOfTheUrl()
        {
            // Make sets the route's controller value to HY, yet both expected paths use the
            // lowercase folder hy and lowercase file names.
            var engine = new AnyCaseViewEngine(FakeServer.Root);
            var context = Site.Make<HYController>().ControllerContext;
            Assert.Equal("~/Views/hy/applyshow.cshtml", ((RazorView)engine.FindView(context, "ApplyShow", null, false).View).ViewPath);
            Assert.Equal("~/Views/hy/index.cshtml", ((RazorView)engine.FindView(context, "Index", null, false).View).ViewPath);
            Assert.Null(engine.FindView(context, "Nothing", null, false).View);
        }
    }
}
