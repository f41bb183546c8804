/*
 * Handles four JSON actions over YuyueEditDAL, each behind the same gate. SettingController.isStop
 * must be "0" and the token must deserialize into an Employee; otherwise a status 100 message is
 * returned without calling the DAL. The detail action picks a DAL overload from the version string
 * Common.Getversion derives from the employee's data, then reshapes each returned model. The write
 * actions map the DAL's integer result to a status and message, with positive values meaning
 * success. The AppSettings values telhide and isCreateRCode change what the detail reply contains
 * and what the audit action stores.
 */
using ApiModel;
using GJL.APP.Compoent;
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using System.Web;
using Microsoft.Net.Helper;
using System.Configuration;
using GJL.APP.Domain;


namespace EvneTix.Controllers
{
    public class YyMake_ZCController : Controller
    {
        #region 预约详情
        public ActionResult Yuyuexiangqing(string yyid, string type, string ca, string token)
        {
            // sendmsg holds the gate outcome: 0 continues, -1 means the token failed to
            // deserialize, and -3 means isStop was not "0".
            var sendmsg = 0;
            Employee empl = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    empl = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    sendmsg = -1;
                }
            }
            else
            {
                sendmsg = -3;
            }
            if (sendmsg == 0)
            {
                IList<YyxqModel> models = null;
                // The version is computed before the try block, so an exception from Getversion
                // propagates instead of becoming a status 100 reply.
                string v = Common.Getversion(empl.data);
                try
                {
                    // Only the "LSHJ" version passes EmplID to the DAL; every other version calls
                    // the overload without it.
                    if (v == "LSHJ")
                    {
                        models = YuyueEditDAL.Yuyuexiangqing(yyid, type, ca, empl.EmplID.ToString(), empl.data);
                    }
                    else
                    {
                        models = YuyueEditDAL.Yuyuexiangqing(yyid, type, ca, empl.data);
                    }

                }
                catch (Exception ex)
                {
                    // A DAL failure replies with an empty list and the exception message under
                    // status 100.
                    models = new List<YyxqModel>();
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, models));
                }
                // An empty result still returns status 200, differing only in its message, so
                // clients must check the count or message.
                if (models.Count > 0)
                {
                    for (int i = 0; i < models.Count; i++)
                    {
                        // A null bookMoney is replaced by an empty string so the JSON field is
                        // never null.
                        if (models[i].bookMoney == null)
                        {
                            models[i].bookMoney = "";
                        }

                        // The same telhide setting is copied onto every model, so each record
                        // carries it to the client.
                        models[i].telhide = ConfigurationManager.AppSettings["telhide"].ToString();
                        List<string> Strs = new List<string>();
                        // houseInfo is split on commas, and empty pieces are dropped before being
                        // stored in Strs. For example, "A,,B," gives ["A","B"]. This loop runs
                        // outside the try, so a null houseInfo throws instead of producing a JSON
                        // error.
                        string[] openArr = models[i].houseInfo.Split(',');
                        for (int j = 0; j < openArr.Length; j++)
                        {
                            if (openArr[j] != "")
                            {
                                Strs.Add(openArr[j]);
                            }
                        }
                        models[i].Strs = Strs;
                    }
                    return Json(PlatformApi.getReturnDataInfo(200, "查询成功", models));
                }
                return Json(PlatformApi.getReturnDataInfo(200, "没有数据", models));
            }
            else if (sendmsg == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (sendmsg == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        #endregion

        #region 新增预约
        public ActionResult AddYuyue(string customerid, string houseid, string houseno, string houseinfo, string bookmoney, string type, string memo, string orderdate, string orderdatetimestart, string orderdatetimeend, string token)
        {
            var sendmsg = 0;
            Employee empl = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    empl = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    sendmsg = -1;
                }
            }
            else
            {
                sendmsg = -3;
            }
            if (sendmsg == 0)
            {
                int result = 0;
                try
                {
                    // EmplID is passed twice, first and twelfth, so both employee arguments of the
                    // DAL get the same id. The order date and start and end times are forwarded as
                    // strings without parsing here.
                    result = YuyueEditDAL.AddYuyue(empl.EmplID.ToString(), customerid, houseid, houseno, houseinfo, bookmoney, type, memo, orderdate, orderdatetimestart, orderdatetimeend, empl.EmplID.ToString(), empl.data);
                }
                catch (Exception ex)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, result));
                }
                // Positive results succeed. The results -3, -1 and -2 each get their own status
                // 100 message, and any other value, such as 0, gets the generic failure message.
                if (result > 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", result));
                }
                else
                {
                    if (result == -3)
                    {
                        return Json(PlatformApi.getReturnDataInfo(100, "只能预约今天以后的", result));
                    }
                    if (result == -1)
                    {
                        return Json(PlatformApi.getReturnDataInfo(100, "已经预约过了", result));
                    }
                    if (result == -2)
                    {
                        return Json(PlatformApi.getReturnDataInfo(100, "只能选择出售的房源", result));
                    }
                    return Json(PlatformApi.getReturnDataInfo(100, "新增预约失败", result));
                }
            }
            else if (sendmsg == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (sendmsg == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        #endregion

        #region 预约审批
        public ActionResult YuyueAudit(string yy, string yyid, string check, string te, string ca, string type, string token)
        {
            var sendmsg = 0;
            Employee empl = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    empl = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    sendmsg = -1;
                }
            }
            else
            {
                sendmsg = -3;
            }
            if (sendmsg == 0)
            {
                int result = 0;
                try
                {
                    // yy is rewritten only when type is "1" and the isCreateRCode setting is "1";
                    // otherwise it reaches the DAL unchanged.
                    if (type == "1" && ConfigurationManager.AppSettings["isCreateRCode"] == "1")
                    {
                        // check is compared with an exact literal, so any other value, including
                        // null, selects the second sentence. Either way the original yy is
                        // embedded inside 【】; for example, yy = "X" becomes a sentence containing
                        // 【X】.
                        if (check == "审批完成")
                        {
                            yy = "本人已通过【" + yy + "】方式和客户进行沟通，预约属实。";
                        }
                        else
                        {
                            yy = "本人通过【" + yy + "】方式和客户进行联系，但预约情况不明。";
                        }
                    }



                    result = YuyueEditDAL.YuyueAudit(yy, yyid, check, te, ca, type, empl.data);
                }
                catch (Exception ex)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, result));
                }
                // Non-positive results still return status 200 with a "no data" message, so only
                // the message and data tell success from nothing changed.
                if (result > 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", result));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "没有数据", result));
                }
            }
            else if (sendmsg == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (sendmsg == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        #endregion

        #region 预约二次签署
        public ActionResult Yyrqsy(string yyid, string syrq, string token, string zushou, string type)
        {
            var sendmsg = 0;
            Employee empl = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    empl = GJL.APP.Compoent.tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    sendmsg = -1;
                }
            }
            else
            {
                sendmsg = -3;
            }
            if (sendmsg == 0)
            {
                int result = 0;
                try
                {
                    // Yyrqsy passes no EmplID; the DAL receives yyid, syrq, the employee's data,
                    // zushou and type in that order.
                    result = YuyueEditDAL.Yyrqsy(yyid, syrq, empl.data, zushou, type);
                }
                catch (Exception ex)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, result));
                }
                // As in YuyueAudit, a zero or negative result is reported under status 200 rather
                // than as an error status.
                if (result > 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", result));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "没有数据", result));
                }
            }
            else if (sendmsg == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (sendmsg == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        #endregion
    }
}
