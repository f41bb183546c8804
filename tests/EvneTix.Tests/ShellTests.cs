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
    }
}
