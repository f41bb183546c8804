/*
 * Serves the pages and AJAX endpoints for viewing and acting on approval workflow items and
 * customer follow-up records. The page actions first check the shared SettingController.isStop
 * flag, and the identity-dependent pages also check the logged-in employee stored in session under
 * "apiInfo", redirecting to /error/index when either check fails. Detail resolves the employee
 * either from that session key or from the emplid and data parameters, then stores it back under
 * the key; the other actions only read it. The employee's data value is passed to each DAL call,
 * and genjinSP posts the approval, pushes a notification and may start an SMS on a background
 * thread.
 */
using GJL.APP.Domain;
using GJL.APP.Compoent;
using GJL.APP.DBUtility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Profile;
using System.Web.Security;
using System.Threading;
using Aliyun.Acs.Core;
using Aliyun.Acs.Core.Profile;
using Aliyun.Acs.vod.Model.V20170321;
using System.Transactions;
using Microsoft.Net.Helper;
using System.Runtime.Serialization.Json;

namespace EvneTix.Controllers
{
    public class ProcessController : Controller
    {
        //
        // GET: /Process/

        /// <summary>
        /// 流程审批显示页面
        /// </summary>
        /// <returns></returns>
        public ActionResult SP(string taskname, string id, string kind, string ghrq, string dh, string zhihui, string url)
        {
            // str stays empty unless the site is stopped; any isStop value other than "0" counts
            // as stopped.
            string str = string.Empty;
            if (SettingController.isStop != "0")
            {
                str = "系统升级中，请稍后重试";
            }

            if (!string.IsNullOrEmpty(str))
            {
                // The message reaches the error page through its str query parameter.
                return Redirect("/error/index?str=" + str);
            }
            ViewBag.taskname = taskname;
            ViewBag.workid = id;
            ViewBag.kind = kind;
            ViewBag.dh = dh;
            ViewBag.zhihui = zhihui;
            // A missing ghrq becomes an empty string, so the view always receives a string.
            if (String.IsNullOrEmpty(ghrq))
            {
                ghrq = "";
            }

            ViewBag.ghrq = ghrq;
            ViewBag.url = url;
            return View();
        }

        /// <summary>
        /// 客户流程页面
        /// </summary>
        /// <param name="workId"></param>
        /// <param name="kind"></param>
        /// <param name="proceNewsId"></param>
        /// <param name="task"></param>
        /// <returns></returns>
        public ActionResult Detail(int workId, string kind, int proceNewsId, string task, string link, string url, string emplid, string data)
        {
            var info = new Employee();
            // The session login is used when either parameter is missing; only when both are
            // present does getToken run, and Convert.ToInt32 throws FormatException for a
            // non-numeric emplid.
            if (String.IsNullOrEmpty(emplid) || String.IsNullOrEmpty(data))
            {
                info = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            }
            else
            {
                info = CommonDAL.getToken(Convert.ToInt32(emplid), data);
            }

            string strStop = string.Empty;
            // The stop flag is tested before identity, so while stopped the upgrade message wins
            // even if the login is also invalid.
            if (SettingController.isStop != "0")
            {
                strStop = "系统升级中，请稍后重试";
            }
            else if (String.IsNullOrEmpty(info.EmplName))
            {
                strStop = "身份验证失效";
            }

            if (!string.IsNullOrEmpty(strStop))
            {
                return Redirect("/error/index?str=" + strStop + "&url=" + Request.Url.AbsolutePath);
            }

            // The employee is stored as the mobile platform type before any view is chosen, so
            // later calls such as GsrOperate can read it from the session.
            PlatformApi.storeLoginInfo((int)PlatformApi.PlantFormType.手机版, info, Response, Session, "apiInfo");
            // isjl is 1 for any non-empty url. For example, url "1" sets isjl without a backUrl,
            // any other value becomes the back link, and an empty url gives "#".
            int isjl = 0;
            if (!String.IsNullOrEmpty(url))
            {
                isjl = 1;
            }

            ViewBag.isjl = isjl;
            if (isjl == 1)
            {
                if (url != "1")
                {
                    ViewBag.backUrl = url;
                }
            }
            else
            {
                ViewBag.backUrl = "#";
            }

            ViewBag.taskname = task;
            ViewBag.workId = workId;
            ViewBag.kind = kind;
            ViewBag.dh = 0;
            // With no Ftp prefix, ftpUrl is just the path from getFtpPath; otherwise the prefix
            // and a slash are joined in front.
            if (String.IsNullOrEmpty(info.Ftp))
            {
                ViewBag.ftpUrl = CommonDAL.getFtpPath(task, info.data);
            }
            else
            {
                ViewBag.ftpUrl = info.Ftp + "/" + CommonDAL.getFtpPath(task, info.data);
            }

            ViewBag.ftp = info.Ftp;
            // Both of these link values render the "gsr" view.
            if (link == "dlgsr" || link == "zjgsr" )
            {
                ViewBag.url = Request.Url.PathAndQuery;
                int isInsert = 1;
                int testInsert = 0;
                // The flags are swapped between the two links: "dlgsr" sends isInsert 1 to
                // getSpInfo and gives the view 0, while "zjgsr" sends 0 and gives the view 1.
                if (link == "zjgsr")
                {
                    isInsert = 0;
                    testInsert = 1;
                }

                ViewBag.isInsert = testInsert;
                var gsrInfo = ProcessDAL.getSpInfo(proceNewsId, isInsert, task, isjl, info.data);
                ViewBag.info = gsrInfo;
                link = "gsr";
                return View(link);
            }
            else if (link == "fysk" || link == "xzfy" || link == "xzky"  )
            {
                ViewBag.url = Request.Url.PathAndQuery;
                // These three links always pass 0 as isInsert and render the view named by link
                // itself.
                var gsrInfo = ProcessDAL.getSpInfo(proceNewsId, 0, task, isjl, info.data);
                ViewBag.info = gsrInfo;
                return View(link);

            }
            else
            {
                IList<SKDetail> skDetail, htDetail6, htDetail7, htDetail8, htDetail9, htDetail10;
                IList<ProcessJL> ccom;
                IList<ProcessPath> cprocesspath;
                IList<FJInfo> cfjinfo;
                List<List<string>> list;
                // Any other link value is used directly as the view name, with getProcessDetail's
                // model and out lists feeding the ViewBag.
                var pmodel = ProcessDAL.getProcessDetail(task, workId, out skDetail, out ccom, out cprocesspath, out cfjinfo, out htDetail6, out htDetail7, out htDetail8, out htDetail9, out htDetail10, info.data, false, out list);
                if (pmodel != null)
                {
                    if (kind == "3")
                    {
                        // Kind "3" deletes the proceNewsId record, and only after the detail was
                        // found.
                        ProcessDAL.delPeoceNews(proceNewsId, info.data);
                    }
                    // url comes from the raw query string here, separately from the backUrl set
                    // above.
                    ViewBag.url = Request.QueryString["url"];
                    ViewBag.xx = Request.QueryString["xx"];
                    ViewBag.isAfterSale = proceNewsId;
                    string isZhiHui = "0";
                    // zhihui is "1" only when OperType equals this exact literal.
                    if (pmodel.OperType == "知会")
                    {
                        isZhiHui = "1";
                    }

                    ViewBag.zhihui = isZhiHui;
                    ViewBag.skdetail = skDetail;
                    ViewBag.processjl = ccom;
                    ViewBag.processpath = cprocesspath;
                    ViewBag.fjinfo = cfjinfo;
                    // The out lists map one position off their ViewBag names: htDetail6 goes to
                    // pkdetail, htDetail7 to ht6, and so on through htDetail10 to ht9.
                    ViewBag.pkdetail = htDetail6;
                    ViewBag.ht6 = htDetail7;
                    ViewBag.ht7 = htDetail8;
                    ViewBag.ht8 = htDetail9;
                    ViewBag.ht9 = htDetail10;
                    return View(link, pmodel);
                }
                else
                {
                    // A null model redirects with only the current path and no message.
                    return Redirect("/error/index?url=" + Request.Url.AbsolutePath);
                }
            }

        }

        /// <summary>
        /// 跟社任执行操作
        /// </summary>
        /// <param name="workId"></param>
        /// <param name="isInsert"></param>
        /// <param name="isAgree"></param>
        /// <returns></returns>
        public ActionResult GsrOperate(int workId, int isInsert, int isAgree)
        {
            // No stop or identity check is made here, and the response is always 1 whatever
            // GsrOperate does.
            var info = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            ProcessDAL.GsrOperate(workId, isInsert, isAgree, info.data);
            return Json(1);
        }

        /// <summary>
        /// 审批跟进
        /// </summary>
        /// <param name="taskname"></param>
        /// <param name="gjid"></param>
        /// <param name="spyj"></param>
        /// <param name="proceResult"></param>
        /// <returns></returns>
        public ActionResult genjinSP(string taskname, int gjid, string spyj, string proceResult)
        {
            var info = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            // ghrq is read from the posted form rather than from a parameter, and null becomes "".
            string ghrq = Request.Form["ghrq"];
            if (String.IsNullOrEmpty(ghrq))
            {
                ghrq = "";
            }

            string housename, phone, checkphone, smsType;
            int customerId, pkId;
            decimal fy;
            bool isGrowth;
            // Besides the result, the out values supply the customer, amount and growth flag for
            // the push and the phone details for the SMS.
            var result = CustGJDAL.spCustomerGenjin(taskname, gjid, spyj, info.EmplID, info.EmplName, Request.UserHostAddress, proceResult, out housename, out phone, out checkphone, out smsType, ghrq, out customerId, out fy, out pkId, out isGrowth, info.data);
            //推送
            SettingController.PushNotifi(customerId, pkId, fy, isGrowth, info.data);
            // An SMS is sent only when checkphone is non-empty and the global isSms flag is "1".
            if (!String.IsNullOrEmpty(checkphone) && SettingController.isSms == "1")
            {
                string smsContent = "【" + info.CompanyShortName + "】我是您的专属经纪人" + housename + "，电话" + phone + "，投诉电话" + info.CompanyTel + "。";
                // This key-value text replaces the sentence built on the previous line, and only
                // it is sent.
                smsContent = "emplname:" + housename + ",phone:" + phone + ",checkphone:" + info.CompanyTel;
                // The thread receives the content, smsType and a template code as one object
                // array, and the action returns without waiting for it.
                Thread td = new Thread(SettingController.sendSMS);
                td.Start(new[] { smsContent, smsType, "SMS_136866938" });
            }

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 跟社任详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ActionResult GsrDetail(int id, string kind)
        {

            // This performs the same checks as Detail, but only from the session and without
            // storing the login again.
            var info = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string strStop = string.Empty;
            if (SettingController.isStop != "0")
            {
                strStop = "系统升级中，请稍后重试";
            }
            else if (String.IsNullOrEmpty(info.EmplName))
            {
                strStop = "身份验证失效";
            }

            if (!string.IsNullOrEmpty(strStop))
            {
                return Redirect("/error/index?str=" + strStop);
            }

            IList<CustomerGJModel> gjList;
            IList<HouseModel> house;
            var model = CommonDAL.getCustomerDetail(info.EmplID, id, out gjList, out house,1, info.data);
            // The customer counts as found only when CustomerName is non-empty; otherwise a plain
            // error redirect follows.
            if (!String.IsNullOrEmpty(model.CustomerName))
            {
                // Birth is overwritten with the age as a string, or "0" when no birth date is set.
                if (String.IsNullOrEmpty(model.Birth))
                {
                    model.Birth = "0";
                }
                else
                {
                    model.Birth = GJL.APP.Compoent.tool.GetAge(model.Birth).ToString();
                }

                ViewBag.model = model;

                int pageId = -1;
                // A full first batch of 20 follow-ups sets pageId 1 so more can be loaded; a
                // shorter batch, such as 7, sets -1 to mean no further pages.
                if (gjList.Count == 20)
                {
                    pageId = 1;
                }

                ViewBag.pageId = pageId;
                ViewBag.gj = gjList;
                ViewBag.id = id;
                ViewBag.kind = kind;
                // durl, sk and dh are passed from the query string unchanged for the view's links.
                ViewBag.durl = Request.QueryString["durl"];
                ViewBag.sk = Request.QueryString["sk"];
                ViewBag.dh = Request.QueryString["dh"];
                return View();
            }

            return Redirect("/error/index");
        }

        /// <summary>
        /// ajxa加载跟进
        /// </summary>
        /// <param name="pageId"></param>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public ActionResult ajaxLoadGenjin(int pageId, int customerId, string seeKind)
        {
            // There is no stop or identity check; seeKind and pageId go straight to
            // loadGenjinList.
            var info = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            var result = CommonDAL.loadGenjinList(info.EmplID, customerId, pageId, seeKind, info.data);
            return Json(result, JsonRequestBehavior.AllowGet);
        }
    }
}
