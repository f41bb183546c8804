/*
 * Exposes five JSON actions that each run the same gate before calling XundianDAL. If
 * SettingController.isStop is "0", the token is deserialized into an Employee; otherwise the
 * request is refused with a status 100 message. A token that fails to deserialize also ends in
 * status 100, so the DAL is only reached with a decoded employee. Every reply is built by
 * PlatformApi.getReturnDataInfo from a status code, a message and a data payload, with 200 for
 * success. Addxd hands the DAL the whole Employee, while the other actions pass EmplID as a string
 * plus the employee's data field.
 */
using GJL.APP.Compoent;
using GJL.APP.DBUtility;
using GJL.APP.Domain;
using Microsoft.Net.Helper;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using ApiModel;

namespace EvneTix.Controllers
{
    public class Xuandian_ZCController : Controller
    {
        #region  增加巡店
        /// <summary>
        /// 增加巡店
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public ActionResult Addxd(string token,string more,string mdid,string mdname,string dizhi,string jingdu,string weidu)
        {
            // sendmsg records the gate outcome: 0 means continue to the DAL, -1 means the token
            // could not be deserialized, and -3 means isStop was not "0".
            var sendmsg = 0;
            // empl starts as an empty Employee so it is never null, but it is only read when
            // sendmsg is still 0.
            Employee empl = new Employee();
            // Any isStop value other than the exact string "0", including null, sets sendmsg to -3
            // and skips reading the token.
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
                // The DAL result is turned into a string and compared with "-2", "-1" and "1". Any
                // other value, such as "0" or "5", falls through to the status 1001 reply.
                string result = "0";
                try
                {
                    // Arguments reach the DAL in a different order from the action's parameters:
                    // jingdu, weidu, dizhi instead of dizhi, jingdu, weidu. Keep both orders in
                    // step if either signature changes.
                    result = GJL.APP.Compoent.XundianDAL.Addxd(empl, more, mdid, mdname, jingdu, weidu, dizhi).ToString();
                }
                catch (Exception)  //参数错误
                {
                    // When the DAL throws, result is still its initial "0", so "0" is the data
                    // sent back with status -1.
                    return Json(PlatformApi.getReturnDataInfo(-1, "参数错误", result));
                }
                if (result == "-2")
                {
                    // The "-2" and "-1" results both use status 100 and differ only in message, so
                    // clients tell them apart by message or by the returned result string.
                    return Json(PlatformApi.getReturnDataInfo(100, "墨盘已经关闭", result));
                }
                if (result == "-1")
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "请不要重复提交！", result));
                }
                if (result == "1")
                {
                    // Only a DAL result of exactly "1" counts as success; any other positive
                    // number gets status 1001.
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", result));
                }
                return Json(PlatformApi.getReturnDataInfo(1001, "参数错误", result));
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

        #region  巡店列表
        /// <summary>
        /// 巡店列表
        /// </summary>
        /// <returns></returns>
        public ActionResult Listxd(string token,string mdid="0", string begintime = "0", string endtime = "0")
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
                // mdid, begintime and endtime default to "0" when the client omits them and are
                // forwarded unchanged. Any meaning of "0", such as no filter, is decided inside
                // Listxz.
                IList<App_XundianModel> result = null;
                try
                {
                    result = GJL.APP.Compoent.XundianDAL.Listxz(empl.EmplID.ToString(),empl.data, begintime, endtime,mdid);
                }
                catch (Exception ex)
                {
                    // On failure the exception message becomes the reply message, and the data is
                    // an empty list rather than null so the payload keeps its list shape.
                    result = new List<App_XundianModel>();
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, result));
                }
                return Json(PlatformApi.getReturnDataInfo(200, "操作成功", result));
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
        #region  巡店详情
        /// <summary>
        /// 巡店详情
        /// </summary>
        /// <returns></returns>
        public ActionResult Detailxz(string token, string xdid)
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
                App_XundianModel result = null;
                try
                {
                    // xdid is passed through as received, together with the employee's id and
                    // data.
                    result = GJL.APP.Compoent.XundianDAL.Detailxd(empl.EmplID.ToString(), empl.data,xdid);
                }
                catch (Exception ex)
                {
                    // The error reply carries an empty App_XundianModel instead of null, matching
                    // the success payload's shape.
                    result = new App_XundianModel();
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, result));
                }
                return Json(PlatformApi.getReturnDataInfo(200, "操作成功", result));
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

        #region  删除巡店
        /// <summary>
        /// 删除巡店
        /// </summary>
        /// <returns></returns>
        public ActionResult Delxd(string token, string xdid)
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
                    // Delxd succeeds only when the DAL returns a positive count. A zero or
                    // negative count gives status 100. An exception also gives status 100, with
                    // its message and the initial result of 0.
                    result = GJL.APP.Compoent.XundianDAL.Delxd(empl.EmplID.ToString(), empl.data, xdid);
                }
                catch (Exception ex)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, result));
                }
                if (result > 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", result));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "操作失败", result));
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

        #region  门店选择
        /// <summary>
        /// 门店选择
        /// </summary>
        /// <param name="token"></param>
        /// <param name="mdname"></param>
        /// <returns></returns>
        public ActionResult Selectmd(string token, string mdname = "")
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
                IList<MendianDAL> result = null;
                try
                {
                    // mdname defaults to an empty string and is forwarded unchanged. The returned
                    // list is typed as MendianDAL elements and is sent as the payload.
                    result = GJL.APP.Compoent.XundianDAL.Selectmd(empl.EmplID.ToString(), empl.data,mdname);
                }
                catch (Exception ex)
                {
                    // As in the other list actions, a failure replies with an empty list and the
                    // exception message under status 100.
                    result = new List<MendianDAL>();
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, result));
                }
                return Json(PlatformApi.getReturnDataInfo(200, "操作成功", result));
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
