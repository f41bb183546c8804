/*
 * Serves the after-sale workflow pages and the posts from their forms. Detail and Xdetail first
 * resolve the current Employee from the login stored under "apiInfo", or in Detail from an emplid
 * and data token pair. They redirect to the error page while SettingController.isStop is not "0"
 * or the employee has no EmplName. They then load an AfterSaleDetail and its two side lists
 * through AfterSaleDAL.getAfterSaleDetail and pass them to a view through ViewBag, and Xdetail
 * also works out per-step flags from the employee's ID and the record's time fields. A01Submit
 * repeats the guard and checks permission, then deserializes the JSON into the model type chosen
 * by kind, stamps the employee on it, saves it, may send SMS on background threads and may post a
 * push notice. Each DAL call receives the employee's data value.
 */
using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;

namespace EvneTix.Controllers
{
    /// <summary>
    /// Declares no fields, so its actions share state only through the session login under
    /// "apiInfo" and the static values read from SettingController.
    /// </summary>
    public class AfterSaleController : Controller
    {
        /// <summary>
        /// Renders the main detail page for one work item. workId selects the record, and kind is
        /// passed to the view unchanged. When emplid and data are both given, the employee comes
        /// from CommonDAL.getToken and is saved as the login once the checks pass, so later
        /// requests without them find it in the session.
        /// </summary>
        public ActionResult Detail(int workId, string kind, string emplid, string data)
        {
            Employee l_empl = new Employee();
            // Both emplid and data must be non-empty for the token path; if either is missing, the
            // stored login is used instead.
            if(string.IsNullOrEmpty(emplid) || string.IsNullOrEmpty(data))
            {
                l_empl = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            }
            else
            {
                l_empl = CommonDAL.getToken(tool.ToInt(emplid), data);
            }

            string str = string.Empty;
            // The stop check comes before the identity check, so during an upgrade the upgrade
            // message is shown even to a user with no valid login.
            if (SettingController.isStop != "0")
            {
                str = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(l_empl.EmplName))
            { 
                str = "身份验证失效";
            }

            if(!string.IsNullOrEmpty(str))
            {
                // The message and the current path are appended to the error URL as the str and
                // url query values.
                return Redirect("/error/index?str=" + str + "&url=" + Request.Url.AbsolutePath);  
            }

            // Storing happens only after both checks pass, so a token that yields an employee
            // without EmplName is never saved as the login.
            if (!string.IsNullOrEmpty(emplid) && !string.IsNullOrEmpty(data))
            {
                PlatformApi.storeLoginInfo<Employee>(CommonDAL.ApiSystemType.售后系统, l_empl, Response, Session, "apiInfo");
            }

            // An empty Ftp stays empty; otherwise it gets a leading slash, so "abc" becomes
            // "/abc".
            if (string.IsNullOrEmpty(l_empl.Ftp))
            {
                ViewBag.ftp = l_empl.Ftp;
            }
            else
            {
                ViewBag.ftp = "/" + l_empl.Ftp;
            }
            
            ViewBag.workId = workId;

            IList<AfterSaleBZ> l_bz;
            IList<FJInfo> l_fj;
            // The fixed code "main" with contId 0 asks for the main record. The BZ and FJ lists
            // come back through the out parameters.
            AfterSaleDetail info = AfterSaleDAL.getAfterSaleDetail(workId, out l_bz, out l_fj,"main", 0, l_empl.data);
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // The BZ list reaches the view as a JSON string, while the FJ list is passed as
            // objects.
            ViewBag.bzlist = serializer.Serialize(l_bz);
            ViewBag.fjinfo = l_fj;
            ViewBag.url = Request.Url.AbsolutePath;
            // The xx query value is passed to the view unchanged and may be null.
            ViewBag.xx = Request.QueryString["xx"];
            ViewBag.kind = kind;
            return View(info);
        }

        /// <summary>
        /// Renders one step page of a work item. id and contid must both parse as int, or the
        /// request goes to the error page with no message. code names the step and is also the name
        /// of the view rendered, and url is only handed to the view.
        /// </summary>
        public ActionResult Xdetail(string id,string code,string contid,string url)
        {
            int workId;
            int contId;
            if (Int32.TryParse(id, out workId) && Int32.TryParse(contid, out contId))
            {
                Employee l_empl = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
                string str = string.Empty;
                if(SettingController.isStop != "0")
                {
                    str = "系统升级中，请稍后重试";
                }
                else if (string.IsNullOrEmpty(l_empl.EmplName))
                {
                    str = "身份验证失效";
                }

                if (!string.IsNullOrEmpty(str))
                {
                    // Unlike Detail, no url value is added to this error redirect.
                    return Redirect("/error/index?str=" + str);
                }

                if (string.IsNullOrEmpty(l_empl.Ftp))
                {
                    ViewBag.ftp = l_empl.Ftp;
                }
                else
                {
                    ViewBag.ftp = "/" + l_empl.Ftp;
                }
                ViewBag.workId = workId;

                IList<AfterSaleBZ> l_bz;
                IList<FJInfo> l_fj;
                // Passes the step code and contId, so the DAL receives the step and contract along
                // with workId, where Detail passes "main" and 0.
                AfterSaleDetail info = AfterSaleDAL.getAfterSaleDetail(workId, out l_bz, out l_fj, code, contId, l_empl.data);
                ViewBag.fjinfo = l_fj;
                // The BZ list goes to the view as objects under the name bank, not serialized as
                // in Detail.
                ViewBag.bank = l_bz;
                ViewBag.url = url;
                ViewBag.contId = contId;

                #region 处理页面流程
                // flag stays 0 unless a step rule below sets it, so a code with no rule, and A03,
                // render with 0. Most rules set 1 when the employee is not the step's assigned ID,
                // StartTime is empty or EndTime is set.
                int flag = 0;
                if (code == "A01")
                {
                    // A01 gives flag 1 if jstime is set, the employee matches neither ShjbrID nor
                    // AjzyID, StartTime is empty or EndTime is set. Otherwise it gives 2 when the
                    // employee is AjzyID, and leaves 0 when only ShjbrID matches.
                    if(info.jstime.Length > 0 || (l_empl.EmplID != info.ShjbrID && l_empl.EmplID != info.AjzyID) || info.StartTime.Length == 0
                        || info.EndTime.Length > 0)
                    {
                        flag = 1;
                    }
                    else if(l_empl.EmplID == info.AjzyID)
                    {
                        flag = 2;
                    }
                }
                else if(code == "A02")
                {
                    // A02 gives 1 once FinishTime is set. The two listed Paymode values make
                    // ShjbrID the assignee, and any other value makes it AjzyID. Once the first
                    // test fails the else-if always holds, so A02 always ends with flag 1 or 2.
                    if(info.FinishTime.Length > 0)
                    {
                        flag = 1;
                    }
                    else if(info.Paymode == "买方按揭（外件），卖方按揭" || info.Paymode == "买方按揭（外件），卖方全款")
                    {
                        if(l_empl.EmplID != info.ShjbrID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                        {
                            flag = 1;
                        }
                        else if(l_empl.EmplID == info.ShjbrID)
                        {
                            flag = 2;
                        }
                    }
                    else
                    {
                        if (l_empl.EmplID != info.AjzyID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                        {
                            flag = 1;
                        }
                        else if (l_empl.EmplID == info.AjzyID)
                        {
                            flag = 2;
                        }
                    }
                }
                else if(code == "A03")
                {
                    // A03 leaves flag at 0 and sets three separate values. qx1 is 1 when
                    // DataFinishTime is set. qx2 is 1 when the employee is not AjzyID or the case
                    // is not between start and end. qx3 is 1 when DataStatu equals the listed
                    // status text.
                    int qx1 = 0;
                    int qx2 = 0;
                    int qx3 = 0;
                    if (info.DataFinishTime.Length > 0)
                    {
                        qx1 = 1;
                    }
                    if(l_empl.EmplID != info.AjzyID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                    {
                        qx2 = 1;
                    }
                    if(info.DataStatu == "资料不齐")
                    {
                        qx3 = 1;
                    }
                    ViewBag.qx1 = qx1;
                    ViewBag.qx2 = qx2;
                    ViewBag.qx3 = qx3;
                }
                else if(code == "A04")
                {
                    // StartTime.Length <= 0 is the same test as an empty StartTime, since a length
                    // is never negative.
                    if(info.StartTime.Length <= 0 || info.EndTime.Length != 0 || l_empl.EmplID != info.AjzyID)
                    {
                        flag = 1;
                    }
                }
                else if(code == "A05")
                {
                    if(info.zjfinishtime.Length > 0 || l_empl.EmplID != info.AjzyID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                    {
                        flag = 1;
                    }
                }
                else if(code == "A06")
                {
                    // jjfinishtime is tested first, so a finished A06 step gives 1 even for the
                    // assignee. Only an unfinished step can give 2.
                    if(info.jjfinishtime.Length > 0)
                    {
                        flag = 1;
                    }
                    else if(info.AjzyID != l_empl.EmplID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                    {
                        flag = 2;
                    }
                }
                else if(code == "A07")
                {
                    // A07 can only set flag to 1, from the zstime test or from the assignee test,
                    // and neither test resets it. For the two listed Paymode values the assignee
                    // is AjzyID; for any other value it is ShjbrID. A08 to A11 follow the same
                    // shape, each with its own time field and assignee.
                    if(info.zstime.Length > 0)
                    {
                        flag = 1;
                    }
                    if(info.Paymode == "买卖双方均按揭" || info.Paymode == "买方按揭，卖方全款")
                    {
                        if (info.AjzyID != l_empl.EmplID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                        {
                            flag = 1;
                        }
                    }
                    else
                    {
                        if (info.ShjbrID != l_empl.EmplID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                        {
                            flag = 1;
                        }
                    }
                    // Whole days since bqtime, or 0 when it is empty: a bqtime 36 hours ago gives
                    // 1. Text that Convert.ToDateTime cannot parse makes it throw.
                    ViewBag.days = string.IsNullOrEmpty(info.bqtime) ? 0 : (DateTime.Now - Convert.ToDateTime(info.bqtime)).Days;
                }
                else if(code == "A08")
                {
                    if(info.qdyhttime.Length > 0)
                    {
                        flag = 1;
                    }
                    if (info.Paymode == "买卖双方均按揭" || info.Paymode == "买方按揭，卖方全款")
                    {
                        // For A08 the assignee for mortgage modes is AjswID rather than AjzyID.
                        if (info.AjswID != l_empl.EmplID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                        {
                            flag = 1;
                        }
                    }
                    else
                    {
                        if (info.ShjbrID != l_empl.EmplID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                        {
                            flag = 1;
                        }
                    }
                }
                else if(code == "A09")
                {
                    if(info.dyzljstime.Length > 0)
                    {
                        flag = 1;
                    }
                    if (info.Paymode == "买卖双方均按揭" || info.Paymode == "买方按揭，卖方全款")
                    {
                        // For A09 the assignee for mortgage modes is QzzyID.
                        if (info.QzzyID != l_empl.EmplID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                        {
                            flag = 1;
                        }
                    }
                    else
                    {
                        if (info.ShjbrID != l_empl.EmplID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                        {
                            flag = 1;
                        }
                    }
                }
                else if(code == "A10")
                {
                    if(info.dyzlhyhtime.Length > 0)
                    {
                        flag = 1;
                    }
                    if (info.Paymode == "买卖双方均按揭" || info.Paymode == "买方按揭，卖方全款")
                    {
                        if (info.AjzyID != l_empl.EmplID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                        {
                            flag = 1;
                        }
                    }
                    else
                    {
                        if (info.ShjbrID != l_empl.EmplID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                        {
                            flag = 1;
                        }
                    }
                }
                else if(code == "A11")
                {
                    if(info.fktime.Length > 0)
                    {
                        flag = 1;
                    }
                    if (info.Paymode == "买卖双方均按揭" || info.Paymode == "买方按揭，卖方全款")
                    {
                        if (info.AjzyID != l_empl.EmplID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                        {
                            flag = 1;
                        }
                    }
                    else
                    {
                        if (info.ShjbrID != l_empl.EmplID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                        {
                            flag = 1;
                        }
                    }
                }
                else if(code == "A12")
                {
                    // A12 uses a named permission from CommonDAL.isHavePower instead of an
                    // assigned employee ID, so any holder of that permission can act while the
                    // case is between start and end.
                    if(!CommonDAL.isHavePower("售后", "客户领资料", l_empl.EmplID, l_empl.data)
                        || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                    {
                        flag = 1;
                    }
                }
                else if(code == "B01")
                {
                    // B01, and B02 and B03 below, use ShjbrID as the assignee and have no
                    // completion-time test.
                    if(l_empl.EmplID != info.ShjbrID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                    {
                        flag = 1;
                    }
                }
                else if(code == "B02" || code == "B03")
                {
                    if(l_empl.EmplID != info.ShjbrID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                    {
                        flag = 1;
                    }
                }
                else if(code == "C01")
                {
                    // Here the sense of flag is reversed: 1 means the case is active and the
                    // employee is QzzyID. str1 becomes "N" only when Paymode is one of the two
                    // listed values and zstime is empty. In that case flag stays 0 even for an
                    // active QzzyID employee.
                    string str1 = string.Empty;
                    if (info.Paymode == "买卖双方均按揭" || info.Paymode == "买方按揭（外件），卖方按揭")
                    {
                        if (string.IsNullOrEmpty(info.zstime))
                        {
                            str1 = "N";
                        }
                    }
                    if(str1 != "N")
                    {
                        if(info.StartTime.Length > 0 && info.EndTime.Length == 0 && l_empl.EmplID == info.QzzyID)
                        {
                            flag = 1;
                        }
                    }
                }
                else if(code == "C02")
                {
                    if(info.zxdydjtime.Length > 0 || l_empl.EmplID != info.QzzyID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                    {
                        flag = 1;
                    }
                }
                else if(code == "C03")
                {
                    // C03 picks among four flags by role, and only while the case is between start
                    // and end. The branches are tested in order, so an employee who is both
                    // ShjbrID and SwID always gets 1 or 2. Flag 4 needs QzzyID and swfkresult
                    // equal to the passed value, and 3 needs SwID with any other result.
                    if(info.StartTime.Length > 0 && info.EndTime.Length == 0)
                    {
                        if(l_empl.EmplID == info.ShjbrID && info.swfktime.Length == 0)
                        {
                            // The current server time, formatted yyyy-MM-dd HH:mm:ss, is given to
                            // the view with flags 1 and 3.
                            ViewBag.day = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            flag = 1;
                        }else if(l_empl.EmplID == info.ShjbrID && info.swfktime.Length > 0)
                        {
                            flag = 2;
                        }else if(l_empl.EmplID == info.SwID && info.swfkresult != "通过")
                        {
                            ViewBag.day = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            flag = 3;
                        }else if(l_empl.EmplID == info.QzzyID && info.swfkresult == "通过")
                        {
                            flag = 4;
                        }
                    }
                }
                else if(code == "C04")
                {
                    // C04 to C07 share one rule with QzzyID as assignee, each with its own
                    // completion field: qztime, bldydjtime, qdyzltime and dyzljjtime.
                    if(info.qztime.Length > 0 || l_empl.EmplID != info.QzzyID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                    {
                        flag = 1;
                    }
                }
                else if(code == "C05")
                {
                    if(info.bldydjtime.Length > 0 || l_empl.EmplID != info.QzzyID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                    {
                        flag = 1;
                    }
                }
                else if(code == "C06")
                {
                    if(info.qdyzltime.Length > 0 || l_empl.EmplID != info.QzzyID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                    {
                        flag = 1;
                    }
                }
                else if (code == "C07")
                {
                    if(info.dyzljjtime.Length > 0 || l_empl.EmplID != info.QzzyID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                    {
                        flag = 1;
                    }
                }
                else if (code == "D01" || code == "D02" || code == "D03")
                {
                    // The D steps use the same ShjbrID rule as the B steps.
                    if(l_empl.EmplID != info.ShjbrID || info.StartTime.Length == 0 || info.EndTime.Length > 0)
                    {
                        flag = 1;
                    }
                }
                ViewBag.page = code;
                ViewBag.flag = flag;
                #endregion 处理页面流程
                // The view is looked up by the step code, so each code that can arrive here needs
                // a view of that name.
                return View(code,info);
            }
            return Redirect("/error/index");
        }

        /// <summary>
        /// Saves the form of any step, not only A01; kind picks the model type for json. contId is
        /// used only for the push notice. The result is the DAL's string, or a guard message,
        /// returned as JSON; an unrecognized kind skips saving and returns an empty string.
        /// </summary>
        public ActionResult A01Submit(string json, string kind, int contId)
        {
            string str = string.Empty;
            JavaScriptSerializer js = new JavaScriptSerializer();
            Employee l_empl = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            AfterSaleModel cxmodel;
            if(SettingController.isStop != "0")
            {
                str = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(l_empl.EmplName))
            {
                str = "身份验证失效";
            }
            else if (kind == "A12" ? !CommonDAL.isHavePower("售后", "客户领资料", l_empl.EmplID, l_empl.data)
                : !AfterSaleDAL.getAfterSaleList(l_empl.EmplID, 0, out cxmodel, l_empl.data).Any(a => a.WorkID == js.Deserialize<AfterSaleSubmitModel>(json).WorkID))
            {
                str = "权限不足";
            }
            if (!string.IsNullOrEmpty(str))
            {
                // AllowGet lets the JSON result be returned to GET requests as well as POST.
                return Json(str, JsonRequestBehavior.AllowGet);
            }
            if(kind == "A01")
            {
                AfterSaleSubmitA01Model info = js.Deserialize<AfterSaleSubmitA01Model>(json);
                // EmplId and EmplName are set from the login after deserializing, replacing any
                // values the posted JSON carried.
                info.EmplId = l_empl.EmplID;
                info.EmplName = l_empl.EmplName;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "A02")
            {
                AfterSaleSubmitA02Model info = js.Deserialize<AfterSaleSubmitA02Model>(json);
                info.EmplId = l_empl.EmplID;
                info.EmplName = l_empl.EmplName;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "A03")
            {
                AfterSaleSubmitA03Model info = js.Deserialize<AfterSaleSubmitA03Model>(json);
                info.EmplId = l_empl.EmplID;
                info.EmplName = l_empl.EmplName;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "A04")
            {
                AfterSaleSubmitA04Model info = js.Deserialize<AfterSaleSubmitA04Model>(json);
                info.EmplId = l_empl.EmplID;
                info.EmplName = l_empl.EmplName;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "A05")
            {
                AfterSaleSubmitA05Model info = js.Deserialize<AfterSaleSubmitA05Model>(json);
                info.EmplId = l_empl.EmplID;
                info.EmplName = l_empl.EmplName;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "A06")
            {
                AfterSaleSubmitA06Model info = js.Deserialize<AfterSaleSubmitA06Model>(json);
                info.EmplId = l_empl.EmplID;
                info.EmplName = l_empl.EmplName;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "A07")
            {
                AfterSaleSubmitA07Model info = js.Deserialize<AfterSaleSubmitA07Model>(json);
                info.EmplId = l_empl.EmplID;
                info.EmplName = l_empl.EmplName;
                string qfkhMess,kfkhMess;
                // For A07 the DAL hands back, through out parameters, the values used as SMS
                // recipients. An empty value means no message is sent to that party.
                str = AfterSaleDAL.afterSaleSubmit(info, out kfkhMess, out qfkhMess, l_empl.data);
                // Builds a bank-approval notice with the company short name and today's date in
                // year-month-day form, asking the customer to reply 2, 1 or 0 to rate the mortgage
                // staff member.
                string l_mess = "【" + l_empl.CompanyShortName + "】尊敬的客户，您申请的按揭贷款已于"+DateTime.Now.ToString("yyyy年MM月dd日")+"通过银行审批，祝您生活愉快！烦请您回复数字对按揭专员的服务进行评分，2非常满意，1一般，0不满意";
                // No SMS is sent unless ajzyId is above 0. The ID goes to sendSMSData as a string
                // together with a step label.
                if(info.ajzyId > 0)
                {
                    if (!string.IsNullOrEmpty(kfkhMess))
                    {
                        // Each SMS runs on its own new thread started with a string array, so the
                        // action returns without waiting and str says nothing about delivery.
                        Thread thread = new Thread(SettingController.sendSMSData);
                        thread.Start(new string[] { l_mess, kfkhMess, info.ajzyId.ToString(),"银行审批" });
                    }
                    if (!string.IsNullOrEmpty(qfkhMess))
                    {
                        Thread thread = new Thread(SettingController.sendSMSData);
                        thread.Start(new string[] { l_mess, qfkhMess, info.ajzyId.ToString(), "银行审批" });
                    }
                }
            }
            else if (kind == "A08")
            {
                AfterSaleSubmitA08Model info = js.Deserialize<AfterSaleSubmitA08Model>(json);
                // From A08 on, several kinds set only EmplId and leave EmplName as deserialized.
                info.EmplId = l_empl.EmplID;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "A09")
            {
                AfterSaleSubmitA09Model info = js.Deserialize<AfterSaleSubmitA09Model>(json);
                info.EmplId = l_empl.EmplID;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "A10")
            {
                AfterSaleSubmitA10Model info = js.Deserialize<AfterSaleSubmitA10Model>(json);
                info.EmplId = l_empl.EmplID;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "A11")
            {
                AfterSaleSubmitA11Model info = js.Deserialize<AfterSaleSubmitA11Model>(json);
                info.EmplId = l_empl.EmplID;
                string qfkhMess,kfkhMess,bankName;
                str = AfterSaleDAL.afterSaleSubmit(info, out qfkhMess, out kfkhMess, out bankName, l_empl.data);
                // The message carries a link built from innerDomain and the path /aio/house/
                // followed by Shjbrid, an underscore and DataBaseID; Shjbrid 5 with DataBaseID 2
                // gives /aio/house/5_2.
                string l_mess = "【" + l_empl.CompanyShortName + "】尊敬的客户，您在“" + l_empl.CompanyShortName + "”成交的房屋，银行已经放款，祝您生活愉快！请您点击链接："+SettingController.innerDomain+"/aio/house/" + info.Shjbrid + "_" + l_empl.DataBaseID+ " 进入服务评分系统进行评分。";
                if (!string.IsNullOrEmpty(qfkhMess))
                {
                    // A11 uses sendSMS with only the message and recipient, with no employee ID or
                    // step label as sendSMSData gets.
                    Thread thread = new Thread(SettingController.sendSMS);
                    thread.Start(new string[] { l_mess, qfkhMess});
                }
                if (!string.IsNullOrEmpty(kfkhMess))
                {
                    Thread thread = new Thread(SettingController.sendSMS);
                    thread.Start(new string[] { l_mess, kfkhMess});
                }
            }
            else if (kind == "A12")
            {
                AfterSaleSubmitA12Model info = js.Deserialize<AfterSaleSubmitA12Model>(json);
                info.EmplId = l_empl.EmplID;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "B01")
            {
                AfterSaleSubmitB01Model info = js.Deserialize<AfterSaleSubmitB01Model>(json);
                info.EmplId = l_empl.EmplID;
                info.EmplName = l_empl.EmplName;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "B02")
            {
                AfterSaleSubmitB02Model info = js.Deserialize<AfterSaleSubmitB02Model>(json);
                info.EmplId = l_empl.EmplID;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "B03")
            {
                AfterSaleSubmitB03Model info = js.Deserialize<AfterSaleSubmitB03Model>(json);
                info.EmplId = l_empl.EmplID;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "C01")
            {
                AfterSaleSubmitC01Model info = js.Deserialize<AfterSaleSubmitC01Model>(json);
                info.EmplId = l_empl.EmplID;
                info.EmplName = l_empl.EmplName;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "C02")
            {
                AfterSaleSubmitC02Model info = js.Deserialize<AfterSaleSubmitC02Model>(json);
                info.EmplId = l_empl.EmplID;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "C03")
            {
                AfterSaleSubmitC03Model info = js.Deserialize<AfterSaleSubmitC03Model>(json);
                info.EmplId = l_empl.EmplID;
                info.EmplName = l_empl.EmplName;
                string qfkhMess, kfkhMess;
                str = AfterSaleDAL.afterSaleSubmit(info, out kfkhMess, out qfkhMess, l_empl.data);
                // The Qzzyid employee is looked up only when at least one recipient value is
                // non-empty, and messages go out only if that employee has an EmplName.
                if(!string.IsNullOrEmpty(kfkhMess) || !string.IsNullOrEmpty(qfkhMess))
                {
                    AfterSaleEmplModel aseModel = EmployeeDAL.getAfterSaleEmpl(info.Qzzyid, l_empl.data);
                    if(!string.IsNullOrEmpty(aseModel.EmplName))
                    {
                        // The message names the assigned staff member and gives their Phone, then
                        // asks for a 2, 1 or 0 reply.
                        string l_mess = "【" + l_empl.CompanyShortName + "】尊敬的客户，您在“" + l_empl.CompanyShortName + "”成交的房屋已进入转移登记流程。您的专属权证专员是：" + aseModel.EmplName
                            + "，电话："+aseModel.Phone+"。祝您生活愉快！烦请您回复数字对权证专员的服务进行评分，2非常满意，1一般，0不满意";
                        if(!string.IsNullOrEmpty(kfkhMess))
                        {
                            Thread thread = new Thread(SettingController.sendSMSData);
                            thread.Start(new string[] { l_mess, kfkhMess, info.Qzzyid.ToString(),"转移登记" });
                        }
                        if (!string.IsNullOrEmpty(qfkhMess))
                        {
                            Thread thread = new Thread(SettingController.sendSMSData);
                            thread.Start(new string[] { l_mess, qfkhMess, info.Qzzyid.ToString(), "转移登记" });
                        }
                    }
                }
            }
            else if (kind == "C04")
            {
                AfterSaleSubmitC04Model info = js.Deserialize<AfterSaleSubmitC04Model>(json);
                info.EmplId = l_empl.EmplID;
                string qfkhMess, kfkhMess,bankName;
                // C04 receives the same out values as A11 but sends no message here.
                str = AfterSaleDAL.afterSaleSubmit(info, out qfkhMess, out kfkhMess, out bankName, l_empl.data);
            }
            else if (kind == "C05")
            {
                AfterSaleSubmitC05Model info = js.Deserialize<AfterSaleSubmitC05Model>(json);
                info.EmplId = l_empl.EmplID;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "C06")
            {
                AfterSaleSubmitC06Model info = js.Deserialize<AfterSaleSubmitC06Model>(json);
                info.EmplId = l_empl.EmplID;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "C07")
            {
                AfterSaleSubmitC07Model info = js.Deserialize<AfterSaleSubmitC07Model>(json);
                info.EmplId = l_empl.EmplID;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "D01")
            {
                AfterSaleSubmitD01Model info = js.Deserialize<AfterSaleSubmitD01Model>(json);
                info.EmplId = l_empl.EmplID;
                string qfkhSMSMess, qfkhMailMess, kfkhSMSMess, kfkhMailMess;
                // D01 and D03 receive mail and SMS values through out parameters, and no message
                // is sent from this action.
                str = AfterSaleDAL.afterSaleSubmit(info, out qfkhMailMess, out qfkhSMSMess, out kfkhMailMess, out kfkhSMSMess, l_empl.data);
            }
            else if (kind == "D02")
            {
                AfterSaleSubmitD02Model info = js.Deserialize<AfterSaleSubmitD02Model>(json);
                info.EmplId = l_empl.EmplID;
                str = AfterSaleDAL.afterSaleSubmit(info, l_empl.data);
            }
            else if (kind == "D03")
            {
                AfterSaleSubmitD03Model info = js.Deserialize<AfterSaleSubmitD03Model>(json);
                info.EmplId = l_empl.EmplID;
                string qfkhMailMess, kfkhMailMess;
                str = AfterSaleDAL.afterSaleSubmit(info, out kfkhMailMess, out qfkhMailMess, l_empl.data);
            }
            #region
            // The push is posted after any kind, including an unrecognized one, and whatever str
            // holds. It runs only when isPush is "1" and pushDomain is non-empty, and sends contId
            // to /push/AfterSaleNotifi before the result is returned.
            if (SettingController.isPush == "1" && !string.IsNullOrEmpty(SettingController.pushDomain))
            {
                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("contId", contId.ToString());
                tool.GetPostJson(SettingController.pushDomain + "/push/AfterSaleNotifi", postData);
            }
            #endregion
            return Json(str, JsonRequestBehavior.AllowGet);
        }
    }
}
