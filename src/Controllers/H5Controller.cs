/*
 * Looks up content by id and type in the database named by cy, through a ParasEncrypt data-source
 * string, and renders the result as the view model.
 */
using GJL.APP.Compoent;
using GJL.APP.Domain;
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
            string dbsource = GJL.APP.DBUtility.tool.ParasEncrypt(new GJL.APP.Domain.City { database = cy, dataSource = "", pwd = "", uid = "" });
            return View(NewsDAL.getdata(id, type, dbsource));
        }

    }
}
