/*
 * Exposes ASP.NET MVC actions that hand request values to XinfangBaobeiDAL and return its results,
 * mostly as JSON envelopes built by PlatformApi.getReturnDataInfo, where every call passes code
 * 200 for success and 100 for a failure or partial result. Most token-based actions open with the
 * same gate: if SettingController.isStop is not "0" they send the upgrade message; otherwise they
 * decode the token with tool.deSerializerModel into an Employee whose EmplID, DeptID, EmplName and
 * data feed the DAL call. The view actions XinfangRengou and XinfangQianYue resolve the employee
 * and store it through storeLoginInfo under the key "apiInfo". The helper endpoints after them
 * (GetDeptByID, SelectDyData, SelectFhData, AddFjInfo, GetFx, GetUpdItem and the rest) take no
 * token and read the employee back through getLoginInfo under that same key. AddBaobei is the one
 * action that also notifies, through getSmsInfo and an HTTP POST made by SendPost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using System.Web;
using System.Web.Mvc;

namespace EvneTix.Controllers
{
    /// <summary>
    /// Declares no fields, so nothing is kept between requests inside the controller itself; the
    /// only shared state the actions touch is SettingController.isStop and isTest, configuration
    /// settings, and the "apiInfo" login entry.
    /// </summary>
    public class XinfangBaobeiController : Controller
    {

        #region 新房报备方法:报备、预约登记、认购、签约，在IOS端分别用到了新房的1.01报备、1.02预约核验、1.03报备新建客户、1.04认购,1.05签约
        /// <summary>
        /// Creates a report for up to three customer name/phone pairs on building buildid. The
        /// steps run in a fixed order: gate and token decode, default the staff fields, reject
        /// names with digits, clean the phones, insert through the DAL, and then notify only when
        /// the insert succeeded. The optional parameters default to empty strings (zcid to "0"), so
        /// requests that omit them still bind.
        /// </summary>
        public ActionResult AddBaobei(string token, string buildid, string buildname, string cusname1, string custel1, string cusname2, string custel2, string cusname3, string custel3, string empldids = "", string emplnames = "", string deptids = "", string areaname = "", string zcid = "0", string arrivetime = "", string wylx = "",string carId="")
        {
            // flag records the gate result: 0 means continue, -1 means the token could not be
            // decoded, -3 means the service is paused. The if/else chain at the end of the method
            // picks the reply from it.
            int flag = 0;
            // Assigned up front so m is not null even when decoding throws; the DAL is only
            // reached while flag stays 0, that is after a successful decode.
            GJL.APP.Domain.Employee m = new GJL.APP.Domain.Employee();
            // Any isStop value other than "0", including null, stops the request here before the
            // token is read.
            if (SettingController.isStop == "0")
            {
                try
                {
                    // The catch below is bare, so any exception thrown while decoding, whatever
                    // its type, becomes flag -1 and the "login data" reply.
                    m = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }

            if (flag == 0)
            {
                int data = 0;
                try
                {
                    // With no staff ids supplied, the report is attributed to the caller: empldids
                    // becomes m.EmplID and emplnames becomes m.EmplName. If ids are supplied
                    // without names, emplnames stays "".
                    if (empldids == "")
                    {
                        empldids = m.EmplID.ToString();
                        emplnames = m.EmplName;
                    }
                    //姓名不能包含数字
                    if (HasDigit(cusname1) || HasDigit(cusname2) || HasDigit(cusname3))
                    {
                        // Checked before the phones are touched or the DAL is called, so a
                        // rejected request writes nothing. A single bad name, for example cusname2
                        // "abc1", fails the whole report even if the other names are fine.
                        return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "名字请不要输入数字", ""));
                    }
                    else
                    {
                        //去除电话号码的+86和空格
                        custel1 = string.IsNullOrEmpty(custel1) ? "" : custel1.Replace("+86", "").Replace("-", "").Replace(" ", "");
                        // All three phones are cleaned the same way. For example "+86 138-0000
                        // 0000" becomes "13800000000", and null or empty becomes "", so the later
                        // length checks never see null.
                        custel2 = string.IsNullOrEmpty(custel2) ? "" : custel2.Replace("+86", "").Replace("-", "").Replace(" ", "");
                        custel3 = string.IsNullOrEmpty(custel3) ? "" : custel3.Replace("+86", "").Replace("-", "").Replace(" ", "");

                        // The DAL receives the full cleaned phones, because masking only happens
                        // further down. token is passed by ref; afterwards the code reads it as
                        // the SMS recipient. In the result, data > 0 is success, -2 selects the
                        // "no on-site staff for this building" reply, and anything else is
                        // failure.
                        data = GJL.APP.Compoent.XinfangBaobeiDAL.AddBaobei(m.CompanyShortName, buildid, buildname, cusname1, custel1, cusname2, custel2, cusname3, custel3, empldids, m.DeptID.ToString(), m.data, m.EmplName, emplnames, m.DeptName, Controllers.SettingController.isTest, ref token, m.Phone, areaname, zcid, arrivetime, wylx,m.EmplID,carId);

                        // Notifications run only when the insert succeeded and the DAL left
                        // exactly 11 characters in token. If token has any other length, they are
                        // skipped and the action still answers success.
                        if (data > 0 && !string.IsNullOrEmpty(token) && token.Length == 11)
                        {
                            // The value from getIsSeeAll decides whether getSmsInfo receives whole
                            // phones; only "1" keeps them unmasked.
                            string isSeeAll = GJL.APP.Compoent.NewHouseDAL.getIsSeeAll(buildid, m.data);

                            //给专员通知电话
                            string contels = "";
                            if (!string.IsNullOrEmpty(custel1))
                            {
                                contels = custel1;
                            }
                            if (!string.IsNullOrEmpty(custel2))
                            {
                                contels = contels + "," + custel2;
                            }
                            if (!string.IsNullOrEmpty(custel3))
                            {
                                contels = contels + "," + custel3;
                            }
                            if (isSeeAll != "1")
                            {
                                // Masking keeps the first three characters, replaces positions 3
                                // to 6 with four asterisks and keeps the rest. For example
                                // "13800001234" becomes "138****1234", a 7-character "1234567"
                                // becomes "123****", and anything shorter than 7 is left as it is.
                                if (custel1 != null && custel1.Length >= 7)
                                    custel1 = custel1.Substring(0, 3) + "****" + custel1.Substring(7);

                                if (custel2 != null && custel2.Length >= 7)
                                    custel2 = custel2.Substring(0, 3) + "****" + custel2.Substring(7);

                                if (custel3 != null && custel3.Length >= 7)
                                    custel3 = custel3.Substring(0, 3) + "****" + custel3.Substring(7);
                            }

                            //给专员发短信
                            bool IsXSB = false;

                            // getSmsInfo runs whenever notifications run, whatever the isTest
                            // setting checked next. It gets the masked phones when isSeeAll is not
                            // "1", with IsXSB false and an empty last argument.
                            GJL.APP.Compoent.NewHouseDAL.getSmsInfo(IsXSB, m.CompanyShortName, buildid, buildname, cusname1, custel1, cusname2, custel2, cusname3, custel3, m.EmplName, m.Phone, m.DeptName, m.EmplID.ToString(), m.data, areaname, arrivetime, wylx, carId, "");

                            //给专员发短信
                            if (System.Configuration.ConfigurationManager.AppSettings["isTest"].ToString() != "1")
                            {
                                //给专员发送短信
                                string smsUrl = System.Configuration.ConfigurationManager.AppSettings["xfsms"].ToString();

                                // The HTTP message goes out only when the isTest setting is not
                                // "1", using the URL in the xfsms setting. A missing setting
                                // throws on ToString, and the catch then still answers success
                                // because data is already positive. The text carries only the
                                // caller's name, the first customer's name and the building name.
                                string smsText = "你收到一条新房报备消息，请火速查看。报备人：" + m.EmplName + "。客户姓名：" + cusname1 + "。报备楼盘：" + buildname;
                                string json = "{ \"zcphone\":\"" + token + "\",\"content\": \"" + smsText + "\" }";
                                // The token set by the DAL becomes the zcphone field of the body.
                                // SendPost returns the response text, which is not used here. A
                                // failing POST throws into the catch above, which leaves data
                                // positive.
                                SendPost(smsUrl, json, "application/json;charset=utf-8");
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    //报备已存入（如通知专员失败）时仍报成功，以免重复报备
                    if (data <= 0)
                        return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "数据有误！", ""));
                }

                // Reached whether or not a notification step threw, so the reply depends only on
                // data: positive is success, -2 and every other non-positive value get their own
                // failure messages.
                if (data > 0)
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(200, "操作成功！", ""));
                }
                else if (data == -2)
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "该楼盘没有可供报备的驻场！", ""));
                }
                else
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "操作失败！", ""));
                }
            }
            else if (flag == -1)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        /// <summary>
        /// Returns true when any character is an ASCII digit '0' to '9' (codes 48 to 57), and false
        /// for null or empty input. Full-width or other Unicode digits are not counted, so "abc１"
        /// passes the name check.
        /// </summary>
        private bool HasDigit(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            char[] ch = str.ToCharArray();
            bool flag = false;
            foreach (char a in ch)
            {
                if (a > 47 && a < 58)
                {
                    flag = true;
                }
            }

            return flag;
        }

        /// <summary>
        /// Hands the caller's identity and the three name/phone pairs to
        /// XinfangBaobeiDAL.UpdateDaikan. Unlike AddBaobei there is no digit check and no phone
        /// cleaning, so the values reach the DAL exactly as received.
        /// </summary>
        public ActionResult UpdateDaikan(string token, string bbid, string name1, string phone1, string name2, string phone2, string name3, string phone3, string bname, string jjrid, string jjrdeptid)
        {
            int flag = 0;
            GJL.APP.Domain.Employee m = new GJL.APP.Domain.Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    m = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }

            if (flag == 0)
            {
                int data = 0;
                try
                {
                    // Any exception from the DAL becomes the "parameter error" reply with code
                    // 100, so data keeps its starting 0 only on that path.
                    data = GJL.APP.Compoent.XinfangBaobeiDAL.UpdateDaikan(m.EmplID.ToString(), m.DeptID.ToString(), m.EmplName, bbid, name1, phone1, name2, phone2, name3, phone3, m.data, bname, jjrid, name1, Controllers.SettingController.isTest, jjrdeptid);
                }
                catch (System.Exception ex)
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "参数有误！", ""));
                }

                if (data > 0)
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(200, "操作成功！", ""));
                }
                else if (data == -2)
                {
                    // The -2 result still carries code 100, although its message says the main
                    // operation succeeded. A client that goes by the code treats it as a failure.
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "操作成功,记录操作失败！", ""));
                }
                else
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "操作失败！", ""));
                }
            }
            else if (flag == -1)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        /// <summary>
        /// Adds a record on report bbid. Identity comes from the "apiInfo" session entry when token
        /// is empty and from the token otherwise, so pages holding the login in the session can
        /// call it too. rengouinfo must be JSON for RenGouInfo; jbrinfo, when present, must be a
        /// JSON array of Japi_XfJbr.
        /// </summary>
        public ActionResult AddRengou(string token, string bbid, string rgje,
             string dzid, string dzname, string dyname, string fhid, string fhname, string zdyfh, string rgxm, string rgtel,
             string rgidcard, string rgaddr, string bname, string jjrid, string cusname, string jjrdeptid,string rengouinfo,string jbrinfo,string qyje="0 ")
        {
            int flag = 0;
            GJL.APP.Domain.Employee m = new GJL.APP.Domain.Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    if (string.IsNullOrEmpty(token))
                    {
                        // getLoginInfo failures fall into the same bare catch as a bad token and
                        // give flag -1.
                        m = Microsoft.Net.Helper.PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo");
                    }
                    else
                    {
                        m = GJL.APP.Compoent.tool.deSerializerModel(token);
                    }
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }

            if (flag == 0)
            {
                int data = 0;
                string msg = "";
                try
                {
                    var s = new System.Web.Script.Serialization.JavaScriptSerializer();
                    // JavaScriptSerializer throws on null or malformed rengouinfo. The catch below
                    // returns ex.Message as the reply text, so the client sees the serializer's
                    // own message.
                    var jsonData = s.Deserialize<GJL.APP.Domain.RenGouInfo>(rengouinfo);

                    System.Collections.Generic.List<GJL.APP.Domain.Japi_XfJbr> jbrs = new System.Collections.Generic.List<GJL.APP.Domain.Japi_XfJbr>();
                    // An empty or missing jbrinfo leaves an empty list in place of null.
                    if (!string.IsNullOrEmpty(jbrinfo))
                    {
                        jbrs = s.Deserialize<System.Collections.Generic.List<GJL.APP.Domain.Japi_XfJbr>>(jbrinfo);
                    }

                    // msg is filled by the DAL through ref and becomes the reply message on both
                    // failure branches below, so the DAL's wording reaches the client.
                    data = GJL.APP.Compoent.XinfangBaobeiDAL.AddRengou(m.EmplID.ToString(), m.DeptID.ToString(), bbid, rgje, dzid, dzname, dyname, fhid, fhname, zdyfh, rgxm, rgtel, rgidcard, rgaddr, qyje, m.EmplName, m.data, bname, jjrid, jjrdeptid, cusname, Controllers.SettingController.isTest, jsonData, jbrs, ref msg);
                }
                catch (System.Exception ex)
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, ex.Message, ""));
                }

                if (data > 0)
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(200, "操作成功！", ""));
                }
                else if (data == -2)
                {
                    // On -2 the DAL's msg goes in the message slot and the fixed partial-success
                    // text in the data slot, the opposite of UpdateDaikan's layout.
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, msg, "操作成功,记录操作失败！"));
                }
                else
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, msg, "操作失败！"));
                }
            }
            else if (flag == -1)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        /// <summary>
        /// Returns the list that XinfangBaobeiDAL.SelectDZ gives for buildid. An exception gives
        /// code 100 with an empty list, null gives the code 100 "no data" reply with an empty list,
        /// and anything else gives code 200 with the list, even an empty one. The data field
        /// therefore holds a list object in every branch after the gate.
        /// </summary>
        public ActionResult SelectDZ(string token, string buildid)
        {
            int flag = 0;
            GJL.APP.Domain.Employee m = new GJL.APP.Domain.Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    m = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }

            if (flag == 0)
            {
                System.Collections.Generic.List<ApiModel.BuildingDz> data = null;
                try
                {
                    data = GJL.APP.Compoent.XinfangBaobeiDAL.SelectDZ(buildid, m.data);
                }
                catch (System.Exception ex)
                {
                    data = new System.Collections.Generic.List<ApiModel.BuildingDz>();
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "参数有误！", data));
                }

                if (data == null)
                {
                    data = new System.Collections.Generic.List<ApiModel.BuildingDz>();
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "没有数据！", data));
                }
                else
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(200, "操作成功！", data));
                }
            }
            else if (flag == -1)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        /// <summary>
        /// Same reply pattern as SelectDZ, for the list filtered by building bid and dzid;
        /// SelectDyData further down makes the same DAL call for session-based pages.
        /// </summary>
        public ActionResult SelectDY(string token, string dzid,string bid)
        {
            int flag = 0;
            GJL.APP.Domain.Employee m = new GJL.APP.Domain.Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    m = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }

            if (flag == 0)
            {
                System.Collections.Generic.List<ApiModel.BuildingDY> data = null;
                try
                {
                    // The call passes bid before dzid, although the action declares dzid first; it
                    // is the DAL's positional order that has to match.
                    data = GJL.APP.Compoent.XinfangBaobeiDAL.SelectDY(bid,dzid, m.data);
                }
                catch (System.Exception ex)
                {
                    data = new System.Collections.Generic.List<ApiModel.BuildingDY>();
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "参数有误！", data));
                }

                if (data == null)
                {
                    data = new System.Collections.Generic.List<ApiModel.BuildingDY>();
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "没有数据！", data));
                }
                else
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(200, "操作成功！", data));
                }
            }
            else if (flag == -1)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        /// <summary>
        /// Same reply pattern, for the entries of unit dyname within bid and dzid; SelectFhData is
        /// the session-based counterpart.
        /// </summary>
        public ActionResult SelectFH(string token, string dyname, string bid, string dzid)
        {
            int flag = 0;
            GJL.APP.Domain.Employee m = new GJL.APP.Domain.Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    m = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }

            if (flag == 0)
            {
                System.Collections.Generic.List<ApiModel.BuildingFH> data = null;
                try
                {
                    // Here m.data comes first and dyname second, unlike SelectDZ and SelectDY,
                    // where data is last.
                    data = GJL.APP.Compoent.XinfangBaobeiDAL.SelectFH(m.data, dyname, bid, dzid);
                }
                catch (System.Exception ex)
                {
                    data = new System.Collections.Generic.List<ApiModel.BuildingFH>();
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "参数有误！", data));
                }

                if (data == null)
                {
                    data = new System.Collections.Generic.List<ApiModel.BuildingFH>();
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "没有数据！", data));
                }
                else
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(200, "操作成功！", data));
                }
            }
            else if (flag == -1)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        /// <summary>
        /// bbid is an int, so MVC binding throws before this body runs when the value is missing or
        /// not a number; the DAL never sees a bad id. XinfangRengou and XinfangQianYue call the
        /// same DAL method to fill ViewBag.rginfo.
        /// </summary>
        public ActionResult Selectqy(string token, int bbid)
        {
            int flag = 0;
            GJL.APP.Domain.Employee m = new GJL.APP.Domain.Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    m = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }

            if (flag == 0)
            {
                System.Collections.Generic.List<ApiModel.NewHouseInfoModel_ZC> data = null;
                try
                {
                    data = GJL.APP.Compoent.XinfangBaobeiDAL.Selectqy(m.data, bbid);
                }
                catch (System.Exception ex)
                {
                    data = new System.Collections.Generic.List<ApiModel.NewHouseInfoModel_ZC>();
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "参数有误！", data));
                }

                if (data == null)
                {
                    data = new System.Collections.Generic.List<ApiModel.NewHouseInfoModel_ZC>();
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "没有数据！", data));
                }
                else
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(200, "操作成功！", data));
                }
            }
            else if (flag == -1)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        /// <summary>
        /// Edits an existing record. It takes rgid on top of AddRengou's fields and uses the same
        /// session-or-token identity and JSON parsing. It has no -2 branch and no ref msg, so any
        /// non-positive result gets the plain failure reply.
        /// </summary>
        public ActionResult Updateqy(string token, string bbid,
            string rgtel, string rgid, string rgje,
            string dzid, string dzname, string dyname, string fhid, string fhname, string zdyfh,
            string rgxm, string rgidcard, string rgaddr, string qyje, string bname, string jjrid, string jjrdeptid, string cusname,
            string rengouinfo, string jbrinfo)
        {
            int flag = 0;
            GJL.APP.Domain.Employee m = new GJL.APP.Domain.Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    if (string.IsNullOrEmpty(token))
                    {
                        m = Microsoft.Net.Helper.PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo");
                    }
                    else
                    {
                        m = GJL.APP.Compoent.tool.deSerializerModel(token);
                    }
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }

            if (flag == 0)
            {
                int data = 0;
                try
                {
                    var s = new System.Web.Script.Serialization.JavaScriptSerializer();
                    var jsonData = s.Deserialize<GJL.APP.Domain.RenGouInfo>(rengouinfo);

                    var jbrs = new System.Collections.Generic.List<GJL.APP.Domain.Japi_XfJbr>();
                    if (!string.IsNullOrEmpty(jbrinfo))
                    {
                        jbrs = s.Deserialize<System.Collections.Generic.List<GJL.APP.Domain.Japi_XfJbr>>(jbrinfo);
                    }

                    // rgtel goes before bbid in this call, and the caller's name before the
                    // department id, unlike AddRengou; each DAL method's own order decides the
                    // arguments.
                    data = GJL.APP.Compoent.XinfangBaobeiDAL.Updateqy(m.EmplID.ToString(), m.EmplName, m.DeptID.ToString(), m.data, rgtel, bbid, rgid, rgje, dzid, dzname, dyname, fhid, fhname, zdyfh, rgxm, rgidcard, rgaddr, qyje, bname, jjrid, jjrdeptid, cusname, Controllers.SettingController.isTest, jsonData, jbrs);
                }
                catch (System.Exception ex)
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, ex.Message, ""));
                }

                if (data > 0)
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(200, "操作成功！", ""));
                }
                else
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "操作失败！", ""));
                }
            }
            else if (flag == -1)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        /// <summary>
        /// Accepts POST only. The DAL call is NewBaobeidetail, taking statu before bbid; both are
        /// passed on as strings without checks.
        /// </summary>
        [HttpPost]
        public ActionResult Baobeidetail(string token,string bbid,string statu)
        {
            int flag = 0;
            GJL.APP.Domain.Employee m = new GJL.APP.Domain.Employee();
            if (SettingController.isStop == "0")
            {
               try
                {
                    m = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }

            if (flag == 0)
            {
                System.Collections.Generic.List<ApiModel.BaobeiInfoModel_ZC> data = null;
                try
                {
                    data = GJL.APP.Compoent.XinfangBaobeiDAL.NewBaobeidetail(m.data, statu, bbid);
                }
                catch (System.Exception ex)
                {
                    data = new System.Collections.Generic.List<ApiModel.BaobeiInfoModel_ZC>();
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "参数有误！", data));
                }

                if (data == null)
                {
                    data = new System.Collections.Generic.List<ApiModel.BaobeiInfoModel_ZC>();
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "没有数据！", data));
                }
                else
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(200, "操作成功！", data));
                }
            }
            else if (flag == -1)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        /// <summary>
        /// Reads one report's detail with the kind string "11" and casts the returned object with
        /// as. If the object is not a List&lt;RengouModel_ZC&gt;, the cast yields null and the
        /// reply is "no data" rather than an exception.
        /// </summary>
        public ActionResult SelectRengou(string token, string bbid)
        {
            int flag = 0;
            GJL.APP.Domain.Employee m = new GJL.APP.Domain.Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    m = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }

            if (flag == 0)
            {
                System.Collections.Generic.List<ApiModel.RengouModel_ZC> data = null;

                // ftpdi is m.Ftp with a leading slash when it is set, so "abc" becomes "/abc";
                // null or empty is passed on unchanged.
                string ftpdi = m.Ftp;
                if (!string.IsNullOrEmpty(m.Ftp))
                {
                    ftpdi = "/" + m.Ftp;
                }
                try
                {
                    data = GJL.APP.Compoent.XinfangBaobeiDAL.SelectBblistDetail(m.data, bbid, "11", ftpdi) as System.Collections.Generic.List<ApiModel.RengouModel_ZC>;
                }
                catch (System.Exception ex)
                {
                    data = new System.Collections.Generic.List<ApiModel.RengouModel_ZC>();
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "参数有误！", data));
                }

                if (data == null)
                {
                    data = new System.Collections.Generic.List<ApiModel.RengouModel_ZC>();
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "没有数据！", data));
                }
                else
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(200, "操作成功！", data));
                }
            }
            else if (flag == -1)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        /// <summary>
        /// Same flow as SelectRengou, with kind "12" and QianyueModel_ZC as the expected list type,
        /// so a result of another type gives the "no data" reply.
        /// </summary>
        public ActionResult SelectQianyue(string token, string bbid)
        {
            int flag = 0;
            GJL.APP.Domain.Employee m = new GJL.APP.Domain.Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    m = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }

            if (flag == 0)
            {
                System.Collections.Generic.List<ApiModel.QianyueModel_ZC> data = null;
                string ftpdi = m.Ftp;
                if (!string.IsNullOrEmpty(m.Ftp))
                {
                    ftpdi = "/" + m.Ftp;
                }
                try
                {
                    data = GJL.APP.Compoent.XinfangBaobeiDAL.SelectBblistDetail(m.data, bbid, "12", ftpdi) as System.Collections.Generic.List<ApiModel.QianyueModel_ZC>;
                }
                catch (System.Exception ex)
                {
                    data = new System.Collections.Generic.List<ApiModel.QianyueModel_ZC>();
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "参数有误！", data));
                }

                if (data == null)
                {
                    data = new System.Collections.Generic.List<ApiModel.QianyueModel_ZC>();
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "没有数据！", data));
                }
                else
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(200, "操作成功！", data));
                }
            }
            else if (flag == -1)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        /// <summary>
        /// Same flow again, with kind "16" and SongdaModel_ZC as the expected list type; the catch
        /// here is also bare of a variable, but only the decode is guarded by it.
        /// </summary>
        public ActionResult SelectSongda(string token, string bbid)
        {
            int flag = 0;
            GJL.APP.Domain.Employee m = new GJL.APP.Domain.Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    m = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch 
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }

            if (flag == 0)
            {
                System.Collections.Generic.List<ApiModel.SongdaModel_ZC> data = null;
                string ftpdi = m.Ftp;
                if (!string.IsNullOrEmpty(m.Ftp))
                {
                    ftpdi = "/" + m.Ftp;
                }
                try
                {
                    data = GJL.APP.Compoent.XinfangBaobeiDAL.SelectBblistDetail(m.data, bbid, "16", ftpdi) as System.Collections.Generic.List<ApiModel.SongdaModel_ZC>;
                }
                catch (System.Exception ex)
                {
                    data = new System.Collections.Generic.List<ApiModel.SongdaModel_ZC>();
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "参数有误！", data));
                }

                if (data == null)
                {
                    data = new System.Collections.Generic.List<ApiModel.SongdaModel_ZC>();
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "没有数据！", data));
                }
                else
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(200, "操作成功！", data));
                }
            }
            else if (flag == -1)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        /// <summary>
        /// bbids is passed to the DAL as one string. A result of 0 gives the "no data" reply, and
        /// any other value, negative included, gives code 200 with that value as data.
        /// </summary>
        public ActionResult NewBaobeiqueren(string token, string bbids)
        {
            int flag = 0;
            GJL.APP.Domain.Employee m = new GJL.APP.Domain.Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    m = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch 
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }

            if (flag == 0)
            {
                int data = 0;
                try
                {
                    data = GJL.APP.Compoent.XinfangBaobeiDAL.NewBaobeiqueren(bbids, m.EmplID.ToString(), m.data);
                }
                catch (System.Exception ex)
                {
                    // The exception reply still carries data, which is 0 at this point.
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "参数有误！", data));
                }

                if (data == 0)
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "没有数据！", data));
                }
                else
                {
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(200, "操作成功！", data));
                }
            }
            else if (flag == -1)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        /// <summary>
        /// Accepts POST only. Loads a department tree and its employees for the caller. deptdata is
        /// filled through ref and empldata is the return value.
        /// </summary>
        [HttpPost]
        public ActionResult XinfangXuanren(string token, int loadkind, int deptId)
        {
            int flag = 0;
            GJL.APP.Domain.Employee m = new GJL.APP.Domain.Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    m = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }

            int dtype = 0;
            System.Collections.Generic.IList<GJL.APP.Domain.DepartmentTreeModel> deptdata = new System.Collections.Generic.List<GJL.APP.Domain.DepartmentTreeModel>();

            System.Collections.Generic.IList<GJL.APP.Domain.EmployeeTreeModel> empldata = new System.Collections.Generic.List<GJL.APP.Domain.EmployeeTreeModel>();

            if (flag == 0)
            {
                // loadkind 0 asks loadDepartmentTree2 for kind 0 from department 0, ignores deptId
                // and reports dtype 1. Any other loadkind is passed along with deptId and echoed
                // back as dtype.
                if (loadkind == 0)
                {
                    empldata = GJL.APP.Compoent.DepartmentDAL.loadDepartmentTree2(0, m.EmplID, 0, ref deptdata, m.DutyName, m.data);
                    dtype = 1;
                }
                else
                {
                    empldata = GJL.APP.Compoent.DepartmentDAL.loadDepartmentTree2(loadkind, m.EmplID, deptId, ref deptdata, m.DutyName, m.data);
                    dtype = loadkind;
                }
            }

            // Replies through getReturnData with the raw flag instead of a text message. A gate
            // failure therefore sends -1 or -3 with dtype 0 and empty lists. The DAL calls sit
            // outside any try, so their exceptions leave the action.
            return Json(Microsoft.Net.Helper.PlatformApi.getReturnData(flag, new { dtype = dtype, deptdata = deptdata, empldata = empldata }, ""));
        }
        /// <summary>
        /// query is bound by MVC from request fields that match BBHistoryInfo properties. The
        /// success reply is returned inside the try, so a null list from the DAL still goes out as
        /// code 200.
        /// </summary>
        public ActionResult Baobeilishi_BELVITO(string token, string type, GJL.APP.Domain.BBHistoryInfo query)
        {
            int flag = 0;
            GJL.APP.Domain.Employee m = new GJL.APP.Domain.Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    m = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }

            if (flag == 0)
            {
                System.Collections.Generic.IList<ApiModel.Baobeilishi> data = null;
                try
                {
                    data = GJL.APP.Compoent.XinfangBaobeiDAL.Baobeilishi(m.EmplID.ToString(), type, m.data, query);
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(200, "操作成功！", data));
                }
                catch (System.Exception ex)
                {
                    data = new System.Collections.Generic.List<ApiModel.Baobeilishi>();
                    return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "参数有误！", data));
                }
            }
            else if (flag == -1)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }


        #endregion
        #region 新房用到的方法
        /// <summary>
        /// Renders the page. The login comes from the session when eid or token is missing, and
        /// otherwise from CommonDAL.getToken with eid converted by Convert.ToInt32, which throws
        /// FormatException for a non-numeric eid.
        /// </summary>
        public ActionResult XinfangRengou(string token, string bbid, string eid, string isedit = "0")
        {
            GJL.APP.Domain.Employee model = new GJL.APP.Domain.Employee();
            if (string.IsNullOrEmpty(eid) || string.IsNullOrEmpty(token))
            {
                model = Microsoft.Net.Helper.PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo");
            }
            else
            {
                model = GJL.APP.Compoent.CommonDAL.getToken(Convert.ToInt32(eid), token);
            }
            // Writes the resolved employee back under "apiInfo" with platform type 手机版; the helper
            // endpoints this page calls read that key.
            Microsoft.Net.Helper.PlatformApi.storeLoginInfo<GJL.APP.Domain.Employee>((int)Microsoft.Net.Helper.PlatformApi.PlantFormType.手机版, model, Response, Session, "apiInfo");

            // The report drives the rest: its BuildID selects the dz list, the building data and
            // the GetKfsZygw list. If SelectReportInfo returns null, reading data.BuildID throws.
            GJL.APP.Domain.NHReportModel data = GJL.APP.Compoent.XinfangBaobeiDAL.SelectReportInfo(Convert.ToInt32(bbid), model.data);
            ViewBag.bbid = bbid;
            ViewBag.nl = data;

            ViewBag.buildzc = GJL.APP.Compoent.XinfangBaobeiDAL.SelectDZ(data.BuildID.ToString(), model.data);

            // GetDept with id "0" fills the first department list; GetDeptByID makes the same call
            // with an id supplied by the client.
            ViewBag.deptdata = GJL.APP.Compoent.XinfangBaobeiDAL.GetDept(model.data, "0");

            ViewBag.builddata = GJL.APP.Compoent.XinfangBaobeiDAL.GetBuild(data.BuildID, model.data);
            string zc = "";
            // isedit "1" puts the page in edit mode: GetEmplAndZc gets "签约" instead of "", and the
            // existing record is loaded into rginfo. With any other value, rginfo is left unset.
            if (isedit == "1")
            {
                zc = "签约";
            }

            ViewBag.jbr = GJL.APP.Compoent.XinfangBaobeiDAL.GetEmplAndZc(Convert.ToInt32(bbid), model.data, zc);
            ViewBag.bksj = GJL.APP.Compoent.XinfangBaobeiDAL.GetBKSJ(bbid, model.data);
            ViewBag.zygw = GJL.APP.Compoent.XinfangBaobeiDAL.GetKfsZygw(data.BuildID, model.data);
            ViewBag.isedit = isedit;
            if (isedit == "1")
            {
                ViewBag.rginfo = GJL.APP.Compoent.XinfangBaobeiDAL.Selectqy(model.data, Convert.ToInt32(bbid));
            }

            // Attachments are looked up under the task name "报备新房认购", the same name XinfangQianYue
            // uses.
            ViewBag.fjinfo = GJL.APP.Compoent.XinfangBaobeiDAL.GetFjinfo(bbid, model.data,"报备新房认购");
            ViewBag.fawu = GJL.APP.Compoent.XinfangBaobeiDAL.GetFWEmpl(model.data,"");

            return View();
        }

        /// <summary>
        /// te "1" returns departments under id via GetDept. Any other te, including a missing one,
        /// returns employees under id filtered by name via GetAllEmpl. Request[...] checks the
        /// query string, form, cookies and server variables, so both GET and POST work.
        /// </summary>
        public ActionResult GetDeptByID()
        {
            string id = Request["id"];
            string te = Request["te"];
            string name = Request["name"];

            GJL.APP.Domain.Employee model = Microsoft.Net.Helper.PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo");

            if (te == "1")
            {
                var data = GJL.APP.Compoent.XinfangBaobeiDAL.GetDept(model.data, id);
                // AllowGet is needed because MVC's Json result throws on GET requests by default;
                // every session-based helper below passes it for the same reason.
                return Json(data, JsonRequestBehavior.AllowGet);
            }
            else
            {
                var data = GJL.APP.Compoent.XinfangBaobeiDAL.GetAllEmpl(model.data, id, name);

                return Json(data, JsonRequestBehavior.AllowGet);
            }

        }

        /// <summary>
        /// Session-based counterpart of SelectDY, with no gate and no envelope: the DAL's list is
        /// serialized directly.
        /// </summary>
        public ActionResult SelectDyData(string dzid,string bid)
        {
            GJL.APP.Domain.Employee model = Microsoft.Net.Helper.PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo");

            System.Collections.Generic.List<ApiModel.BuildingDY> data = GJL.APP.Compoent.XinfangBaobeiDAL.SelectDY(bid, dzid, model.data);
            return Json(data, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Session-based counterpart of SelectFH, returning the DAL's list directly.
        /// </summary>
        public ActionResult SelectFhData(string dyname,string bid,string dzid)
        {
            GJL.APP.Domain.Employee model = Microsoft.Net.Helper.PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo");

            System.Collections.Generic.List<ApiModel.BuildingFH> data = GJL.APP.Compoent.XinfangBaobeiDAL.SelectFH(model.data, dyname,bid,dzid);
            return Json(data, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Resolves and stores the login the same way as XinfangRengou. Here GetEmplAndZc always
        /// gets "签约" and rginfo is always loaded, while GetBKSJ and GetKfsZygw are not called.
        /// ViewBag.empl passes the employee to the view.
        /// </summary>
        public ActionResult XinfangQianYue(string token, string bbid, string eid, string isedit = "0")
        {
            GJL.APP.Domain.Employee model = new GJL.APP.Domain.Employee();
            if (string.IsNullOrEmpty(eid) || string.IsNullOrEmpty(token))
            {
                model = Microsoft.Net.Helper.PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo");
            }
            else
            {
                model = GJL.APP.Compoent.CommonDAL.getToken(Convert.ToInt32(eid), token);
            }
            Microsoft.Net.Helper.PlatformApi.storeLoginInfo<GJL.APP.Domain.Employee>((int)Microsoft.Net.Helper.PlatformApi.PlantFormType.手机版, model, Response, Session, "apiInfo");

            GJL.APP.Domain.NHReportModel data = GJL.APP.Compoent.XinfangBaobeiDAL.SelectReportInfo(Convert.ToInt32(bbid), model.data);
            ViewBag.bbid = bbid;
            ViewBag.nl = data;

            ViewBag.buildzc = GJL.APP.Compoent.XinfangBaobeiDAL.SelectDZ(data.BuildID.ToString(), model.data);

            ViewBag.deptdata = GJL.APP.Compoent.XinfangBaobeiDAL.GetDept(model.data, "0");

            ViewBag.jbr = GJL.APP.Compoent.XinfangBaobeiDAL.GetEmplAndZc(Convert.ToInt32(bbid), model.data, "签约");
            ViewBag.rginfo = GJL.APP.Compoent.XinfangBaobeiDAL.Selectqy(model.data, Convert.ToInt32(bbid));

            ViewBag.builddata = GJL.APP.Compoent.XinfangBaobeiDAL.GetBuild(data.BuildID, model.data);

            ViewBag.fjinfo = GJL.APP.Compoent.XinfangBaobeiDAL.GetFjinfo(bbid, model.data,"报备新房认购");

            ViewBag.empl = model;
            ViewBag.isedit = isedit;
            ViewBag.fawu = GJL.APP.Compoent.XinfangBaobeiDAL.GetFWEmpl(model.data, "");

            return View();
        }

        /// <summary>
        /// Saves one base64 image for a report and then records it. It reads bbid, taskname and
        /// imgname from the request and writes the file to /img/{TaskFtp}/{bbid}/{eight random
        /// characters}.jpg. The reply's code is AddFj's return value on success, or 0 on any
        /// exception, with msg holding that exception's message.
        /// </summary>
        public ActionResult AddFjInfo(string img)
        {
            int flag = 200;
            string errmsg = "";

            System.Collections.Hashtable result = new System.Collections.Hashtable();

            try
            {

                if (!string.IsNullOrEmpty(img))
                {
                    // Removes array wrapping around the payload, so ["xyz"] becomes xyz. Quotes
                    // and square brackets are not in the base64 alphabet, so removing every one of
                    // them leaves the encoded data intact.
                    img = img.Replace("\"", "").Replace("]", "").Replace("[", "");
                }

                string bbid = Request["bbid"];
                string taskname = Request["taskname"];
                string imgname = Request["imgname"];
                //生成一个8位随机码图片地址
                string imgpath = GJL.APP.Compoent.CommonTool.GenerateRandomCode(8);

                GJL.APP.Domain.Employee model = Microsoft.Net.Helper.PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo");

                //获取FTP地址
                GJL.APP.Domain.TaskType tp = GJL.APP.Compoent.XinfangBaobeiDAL.GetTaskTypeInfo(taskname, model.data);

                // Convert.ToInt32 turns a missing bbid into 0 and throws FormatException for a
                // non-number, which the catch reports as code 0. A null tp also throws when
                // TaskFtp is read, with the same result.
                int reportId = Convert.ToInt32(bbid);
                string folderPath = Server.MapPath(string.Format("/img/{0}/{1}/", tp.TaskFtp, reportId));
                string imgUrl = Server.MapPath(string.Format("/img/{0}/{1}/{2}.jpg", tp.TaskFtp, reportId, imgpath));

                // A null img throws ArgumentNullException here. An empty one decodes to zero
                // bytes, which the Bitmap constructor rejects. Both end as code 0 with no file and
                // no record.
                byte[] bitmapData = Convert.FromBase64String(img);
                // The folder is created before saving because saving into a missing directory
                // fails.
                if (!System.IO.Directory.Exists(folderPath))
                {
                    System.IO.Directory.CreateDirectory(folderPath);
                }
                using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(new System.IO.MemoryStream(bitmapData)))
                {
                    //保存图片
                    bmp.Save(imgUrl);
                }
                // The record is written only after the file is saved, so a failed save leaves no
                // record; if AddFj itself throws, the saved file stays on disk.
                flag = GJL.APP.Compoent.XinfangBaobeiDAL.AddFj(reportId, tp.TaskID.ToString(), taskname, imgname, imgpath, model.EmplID.ToString(), model.EmplName, model.data);

            }
            catch (Exception ex)
            {
                flag = 0;
                errmsg = ex.Message;
            }
            result["code"] = flag;
            result["msg"] = errmsg;
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the Xfejfx list for the session's data, filtered by the gsmc request value;
        /// there is no token gate, only the session login.
        /// </summary>
        public ActionResult GetFx()
        {
            string gsmc = Request["gsmc"];

            GJL.APP.Domain.Employee model = Microsoft.Net.Helper.PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo");
            System.Collections.Generic.IList<GJL.APP.Domain.Xfejfx> fxs = GJL.APP.Compoent.XinfangBaobeiDAL.GetAllFx(model.data, gsmc);
            return Json(fxs, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns employees from GetPtsy matching the emplname request value, read with the
        /// session login.
        /// </summary>
        public ActionResult GetXfpt()
        {
            string emplname = Request["emplname"];
            GJL.APP.Domain.Employee model = Microsoft.Net.Helper.PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo");
            System.Collections.Generic.IList<GJL.APP.Domain.Employee> emplpts = GJL.APP.Compoent.XinfangBaobeiDAL.GetPtsy(model.data, emplname);
            return Json(emplpts, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Same lookup as ViewBag.fawu on the pages, but filtered by the emplname request value
        /// instead of "".
        /// </summary>
        public ActionResult GetXffw()
        {
            string emplname = Request["emplname"];
            GJL.APP.Domain.Employee model = Microsoft.Net.Helper.PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo");
            System.Collections.Generic.IList<GJL.APP.Domain.Employee> emplfws = GJL.APP.Compoent.XinfangBaobeiDAL.GetFWEmpl(model.data, emplname);
            return Json(emplfws, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Only passes bbid, type and eid to the view. It resolves no login, so the helpers the
        /// view calls depend on an "apiInfo" entry stored by an earlier request.
        /// </summary>
        public ActionResult XinfangUpdate(string bbid, string type, string eid)
        {
            ViewBag.bbid = bbid;
            ViewBag.type = type;
            ViewBag.eid = eid;
            return View();
        }

        /// <summary>
        /// Reads the login and stores it again under "apiInfo", rewriting the session entry on each
        /// call. It then returns the DAL's string for item of type on report bbid.
        /// </summary>
        public ActionResult GetUpdItem(string bbid, string type, string item)
        {
            GJL.APP.Domain.Employee model = Microsoft.Net.Helper.PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo");
            Microsoft.Net.Helper.PlatformApi.storeLoginInfo<GJL.APP.Domain.Employee>((int)Microsoft.Net.Helper.PlatformApi.PlantFormType.手机版, model, Response, Session, "apiInfo");

            string data = GJL.APP.Compoent.XinfangBaobeiDAL.GetUpdItem(bbid, item, type, model.data);
            return Json(data, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The request field ce carries the new type, ne the new value and te the old type. The
        /// reply is only errmsg as the DAL filled it through ref ("" if it set nothing), with no
        /// code field.
        /// </summary>
        public ActionResult UpdXinfangItem()
        {
            string errmsg = "";
            string bbid = Request["bbid"];
            string ntype = Request["ce"];
            string nvalue = Request["ne"];
            string otype = Request["te"];

            GJL.APP.Domain.Employee model = Microsoft.Net.Helper.PlatformApi.getLoginInfo<GJL.APP.Domain.Employee>(Request, Session, "apiInfo");
            Microsoft.Net.Helper.PlatformApi.storeLoginInfo<GJL.APP.Domain.Employee>((int)Microsoft.Net.Helper.PlatformApi.PlantFormType.手机版, model, Response, Session, "apiInfo");

            GJL.APP.Compoent.XinfangBaobeiDAL.UpdXinfangItem(bbid, ntype, nvalue, model.EmplID.ToString(), otype, model.data, ref errmsg);
            return Json(errmsg, JsonRequestBehavior.AllowGet);
        }
        #endregion

        /// <summary>
        /// After the usual gate it calls XinfangBaobeiDAL.ReMakeCard and answers code 200 without
        /// inspecting anything from the call. With no try around it, a DAL exception leaves the
        /// action instead of becoming a code 100 reply.
        /// </summary>
        public ActionResult ReMakeCard(string bbid, string token)
        {
            int flag = 0;
            GJL.APP.Domain.Employee m = new GJL.APP.Domain.Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    m = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }
            if (flag == 0)
            {
                GJL.APP.Compoent.XinfangBaobeiDAL.ReMakeCard(bbid, m.data);
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(200, "操作成功！", ""));
            }
            else if (flag == -1)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(Microsoft.Net.Helper.PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        /// <summary>
        /// Posts Data as a UTF-8 body with the given content type and returns the response text.
        /// The writer is disposed before GetResponse, which closes the request stream so the body
        /// is complete when the request is sent. GetResponse throws WebException for error statuses
        /// and nothing here catches it; in AddBaobei the surrounding catch absorbs it.
        /// </summary>
        public static string SendPost(string url, string Data, string contentType = "application/json;charset=utf-8")
        {
            System.Net.HttpWebRequest request = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
            request.Method = "POST";
            request.ContentType = contentType;
            using (var stream = new System.IO.StreamWriter(request.GetRequestStream(), Encoding.UTF8))
            {
                stream.Write(Data);
            }
            using (System.Net.WebResponse response = request.GetResponse())
            {
                using (System.IO.StreamReader stream = new System.IO.StreamReader(response.GetResponseStream()))
                {
                    return stream.ReadToEnd();
                }
            }

        }
    }
}
