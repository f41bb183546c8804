/*
 * Inserts a news row in column 2, then expects H5Controller.Index to return its title for column 2
 * and a NewsInfo with a null Title when column 1 is asked for.
 */
using ApiModel;
using EvneTix.Controllers;
using System.Web.Mvc;
using Xunit;

namespace EvneTix.Tests
{
    public class H5Tests
    {
        [Fact]
        public void IndexShowsTheNewsOfItsColumn()
        {
            int id = (int)Site.Scalar("INSERT INTO news (type, title, content) VALUES ('2', '新盘开售', '正文') RETURNING id");
            var news = (NewsInfo)((ViewResult)Site.Make<H5Controller>().Index(id.ToString(), "2", "remy")).Model;
            Assert.Equal("新盘开售", news.Title);
            Assert.Null(((NewsInfo)((ViewResult)Site.Make<H5Controller>().Index(id.ToString(), "1", "remy")).Model).Title);
        }
    }
}
