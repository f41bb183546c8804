/*
 * Checks that the AIO controller's pages put the city, company phone and employee number into
 * ViewBag, and that its two score actions reply with a success message and write exactly one
 * matching row. Controllers are built through Site.Make, and the form values for the score actions
 * go in as a NameValueCollection.
 */
using System.Collections.Specialized;
using System.Web.Mvc;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    public class AIOTests
    {
        [Fact]
        public void PagesCarryTheCityOfTheCityNumber()
        {
            var aio = Site.Make<AIOController>();
            // The second argument picks the city: 1 gives remy and 2 gives cdremy. The first
            // argument comes back unchanged as ViewBag.emplid.
            aio.Index("1", 1);
            Assert.Equal("remy", (string)aio.ViewBag.city);
            Assert.Equal("400-000-0000", (string)aio.ViewBag.companyTel);
            aio.House("1", 2);
            Assert.Equal("cdremy", (string)aio.ViewBag.city);
            Assert.Equal("1", (string)aio.ViewBag.emplid);
        }

        [Fact]
        public void AddScoreRecordsTheScore()
        {
            var r = (JsonResult)Site.Make<AIOController>(new NameValueCollection { { "emplid", "2" }, { "score", "87" } }).AddScore("remy");
            Assert.Equal("评价成功", r.Data);
            // The expected value is 1L because count(*) in PostgreSQL is a bigint, so Scalar hands
            // back a long.
            Assert.Equal(1L, Site.Scalar("SELECT count(*) FROM aio_score WHERE emplid = 2 AND score = 87"));
        }

        [Fact]
        public void AddHouseScoreRecordsTheScoreAndMemo()
        {
            var form = new NameValueCollection { { "emplid", "2" }, { "score", "76" }, { "memo", "带看很耐心" } };
            Assert.Equal("评价成功", ((JsonResult)Site.Make<AIOController>(form).AddHouseScore("remy")).Data);
            Assert.Equal(1L, Site.Scalar("SELECT count(*) FROM aio_housescore WHERE emplid = 2 AND score = 76 AND memo = '带看很耐心'"));
        }
    }
}
