/*
 * MVC controller for two rating pages and their score submissions. Index and House turn the did id
 * into a city database name, pack it into an encrypted City descriptor, and use it to fetch the
 * company entry labelled "400电话" for the view. AddScore and AddHouseScore build the same
 * descriptor from cy and pass the request values to AioDAL, returning its string result as JSON.
 */
using GJL.APP.Compoent;
using GJL.APP.DBUtility;
using tool = GJL.APP.Compoent.tool;
using GJL.APP.Domain;
using System;
using System.Web;
using System.Web.Mvc;

namespace EvneTix.Controllers
{
    public class AIOController : Controller
    {
        // GET: /AIO/

        public ActionResult Index(string emplid, int did = 2)
        {
            string CNString = "";
            // did defaults to 2 when the request omits it.
            string city = SysLoginDAL.getDataBase(did, out CNString);
            ViewBag.emplid =emplid;
            ViewBag.city =city;
            // Only database is set. ParasEncrypt turns the descriptor into the dbsource string
            // that the DAL calls take.
            string dbsource = tool.ParasEncrypt(new GJL.APP.Domain.City { database = city, dataSource = "", pwd = "", uid = "" });
            ViewBag.companyTel = CommonDAL.getCompanyInfo("400电话", dbsource);
            return View();
        }

        public ActionResult AddScore(string cy)
        {
            // Here the database name comes straight from cy, not from a did lookup.
            string dbsource = tool.ParasEncrypt(new GJL.APP.Domain.City
            {
                database = cy,
                dataSource = "",
                pwd = "",
                uid = ""
            });
            string emplid = Request["emplid"];
            string score = Request["score"];
            string str = AioDAL.AddScore(emplid, score, dbsource);
            // AllowGet lets this JSON result answer GET requests.
            return Json(str, JsonRequestBehavior.AllowGet);
        }
        public ActionResult House(string emplid, int did = 2)
        {
            string CNString = "";
            string city = SysLoginDAL.getDataBase(did, out CNString);
            ViewBag.emplid = emplid;
            ViewBag.city = city;
            string dbsource = tool.ParasEncrypt(new GJL.APP.Domain.City { database = city, dataSource = "", pwd = "", uid = "" });
            ViewBag.companyTel = CommonDAL.getCompanyInfo("400电话", dbsource);
            return View();
        }

        public ActionResult AddHouseScore(string cy) {
            string dbsource = tool.ParasEncrypt(new GJL.APP.Domain.City
            {
                database = cy,
                dataSource = "",
                pwd = "",
                uid = ""
            });
            string emplid = Request["emplid"];
            string score = Request["score"];
            string memo = Request["memo"];
            // Request returns null for any missing key.
            string str = AioDAL.AddHouseScore(emplid, score, memo, dbsource);
            return Json(str, JsonRequestBehavior.AllowGet);
        }
    }
}
