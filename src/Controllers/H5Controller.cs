using SELNONO.APP.Compoent;
using SELNONO.APP.Domain;
using System;
using System.Web;
using System.Web.Mvc;

namespace EvneTix.Controllers
{
    public class H5Controller : Controller
    {
        // GET: /H5/

        public ActionResult Index(string id, string type, string cy)
        {
            string dbsource = SELNONO.APP.DBUtility.tool.ParasEncrypt(new SELNONO.APP.Domain.City { database = cy, dataSource = "", pwd = "", uid = "" });
            return View(NewsDAL.getdata(id, type, dbsource));
        }

    }
}
