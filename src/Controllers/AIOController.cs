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
            string city = SysLoginDAL.getDataBase(did, out CNString);
            ViewBag.emplid =emplid;
            ViewBag.city =city;
            string password = tool.ParasEncrypt(new GJL.APP.Domain.City { database = city, dataSource = "", pwd = "", uid = "" });
            ViewBag.companyTel = CommonDAL.getCompanyInfo("400电话", password);
            return View();
        }

        public ActionResult AddScore(string cy)
        {
            string password = tool.ParasEncrypt(new GJL.APP.Domain.City
            {
                database = cy,
                dataSource = "",
                pwd = "",
                uid = ""
            });
            string by = Request["emplid"];
            string p = Request["score"];
            string str = AioDAL.AddScore(by, p, password);
            return Json(str, JsonRequestBehavior.AllowGet);
        }
        public ActionResult House(string emplid, int did = 2)
        {
            string CNString = "";
            string city = SysLoginDAL.getDataBase(did, out CNString);
            ViewBag.emplid = emplid;
            ViewBag.city = city;
            string password = tool.ParasEncrypt(new GJL.APP.Domain.City { database = city, dataSource = "", pwd = "", uid = "" });
            ViewBag.companyTel = CommonDAL.getCompanyInfo("400电话", password);
            return View();
        }

        public ActionResult AddHouseScore(string cy) {
            string password = tool.ParasEncrypt(new GJL.APP.Domain.City
            {
                database = cy,
                dataSource = "",
                pwd = "",
                uid = ""
            });
            string by = Request["emplid"];
            string p = Request["score"];
            string o = Request["memo"];
            string str = AioDAL.AddHouseScore(by, p, o, password);
            return Json(str, JsonRequestBehavior.AllowGet);
        }
    }
}
