/*
 * Serves self-service help pages and the actions they post to. The page actions load a city list
 * into ViewBag.list and render their view. The operation actions turn a city argument into text
 * with tool.ParasEncrypt and pass it, along with request values, to a DAL or Common call. They
 * return that call's result either as plain-text integers or as JSON. The binding,
 * account-removal, belonging and employee-lookup actions first check for a logged-in employee in
 * the "apiInfo" session entry; the registration and forgotten-password actions do not. Load picks
 * an app download address from the user agent.
 */
using GJL.APP.Compoent;
using GJL.APP.DBUtility;
using Microsoft.Net.Helper;
using tool = GJL.APP.Compoent.tool;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;

namespace EvneTix.Controllers
{
    public class HelpController : Controller
    {
        /// <summary>
        /// If the city lookup throws, the view still renders, but with an empty list instead of an
        /// error page. xxxx, djlregsc, Hjreg, xreg and zzz make the same call without this guard,
        /// so any exception there propagates.
        /// </summary>
        public ActionResult xxx()
        {

            IList<ApiModel.SysLoginModel> list = null;
            try
            {
                list = SysLoginDAL.getCityList(SettingController.innerDomain);
    
            }
            catch (Exception ex)
            {
                list = new List<ApiModel.SysLoginModel>();

            }
           
                ViewBag.list = list;
          

                return View();
           
        }     

        public ActionResult xxxx()
        {
            IList<ApiModel.SysLoginModel> list = SysLoginDAL.getCityList(SettingController.innerDomain);
            ViewBag.list = list;
            return View();
        }

        //chat app删除账号绑定信息
        public ActionResult delBinding(String uid,String cy)
        {
            // A missing or empty EmplName counts as not logged in, and the action redirects to the
            // error page with a message in the query string. The same check guards the other
            // operation actions that begin with it.
            if (string.IsNullOrEmpty(PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo").EmplName))
            {
                return Redirect("/error/index?str=身份验证失效");
            }
             // Only the database field carries the caller's value. dataSource, pwd and uid are
             // empty strings, so the encrypted text names a database but no credentials.
             String city = tool.ParasEncrypt(new GJL.APP.Domain.City { database=cy,dataSource="",pwd="",uid="" });
            int result = CommonDAL.delAppBinding(uid,city);
            // The integer from the DAL call is returned as plain text, for example "1", so the
            // client parses the body itself.
            return Content(result.ToString());
        }
       //chat app小黑屋
        public ActionResult blackedBinding(String uid, String cy)
        {
            if (string.IsNullOrEmpty(PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo").EmplName))
            {
                return Redirect("/error/index?str=身份验证失效");
            }
            String city = tool.ParasEncrypt(new GJL.APP.Domain.City { database = cy, dataSource = "", pwd = "", uid = "" });
            int result = CommonDAL.blackedAppBinding(uid,city);
            return Content(result.ToString());
        }
        public ActionResult djlregsc()
        {
            IList<ApiModel.SysLoginModel> list = SysLoginDAL.getCityList(SettingController.innerDomain);
            ViewBag.list = list;
            return View();
        }

        //注册
        public ActionResult Hjreg()
        {
            IList<ApiModel.SysLoginModel> list = SysLoginDAL.getCityList(SettingController.innerDomain);
            ViewBag.list = list;
            return View();
        }

        //注册实现
        public ActionResult regs(string city)
        {
            
            string txt = tool.ParasEncrypt(new GJL.APP.Domain.City { database = city, dataSource="",pwd="",uid="" });
            // The employee fields come from the request collection rather than from action
            // parameters, so they can arrive in either the query string or the form body.
            string eo = Request["eo"];//员工代码
            string mc = Request["mc"];//员工名称
            string xz = Request["xz"];//测量或工厂
            // JsonRequestBehavior.AllowGet lets GET requests receive the JSON. Without it, MVC
            // rejects JSON results for GET.
            return Json(Common.RegisterErp(eo, mc, txt, xz), JsonRequestBehavior.AllowGet);

        }

        //注销账户页面
        public ActionResult xreg()
        {
            IList<ApiModel.SysLoginModel> list = SysLoginDAL.getCityList(SettingController.innerDomain);
            ViewBag.list = list;
            return View();
        }
        //注销账户
        public ActionResult xregs(string city)
        {
            if (string.IsNullOrEmpty(PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo").EmplName))
            {
                return Redirect("/error/index?str=身份验证失效");
            }
            string txt = tool.ParasEncrypt(new GJL.APP.Domain.City { database = city, dataSource="",pwd="",uid="" });
            string mc = Request["mc"];//员工名称
            return Json(Common.delErpInfo(mc, txt), JsonRequestBehavior.AllowGet);

        }
        //改变手机绑定归属

        public ActionResult zzz()
        {
            IList<ApiModel.SysLoginModel> list = SysLoginDAL.getCityList(SettingController.innerDomain);
            ViewBag.list = list;
            return View();
        }

        //归属地更改
        public ActionResult emptyBelongs(string no,string city)
        {
            if (string.IsNullOrEmpty(PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo").EmplName))
            {
                return Redirect("/error/index?str=身份验证失效");
            }

            string txt = tool.ParasEncrypt(new GJL.APP.Domain.City { database = city, dataSource="",pwd="",uid="" });
            // The order number and the encrypted city text are the only inputs. Like the other
            // belonging and binding actions, it returns the DAL's integer as text.
            int result = CommonDAL.emptyBelongs7(no, txt);
            return Content(result.ToString());
        }

        //跳转到app下载页面
        public ActionResult Load()
        {
            string add=SettingController.androidUrl;
 
            // A null user agent is replaced with an empty string so the regex never sees null.
            // Lower-casing makes the match case-insensitive. For example, "Mozilla/5.0 (iPhone;
            // ...)" contains "iphone", so the iOS address is chosen; anything else keeps
            // androidUrl.
            if (Regex.IsMatch((Request.UserAgent ?? "").ToLower(), "(iphone|ipad|ipod)"))
            {
                // If the iOSAddress appSettings key is absent, ConfigurationManager returns null,
                // and ViewBag.url ends up null.
                add = ConfigurationManager.AppSettings["iOSAddress"];     
            }
            ViewBag.url = add;               
            return View();
        }

        //忘记密码
        public ActionResult Forget()
        {
            IList<ApiModel.SysLoginModel> list = null;
            try
            {
                list = SysLoginDAL.getCityList(SettingController.innerDomain);

            }
            catch (Exception ex)
            {
                list = new List<ApiModel.SysLoginModel>();

            }
           
                ViewBag.list = list;
        
            return View();
        }
        public ActionResult ForgetSel(string emplacco, string city)
        {

            string txt = tool.ParasEncrypt(new GJL.APP.Domain.City { database = city, dataSource="",pwd="",uid="" });

            try
            { 
                // The emplacco parameter is replaced by Request["mc"], so the value actually sent
                // to the lookup comes from the mc field; if that field is absent, it is null.
                emplacco = Request["mc"];
               
            }
            catch (Exception ex)
            {

            }
            // The lookup result is serialised as JSON for the forgotten-password page.
            return Json(CommonDAL.GetForGetPwdSel(emplacco,txt), JsonRequestBehavior.AllowGet);
                
        }
        public ActionResult ForgetUpd(string emplacco, string idcard, string city)
        {
           
            string txt = tool.ParasEncrypt(new GJL.APP.Domain.City { database = city, dataSource="",pwd="",uid="" });

            try
            {
                // Both values are re-read from request fields of the same names, overriding
                // whatever model binding placed in the parameters.
                emplacco = Request["emplacco"];
                idcard = Request["idcard"];
            }
            catch (Exception ex)
            {

            }
            return Json(CommonDAL.GetForGetPwd(emplacco, idcard, txt), JsonRequestBehavior.AllowGet);
        }

        //查询员工资料
        
        public ActionResult EmployeeInformation() {
            IList<ApiModel.SysLoginModel> list = null;
            try
            {
                list = SysLoginDAL.getCityList(SettingController.innerDomain);

            }
            catch (Exception ex)
            {
                list = new List<ApiModel.SysLoginModel>();

            }
           
                ViewBag.list = list;
           
            return View();
        }


        public ActionResult EmployeeInfor(string Calling_Display, string city)
        {
            if (string.IsNullOrEmpty(PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo").EmplName))
            {
                return Redirect("/error/index?str=身份验证失效");
            }

            // The encrypted text is built here from the city argument, before the request fields
            // are read below. The lookup therefore uses the bound city value.
            String cy = tool.ParasEncrypt(new GJL.APP.Domain.City { database = city, dataSource = "", pwd = "", uid = "" });

            try
            {
                // The phone lookup key comes from the mc field, not from a field named
                // Calling_Display.
                Calling_Display = Request["mc"];
                city = Request["city"];
            }
            catch (Exception ex)
            {

            }
            // Returns the phone information from XundianDAL as JSON, with GET allowed.
            return Json(XundianDAL.GetPhoneInfo(Calling_Display, cy), JsonRequestBehavior.AllowGet);
        }
    }
}
