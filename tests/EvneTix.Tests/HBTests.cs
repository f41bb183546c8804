/*
 * Exercises HBController's poster actions. Index logs in with a token and employee id and fills
 * ViewBag.mbinfo with the templates. GetShareInfo builds share data from a login held in the
 * session. The five content pages render, and AddPoster records a poster row.
 * AddPosterRecordsThePoster deletes matching rows first, so its count of one still holds when the
 * test runs again.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.Mvc;
using EvneTix.Controllers;
using GJL.APP.Domain;
using Xunit;

namespace EvneTix.Tests
{
    public class HBTests
    {
        [Fact]
        public void IndexStoresTheLoginAndListsTheTemplates()
        {
            string token = Site.Token();
            var hb = Site.Make<HBController>(new NameValueCollection { { "token", token }, { "emplid", "1" } });
            Assert.IsType<ViewResult>(hb.Index());
            Assert.Contains((IList<HBInfo>)hb.ViewBag.mbinfo, m => m.MbName == "简约");
            // List runs on the controller that Index already logged in, and the full template list
            // is expected to hold two entries.
            hb.List();
            Assert.Equal(2, ((IList<HBInfo>)hb.ViewBag.mbinfo).Count);
        }

        [Fact]
        public void ShareInfoCarriesTheHouseAndTheTemplate()
        {
            var hb = Site.Make<HBController>(new NameValueCollection { { "hd", "1" }, { "ed", "2" } });
            // GetShareInfo reads the login from Session["apiInfo"], so the decoded token goes
            // there instead of into the form.
            hb.Session["apiInfo"] = GJL.APP.Compoent.tool.deSerializerModel(Site.Token());
            var info = Site.Json(hb.GetShareInfo());
            Assert.Equal("温馨", info["MbName"]);
            Assert.Equal("张三", info["EmplName"]);
            Assert.Equal(3, info["Fang"]);
        }

        [Fact]
        public void PosterPagesRender()
        {
            var hb = Site.Make<HBController>();
            Assert.All(new[] { hb.Cont1(), hb.Cont2(), hb.Cont3(), hb.Cont4(), hb.Cont5() }, r => Assert.IsType<ViewResult>(r));
        }

        [Fact]
        public void AddPosterRecordsThePoster()
        {
            Site.Sql("DELETE FROM hb_poster WHERE emplid = 1 AND mbid = 2");
            var form = new NameValueCollection { { "houseid", "1" }, { "emplid", "1" }, { "mbid", "2" }, { "token", Site.Token() } };
            Site.Make<HBController>(form).AddPoster();
            // count(*) comes back as a bigint, so the expected value is the long 1L.
            Assert.Equal(1L, Site.Scalar("SELECT count(*) FROM hb_poster WHERE emplid = 1 AND mbid = 2 AND houseid = 1"));
        }
    }
}
