/*
 * Serves the work-summary pages for an employee kept in the session under "apiInfo". Index can
 * also sign in from an emplid/data pair and store that employee before listing the first page of
 * summaries. Add, addDoc and repeat read the stored employee, so they work only after that sign-in
 * or another path that fills "apiInfo". Every action checks the isStop switch and a non-empty
 * EmplName, and sends failures to /error/index with the message text.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;

namespace EvneTix.Controllers
{
    public class WorkController : Controller
    {
        /// <summary>
        /// 工作总结列表
        /// </summary>
        /// <param name="emplid"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public ActionResult Index(string emplid, string data)
        {
            Employee model = new Employee();
            if (!string.IsNullOrEmpty(emplid) && !string.IsNullOrEmpty(data))
            {
                // When both values are present, CommonDAL.getToken looks up the employee;
                // otherwise the session copy is used.
                model = CommonDAL.getToken(tool.ToInt(emplid), data);
            }
            else
            {
                model = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            }
            string status = string.Empty;
            if (SettingController.isStop != "0")
            {
                status = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(model.EmplName))
            {
                status = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(status))
            {
                // Passes the current path along with the message, unlike the other actions here.
                return Redirect("/error/index?str=" + status + "&url=" + Request.Url.AbsolutePath);
            }
            if (!string.IsNullOrEmpty(emplid) && !string.IsNullOrEmpty(data))
            {
                // Storing happens only after the checks pass, so a rejected lookup never replaces
                // the session copy.
                PlatformApi.storeLoginInfo((int)PlatformApi.PlantFormType.手机版, model, Response, Session, "apiInfo");
            }
            int count;
            IList<TeamDOCModel> teamdoc;
            // The count out value becomes ViewBag.sumPages, and teamdoc is not used here.
            ViewBag.selflist = DOCDAL.loadDocList(1, model.EmplID, "", "", model.DeptID, model.EmplID, 0, 20, 1, out count, out teamdoc, model.data);
            ViewBag.sumPages = count;
            return View();
        }

        /// <summary>
        /// 写工作总结
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public ActionResult Add(string page)
        {
            Employee model = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string status = string.Empty;
            if (SettingController.isStop != "0")
            {
                status = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(model.EmplName))
            {
                status = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(status))
            {
                return Redirect("/error/index?str=" + status);
            }
            // Accepts only "managerwork" or "work", compared in lower case; any other value, or
            // none, redirects.
            if (!string.IsNullOrEmpty(page) && (page.ToLower() == "managerwork" || page.ToLower() == "work"))
            {
                IList<ParameterModel> list = CommonDAL.getParameterList("工作总结", model.data);
                // Takes the first entry of the "工作总结" parameter list, so an empty list throws
                // here.
                ViewBag.leg = list[0].Pvalue;
                ViewBag.page = page;
                return View();
            }
            else
            {
                return Redirect("/error/index");
            }
        }

        /// <summary>
        /// 添加工作总结
        /// </summary>
        /// <param name="ugc"></param>
        /// <param name="yelp"></param>
        /// <param name="operateKind"></param>
        /// <param name="docId"></param>
        /// <returns></returns>
        public ActionResult addDoc(string ugc, string yelp, int operateKind, int docId)
        {
            Employee model = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string str = string.Empty;
            if (SettingController.isStop != "0")
            {
                str = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(model.EmplName))
            {
                str = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(str))
            {
                return Redirect("/error/index?str=" + str);
            }
            // The signed-in employee's id and name are passed twice: once after ugc and once after
            // yelp.
            int status = DOCDAL.DocOperate(ugc, model.EmplID, model.EmplName, yelp, model.EmplID, model.EmplName, operateKind
                , docId, model.data);
            // The int from DOCDAL.DocOperate is returned as bare JSON, and GET requests are
            // allowed.
            return Json(status, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 总结重做
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ActionResult repeat(string id)
        {
            int docid;
            // Checks only that id is an integer; the view gets the original string.
            if (int.TryParse(id, out docid))
            {
                Employee model = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
                string status = string.Empty;
                if (SettingController.isStop != "0")
                {
                    status = "系统升级中，请稍后重试";
                }
                else if (string.IsNullOrEmpty(model.EmplName))
                {
                    status = "身份验证失效";
                }
                if (!string.IsNullOrEmpty(status))
                {
                    return Redirect("/error/index?str=" + status);
                }
                ViewBag.id = id;
                return View();
            }
            else
            {
                return Redirect("/error/index");
            }
        }
    }
}
