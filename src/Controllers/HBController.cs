/*
 * Serves the HB pages. Index looks up an employee from the token and emplid in the query, stores
 * it under the "apiInfo" key, and loads mbinfo for its view. List and the GetShareInfo post read
 * login info back through that same "apiInfo" key and pass its data value to HBDAL. AddPoster
 * hands raw form fields to HBDAL, and the Cont pages only render their views.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Web.Mvc;
using System.Web.Script.Serialization;

using GJL.APP.Domain;
using System.Runtime.Serialization.Json;
using GJL.APP.Compoent;
using GJL.APP.DBUtility;
using System.Security.Cryptography;
using Microsoft.Net.Helper;



namespace EvneTix.Controllers
{
    public class HBController : Controller
    {
        // GET: /HB/
       
            
        public ActionResult Index()
        {
            string token = this.Request["token"];
            // A missing emplid becomes 0 through Convert.ToInt32, while a non-numeric one throws
            // FormatException before any lookup.
            GJL.APP.Domain.Employee model = CommonDAL.getToken(Convert.ToInt32(this.Request["emplid"]), token);
            // The employee is stored under "apiInfo" with the 手机版 platform type, and List and
            // GetShareInfo read it back with that key, so the key strings must stay identical.
            PlatformApi.storeLoginInfo<GJL.APP.Domain.Employee>((int)PlatformApi.PlantFormType.手机版, model, this.Response, base.Session,"apiInfo");

            ViewBag.mbinfo = HBDAL.GetMbInfo(model.data);

            return View();
        }

  
      
        public ActionResult Cont1()
        {
           
            return View();

        }
       
        
        public ActionResult Cont2()
        {
          

            return View();
        }
      
        
        public ActionResult Cont3()
        {
         

            return View();
        }
       
        
        public ActionResult Cont4()
        {
          
            return View();

        }
       
        
        public ActionResult Cont5()
        {
          
            return View();
        }

        public ActionResult List()
        {
            //获取model 
            GJL.APP.Domain.Employee model = PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(this.Request, base.Session,"apiInfo");


            ViewBag.mbinfo = HBDAL.GetMbInfo(model.data);

            return View();
        }

        [HttpPost]
        public ActionResult GetShareInfo()
        {
            string houseid = this.Request["hd"];
            string mbid = this.Request["ed"];
            GJL.APP.Domain.Employee info = PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(this.Request, base.Session,"apiInfo");

            // hd is passed on as houseid and ed as mbid, and the stored employee's data value
            // selects what HBDAL reads.
            GJL.APP.Domain.HBInfo model = HBDAL.GetHBInfo(houseid, mbid, info.data);
            return Json(model, JsonRequestBehavior.AllowGet);
        }




        [HttpPost]
        public ActionResult AddPoster()
        {
            string houseid = this.Request["houseid"];
            string emplid = this.Request["emplid"];
            string mbid = this.Request["mbid"];
            string token = this.Request["token"];
            // Unlike the other actions, this one takes the employee and token from the form rather
            // than from the stored login, and it answers with an empty JSON string.
            HBDAL.AddPoster(mbid, houseid, emplid, token);

            return Json("",JsonRequestBehavior.AllowGet);

        }


    }
}
