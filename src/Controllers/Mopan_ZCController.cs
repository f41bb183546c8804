/*
 * Exposes POST actions that authenticate a caller from a token, pass the caller's employee id and
 * data value plus request fields to MopanDAL, and wrap the DAL result in a
 * PlatformApi.getReturnDataInfo envelope returned as JSON. Every action repeats the same gate. It
 * reads the shared static SettingController.isStop first and deserializes the token only when that
 * flag is "0", so a stopped system answers 100 with the upgrade message without touching the
 * token. A token that fails to deserialize answers 100 with the login-data message. DAL exceptions
 * answer -1 and refusals reported by the DAL answer 100. Successful queries answer 200 whether or
 * not rows came back, except in MP_Faqi, which uses the DAL's first Id as the code.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Data.SqlClient;
using GJL.APP.Compoent;
using GJL.APP.DBUtility;
using GJL.APP.Domain;
using Microsoft.Net.Helper;
using tool = GJL.APP.Compoent.tool;


namespace EvneTix.Controllers
{
    /// <summary>
    /// The controller holds no fields, so each request depends only on its arguments, the static
    /// isStop flag and the DAL.
    /// </summary>
    public class Mopan_ZCController : Controller
    {
        /// <summary>
        /// Asks MopanDAL.MPproc_Faqi to start the operation for cyids and bmid (both "0" when
        /// omitted) and turns the returned rows into one message. A first row with Id -3
        /// short-circuits with code 100 and the already-published message. Otherwise the first
        /// row's Id becomes the response code and str becomes the message.
        /// </summary>
        [HttpPost]
        public ActionResult MP_Faqi(string token, string cyids = "0", String bmid = "0")
        {

            // log records the gate outcome: 0 passes, -1 means the token could not be
            // deserialized, and -3 means isStop is not "0".
            int log = 0;
            Employee emp = new Employee();
            // isStop is compared before the token is touched, so while it holds anything other
            // than "0" no deserialization or DAL call happens.
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {
                try
                {
                    // Any exception from deserialization is swallowed and reported only through
                    // log. If the call returns null instead, the null surfaces as a
                    // NullReferenceException on emp.EmplID inside the DAL try and gets the -1 参数错误
                    // answer.
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    log = -1;
                }
            }
            else
            {
                log = -3;
            }
            if (log == 0)
            {
                IList<ApiModel.MP_FaqiModel> ms = null;
                // str starts empty so the loop below builds its comma-separated list from nothing.
                string str = "";
                try
                {
                    int x = 0;
                  
                    // emp.EmplID is sent as a string and emp.data is passed as it is. A null ms
                    // would make the Count check below throw and fall into the catch.
                    ms = MopanDAL.MPproc_Faqi(emp.EmplID.ToString(), emp.data, cyids, bmid);

                    // An empty list from the DAL skips this check and is answered by the "操作失败"
                    // branch further down.
                    if (ms.Count > 0 && ms[0].Id == -3)
                    {
                        return Json(PlatformApi.getReturnDataInfo(100, "已经发布了一次默盘，请先关闭后再发布！", ""), JsonRequestBehavior.AllowGet);
                    }


                    // Collects at most five row messages and stops early at the first row whose
                    // Strs is exactly 发起成功. Example: rows A, B, 发起成功 give str = 发起成功, because the
                    // success text overwrites the A,B, prefix. Seven unsuccessful rows give
                    // A,B,C,D,E, because x reaches 5 before the sixth row is read.
                    foreach (ApiModel.MP_FaqiModel cy in ms)
                    {
                        if (x >= 5) { break; }
                        if (cy.Strs != "发起成功")
                        {
                            str += cy.Strs + ",";
                        }
                        else { str = cy.Strs; break; }
                        // x advances only on unsuccessful rows, so it counts how many messages
                        // have been appended.
                        x++;
                    }
                    // Any result without the success text gets the total row count appended. For
                    // example, seven rows give A,B,C,D,E,一共7名员工已经在默盘中！ with the trailing comma
                    // kept before 一共. An empty list yields just the suffix with 0, but that text
                    // is never sent, because the Count check below answers 操作失败.
                    if (str != "发起成功") { str = str + "一共" + ms.Count +"名员工已经在默盘中！"; }
                }
                catch (Exception)
                {
                    ms = new List<ApiModel.MP_FaqiModel>();
                    return Json(PlatformApi.getReturnDataInfo(-1, "参数错误", ""), JsonRequestBehavior.AllowGet);
                }
                if (ms.Count > 0)
                {
                    // The first row's Id is used as the response code, so the DAL decides whether
                    // the client sees success or failure here.
                    return Json(PlatformApi.getReturnDataInfo(ms[0].Id, str, ""), JsonRequestBehavior.AllowGet);

                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "操作失败", ""), JsonRequestBehavior.AllowGet);
                }

            }
            else if (log == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""), JsonRequestBehavior.AllowGet);
            }
            else if (log == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""), JsonRequestBehavior.AllowGet);

            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""), JsonRequestBehavior.AllowGet);

            }
        }

        /// <summary>
        /// Records one entry through MopanDAL.MPproc_Mpjilu and maps its string status to a
        /// response: "-2" gives the closed message, "-1" the duplicate-submission message, "-4" the
        /// 房源 status message, and "1" success with 200. Any other string, including "0", answers
        /// 1001 with 参数错误. The DAL receives hx right after lp, in a different order from this
        /// signature.
        /// </summary>
        [HttpPost]
        public ActionResult MP_Mpjilu(string token, string mpid, string lp, String dz, String dy, String fh, string jm, string tn, string bj, string dijia = "0", string hx = "")
        {

            int log = 0;
            Employee emp = new Employee();
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    log = -1;
                }
            }
            else
            {
                log = -3;
            }
            if (log == 0)
            {
                // ms starts as "0", so the catch still has a status string to return as data when
                // the DAL throws before assigning it.
                string ms = "0";
                try
                {
                    // dijia is replaced by bj before the call, so the DAL receives bj in both its
                    // bj and dijia positions, and the posted dijia value (default "0") has no
                    // effect.
                    dijia = bj;
                    ms = MopanDAL.MPproc_Mpjilu(emp.EmplID.ToString(), emp.data, mpid, lp, hx, dz, dy, fh, jm, tn, bj, dijia);
                }
                catch (Exception)
                {
                    return Json(PlatformApi.getReturnDataInfo(-1, "参数错误", ms), JsonRequestBehavior.AllowGet);
                }
                if (ms == "-2")
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "默盘已经关闭", ms), JsonRequestBehavior.AllowGet);
                }
                else if (ms == "-1")
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "请不要重复提交！", ms), JsonRequestBehavior.AllowGet);
                }
                else if (ms == "-4")
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "此房源状态为非有效，不能进行默盘操作！", ms), JsonRequestBehavior.AllowGet);
                }
                else if (ms == "1")
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", ms), JsonRequestBehavior.AllowGet);
                }
                else
                {
                    // Unrecognised statuses return the raw DAL string as data, so the client can
                    // see which value came back.
                    return Json(PlatformApi.getReturnDataInfo(1001, "参数错误", ms), JsonRequestBehavior.AllowGet);
                }

            }
            else if (log == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""), JsonRequestBehavior.AllowGet);
            }
            else if (log == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""), JsonRequestBehavior.AllowGet);

            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""), JsonRequestBehavior.AllowGet);

            }
        }

        /// <summary>
        /// Returns the MPproc_ListB rows for mpid. An empty list still answers 200; only the
        /// message changes, to 没有数据.
        /// </summary>
        [HttpPost]
        public ActionResult MP_ListB(string token, string mpid)
        {

            int log = 0;
            Employee emp = new Employee();
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    log = -1;
                }
            }
            else
            {
                log = -3;
            }
            if (log == 0)
            {
                IList<ApiModel.MPproc_ListModel> ms = null;
                try
                {

                    ms = MopanDAL.MPproc_ListB(emp.EmplID.ToString(), emp.data, mpid);
                }
                catch (Exception)
                {
                    ms = new List<ApiModel.MPproc_ListModel>();
                    return Json(PlatformApi.getReturnDataInfo(-1, "参数错误", ms), JsonRequestBehavior.AllowGet);
                }
                if (ms.Count > 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", ms), JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "没有数据", ms), JsonRequestBehavior.AllowGet);
                }
            }
            else if (log == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""), JsonRequestBehavior.AllowGet);
            }
            else if (log == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""), JsonRequestBehavior.AllowGet);

            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""), JsonRequestBehavior.AllowGet);

            }
        }

        /// <summary>
        /// Deletes the jiluid entry under mpid through MPproc_DelListB. A positive int from the DAL
        /// means success. Zero or negative answers 操作失败 but still with code 200, so clients must
        /// read the message or data rather than the code.
        /// </summary>
        [HttpPost]
        public ActionResult MP_DelListB(string token, string mpid, string jiluid)
        {

            int log = 0;
            Employee emp = new Employee();
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {

                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    log = -1;
                }

            }
            else
            {
                log = -3;
            }
            if (log == 0)
            {
                // ms stays 0 if the DAL throws, and that 0 is the data returned with -1.
                int ms = 0;
                try
                {

                    ms = MopanDAL.MPproc_DelListB(emp.EmplID.ToString(), emp.data, mpid, jiluid);
                }
                catch (Exception)
                {

                    return Json(PlatformApi.getReturnDataInfo(-1, "参数错误", ms), JsonRequestBehavior.AllowGet);
                }
                if (ms > 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", ms), JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作失败", ms), JsonRequestBehavior.AllowGet);
                }
            }
            else if (log == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""), JsonRequestBehavior.AllowGet);
            }
            else if (log == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""), JsonRequestBehavior.AllowGet);

            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""), JsonRequestBehavior.AllowGet);

            }
        }

        /// <summary>
        /// Loads the MP_AllYG list for the caller alone, with no request fields beyond the token.
        /// Unlike MP_ListB, an empty list answers 200 with 操作失败 rather than 没有数据.
        /// </summary>
        [HttpPost]
        public ActionResult MP_AllYG(string token)
        {

            int log = 0;
            Employee emp = new Employee();
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    log = -1;
                }
            }
            else
            {
                log = -3;
            }
          
            if (log == 0)
            {
                IList<ApiModel.MP_AllYGModel> ms = null;
                try
                {
                
                    ms = MopanDAL.MP_AllYG(emp.EmplID.ToString(), emp.data);
                    
                }
                catch (Exception)
                {
                    ms = new List<ApiModel.MP_AllYGModel>();
                    return Json(PlatformApi.getReturnDataInfo(-1, "参数错误", ms), JsonRequestBehavior.AllowGet);
                }
                if (ms.Count > 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", ms), JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作失败", ms), JsonRequestBehavior.AllowGet);
                }
            }
            else if (log == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""), JsonRequestBehavior.AllowGet);
            }
            else if (log == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""), JsonRequestBehavior.AllowGet);

            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""), JsonRequestBehavior.AllowGet);

            }
        }

        /// <summary>
        /// Same shape as MP_ListB but filtered by ygid through MPproc_ListA, and an empty result is
        /// labelled 操作失败.
        /// </summary>
        [HttpPost]
        public ActionResult MP_ListA(string token, string ygid)
        {

            int log = 0;
            Employee emp = new Employee();
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    log = -1;
                }
            }
            else
            {
                log = -3;
            }
            if (log == 0)
            {
                IList<ApiModel.MPproc_ListModel> ms = null;
                try
                {

                    ms = MopanDAL.MPproc_ListA(emp.EmplID.ToString(), emp.data, ygid);
                }
                catch (Exception)
                {
                    ms = new List<ApiModel.MPproc_ListModel>();
                    return Json(PlatformApi.getReturnDataInfo(-1, "参数错误", ms), JsonRequestBehavior.AllowGet);
                }
                if (ms.Count > 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", ms), JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作失败", ms), JsonRequestBehavior.AllowGet);
                }
            }
            else if (log == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""), JsonRequestBehavior.AllowGet);
            }
            else if (log == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""), JsonRequestBehavior.AllowGet);

            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""), JsonRequestBehavior.AllowGet);

            }
        }
        /// <summary>
        /// Closes the mpid entry through MopanDAL.MP_CloseMP. A positive result is success;
        /// anything else answers 200 with 操作失败. MP_Faqi's -3 message asks the user to close before
        /// publishing again.
        /// </summary>
        [HttpPost]
        public ActionResult MP_CloseMP(string token,string mpid)
        {

            int log = 0;
            Employee emp = new Employee();
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    log = -1;
                }
            }
            else
            {
                log = -3;
            }
            if (log == 0)
            {
                int ms = 0;
                try
                {
                   
                    ms = MopanDAL.MP_CloseMP(emp.EmplID.ToString(), emp.data,mpid);
                }
                catch (Exception)
                {
                    return Json(PlatformApi.getReturnDataInfo(-1, "参数错误", ms), JsonRequestBehavior.AllowGet);
                }
                if (ms > 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", ms), JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作失败", ms), JsonRequestBehavior.AllowGet);
                }
            }
            else if (log == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""), JsonRequestBehavior.AllowGet);
            }
            else if (log == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""), JsonRequestBehavior.AllowGet);

            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""), JsonRequestBehavior.AllowGet);

            }

        }
        /// <summary>
        /// Queries MPproc_Quanxian2 with only the caller's id and data. An empty result answers 200
        /// with 没有数据, and a non-empty one 200 with 查询成功.
        /// </summary>
        [HttpPost]
        public ActionResult MP_Quanxian2(string token)
        {

            int log = 0;
            Employee emp = new Employee();
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    log = -1;
                }
            }
            else
            {
                log = -3;
            }
            if (log == 0)
            {
                IList<ApiModel.MPproc_QuanxianModel2> ms = null;
                try
                {
                    ms = MopanDAL.MPproc_Quanxian2(emp.EmplID.ToString(), emp.data);
                }
                catch (Exception)
                {
                    ms = new List<ApiModel.MPproc_QuanxianModel2>();

                    return Json(PlatformApi.getReturnDataInfo(-1, "参数错误", ms), JsonRequestBehavior.AllowGet);
                }
                if (ms.Count == 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "没有数据", ms), JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "查询成功", ms), JsonRequestBehavior.AllowGet);
                }

            }
            else if (log == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""), JsonRequestBehavior.AllowGet);
            }
            else if (log == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""), JsonRequestBehavior.AllowGet);

            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""), JsonRequestBehavior.AllowGet);

            }
        }
        /// <summary>
        /// Returns MopanDAL.MP_Ygtj's integer for mpid as data with code 200 whatever its value, so
        /// zero or negative results are not treated as failures here.
        /// </summary>
        [HttpPost]
        public ActionResult MP_Ygtj(string token, string mpid)
        {

            int log = 0;
            Employee emp = new Employee();
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    log = -1;
                }
            }
            else
            {
                log = -3;
            }
            if (log == 0)
            {
                int ms = 0;
                try
                {
                    ms = MopanDAL.MP_Ygtj(emp.EmplID.ToString(), emp.data,mpid);
                }
                catch (Exception)
                {
                    return Json(PlatformApi.getReturnDataInfo(-1, "参数错误", ms), JsonRequestBehavior.AllowGet);
                }
                return Json(PlatformApi.getReturnDataInfo(200, "操作成功", ms), JsonRequestBehavior.AllowGet);
            }
            else if (log == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""), JsonRequestBehavior.AllowGet);
            }
            else if (log == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""), JsonRequestBehavior.AllowGet);

            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""), JsonRequestBehavior.AllowGet);

            }
        }
        /// <summary>
        /// Lists strings for lpid through MopanDAL.DDL_Lpdz. Unlike most actions here, it passes
        /// only emp.data and not the caller's id, so the employee id plays no part in the query.
        /// DDL_Lpdy takes the same lpid plus a dz value.
        /// </summary>
        [HttpPost]
        public ActionResult DDL_Lpdz(string token, string lpid)
        {

            int log = 0;
            Employee emp = new Employee();
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    log = -1;
                }
            }
            else
            {
                log = -3;
            }
            if (log == 0)
            {
                IList<string> ms = null;
                try
                {

                    ms = MopanDAL.DDL_Lpdz(emp.data, lpid);
                }
                catch (Exception)
                {
                    ms = new List<string>();
                    return Json(PlatformApi.getReturnDataInfo(-1, "参数错误", ms), JsonRequestBehavior.AllowGet);
                }
                if (ms.Count == 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "没有数据", ms), JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "查询成功", ms), JsonRequestBehavior.AllowGet);
                }

            }
            else if (log == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""), JsonRequestBehavior.AllowGet);
            }
            else if (log == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""), JsonRequestBehavior.AllowGet);

            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""), JsonRequestBehavior.AllowGet);

            }
        }
        /// <summary>
        /// Returns MP_Count's integer for mpid with 200 查询成功 for any value. A DAL exception answers
        /// -1 with data 0.
        /// </summary>
        [HttpPost]
        public ActionResult MP_Count(string token, string mpid)
        {

            int log = 0;
            Employee emp = new Employee();
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    log = -1;
                }
            }
            else
            {
                log = -3;
            }
            if (log == 0)
            {
                int ms = 0;
                try
                {

                    
                    ms = MopanDAL.MP_Count(emp.EmplID.ToString(), emp.data, mpid);
                }
                catch (Exception)
                {
                    ms = 0;
                    return Json(PlatformApi.getReturnDataInfo(-1, "参数错误", ms), JsonRequestBehavior.AllowGet);
                }
                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", ms), JsonRequestBehavior.AllowGet);

            }
            else if (log == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""), JsonRequestBehavior.AllowGet);
            }
            else if (log == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""), JsonRequestBehavior.AllowGet);

            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""), JsonRequestBehavior.AllowGet);

            }
        }
        /// <summary>
        /// Runs DDL_Lpdz's kind of lookup narrowed by a dz value, again passing emp.data without
        /// the caller's id. An empty list answers 200 with 没有数据.
        /// </summary>
        [HttpPost]
        public ActionResult DDL_Lpdy(string token, string lpid,String dz)
        {

            int log = 0;
            Employee emp = new Employee();
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    log = -1;
                }
            }
            else
            {
                log = -3;
            }
            if (log == 0)
            {
                IList<string> ms=null;
                try
                {
                    ms = MopanDAL.DDL_Lpdy(emp.data, lpid,dz);
                }
                catch (Exception)
                {
                    ms = new List<string>();
                    return Json(PlatformApi.getReturnDataInfo(-1, "参数错误", ms), JsonRequestBehavior.AllowGet);
                }
                if (ms.Count == 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "没有数据", ms), JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "查询成功", ms), JsonRequestBehavior.AllowGet);
                }

            }
            else if (log == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""), JsonRequestBehavior.AllowGet);
            }
            else if (log == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""), JsonRequestBehavior.AllowGet);

            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""), JsonRequestBehavior.AllowGet);

            }
        }
    }
}
