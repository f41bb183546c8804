/*
 * Serves the notice pages and their data for a logged-in employee. Index resolves who the caller
 * is, either from an emplid and data pair in the query or from login info already stored under
 * "apiInfo". When the pair is supplied it stores that login, then renders the first page of
 * notices. getbypage and IsShow read the same "apiInfo" login, so they depend on an earlier store
 * such as the one Index does. Show and tzShow only hand a URL to their views.
 */
using ApiModel;
using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace EvneTix.Controllers
{
    public class NoticeController : Controller
    {
        /// <summary>
        /// 通知1
        /// </summary>
        /// <returns></returns>
        public ActionResult Index(string emplid,string data)
        {
            // This placeholder is replaced in both branches below; it is never used as it is.
            Employee em = new Employee();
            // The token lookup runs only when both values are present; if either is missing, the
            // stored login is used. Convert.ToInt32 throws on a non-numeric emplid.
            if (String.IsNullOrEmpty(emplid) || String.IsNullOrEmpty(data))
            {
                em = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");            
            }
            else
            {
                em = CommonDAL.getToken(Convert.ToInt32(emplid), data);
            }
            string status = string.Empty;
            // The maintenance flag is checked before identity, so while it is set the upgrade
            // message wins even for a valid user. Any value other than "0" counts as set.
            if (SettingController.isStop != "0")
            {
                status = "系统升级中，请稍后重试";
            }
            else if (String.IsNullOrEmpty(em.EmplName))
            {
                status = "身份验证失效";
            }
            if (String.IsNullOrEmpty(status))
            {
                if(!String.IsNullOrEmpty(emplid) || !String.IsNullOrEmpty(data))
                {
                    PlatformApi.storeLoginInfo<Employee>((int)PlatformApi.PlantFormType.手机版, em, Response, Session, "apiInfo");
                }
                string msg = "";
                string maxpage = "";
                // The nulls fill the positions that getbypage fills from px, se, ee, cy and
                // keyword. msg and maxpage come back through ref.
                IList<NewsInfo> ln = NoticeDAL.getmynotice(null, null,null,null,em.EmplID.ToString(),null,ref msg,ref maxpage,em.data);
                // A non-empty msg is treated as a failure, so the view gets no list, only the
                // message.
                if (!String.IsNullOrEmpty(msg))
                {
                    ViewBag.data = null;
                    ViewBag.msg = msg;
                }
                else
                {
                    ViewBag.data = ln;
                }
                // maxpage is set on both paths, so the view always has a page count, even if it is
                // empty.
                ViewBag.maxpage = maxpage;
            }
            else
            {
                // The message and the current path go into the query string as they are, with no
                // encoding.
                return Redirect("/error/index?str=" + status + "&url=" + Request.Url.AbsolutePath);
            }
            return View();
        }

        /// <summary>
        /// 返回翻页的数据
        /// </summary>
        /// <returns></returns>
        public ActionResult getbypage()
        {
           
            Employee em = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string status = string.Empty;
            if (SettingController.isStop != "0")
            {
                status = "系统升级中，请稍后重试";
            }
            else if (String.IsNullOrEmpty(em.EmplName))
            {
                status = "身份验证失效";
            }
            if (!String.IsNullOrEmpty(status))
            {                 
                // Unlike Index, this redirect does not add the url parameter.
                return Redirect("/error/index?str=" + status);               
            }
            // HttpRequest's indexer searches the query string, form, cookies and server variables,
            // so these values may come from any of them.
            string px = Request["px"];
            string se = Request["se"];
            string ee = Request["ee"];
            string cy = Request["cy"];
            string keyword = Request["keyword"];
            string msg ="";
            string maxpage = "";
            IList<NewsInfo> ln = NoticeDAL.getmynotice(px, se, ee, cy, em.EmplID.ToString(),keyword, ref msg,ref maxpage,em.data);
            ViewBag.maxpage = maxpage;
            return Json(ln, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// 通知是否已读
        /// </summary>
        /// <returns></returns>
        public ActionResult IsShow()
        {
            Employee em = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string id = Request["id"];
            
            // The result of NoticeDAL.isshow for the given id is returned directly as JSON.
            return Json(NoticeDAL.isshow(id,em.data), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 转发页面 
        /// </summary>
        /// <returns></returns>
        public ActionResult Show(string url,string furl)
        {
            // This assumes url already has a query string. For example, url "/a?x=1" and furl "/b"
            // give "/a?x=1&furl=/b".
            url += "&furl="+furl;
            ViewBag.url = url;
            return View();
        }
        /// <summary>
        /// 调查页面的展示方式
        /// </summary>
        /// <returns></returns>
        public ActionResult tzShow(string url)
        {
            // The url goes to the view unchanged.
            ViewBag.url = url;
            return View();
        }
    }
}
