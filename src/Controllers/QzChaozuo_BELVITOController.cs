/*
 * Serves JSON endpoints that record, list, summarise and delete entries for the signed-in
 * employee. Every action first checks that SettingController.isStop is "0" and, if so, turns the
 * token into an Employee with tool.deSerializerModel. It then passes the employee's EmplID and
 * data, plus the request parameters, to the matching AddQuanzhengDAL method. Each outcome is
 * wrapped by PlatformApi.getReturnDataInfo, with code 200 for success and 100 for every failure.
 */
using ApiModel;
using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using EvneTix.Models;

namespace EvneTix.Controllers
{
    public class QzChaozuo_BELVITOController : Controller
    {
        /// <summary>
        ///新增券证
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public ActionResult AddQuanzheng(string token, string chaozuoxiangmu = "", string buy = "", string sell = "", string wydz = "")
        {
            // Status for the gate below: 0 lets the request through, -1 means the token could not
            // be read, and -3 means the system is stopped.
            int result = 0; 
            // Starts as a fresh Employee so it is never null, but its fields are only used when
            // result is still 0, after the token has been read.
            Employee em = new Employee();
            // The string comparison means any other value, including null, blocks the request
            // before the token is touched.
            if (SettingController.isStop == "0")
            {
                try
                {
                     // Any exception thrown while reading the token is swallowed and mapped to -1,
                     // so the client gets only the login-data message and never the exception
                     // detail.
                     em = tool.deSerializerModel(token);
                }
                catch
                {
                    result = -1; 
                }
            }
            else { result = -3; }
            if (result == 0)
            {
                // The return value is read as a count: above 0 is success, while 0 or a negative
                // value gives the retry message. This call sits outside any try block, so an
                // exception here leaves the action.
                if (GJL.APP.Compoent.AddQuanzhengDAL.AddQuanzheng(em.EmplID,em.EmplName,chaozuoxiangmu,buy,sell,wydz,em.data )>0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", ""));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "操作失误请重试", ""));
                }
            }
            else if (result == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (result == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100,"身份验证失效" , ""));
            }
           
        }
        /// <summary>
        /// 获取合同列表
        /// </summary>
        /// <param name="token"></param>
        /// <param name="nowpage"></param>
        /// <returns></returns>
        public ActionResult ContractList(string token, int nowpage, string like="")
        {
            // Same gate as AddQuanzheng: 0 continues, -1 means the token failed to read, -3 means
            // the system is stopped.
            int result = 0;
            Employee em = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    em = tool.deSerializerModel(token);
                }
                catch
                {
                    result = -1;
                }
            }
            else { result = -3; }
            if (result == 0)
            {
                IList<ContractModel> list = null;
                try
                {
                    // The page number and the like text, which is an empty string when omitted,
                    // are passed through unchanged together with the employee's data.
                    list = GJL.APP.Compoent.AddQuanzhengDAL.ContractList(nowpage, em.data, like);
                }
                catch (Exception ex)
                {
                    // On failure an empty list replaces the null, so the response still carries a
                    // list, with the exception message as its text.
                    list = new List<ContractModel>();
                    return Json(PlatformApi.getReturnDataInfo(100,  ex.Message, list));
                }
                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", list));
            }
            else if (result == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (result == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        /// <summary>
        /// 券证统计详情
        /// </summary>
        /// <param name="token"></param>
        /// <param name="ename"></param>
        /// <returns></returns>
        public ActionResult Qztjdetail(string token,string begintime,string endtime, string ename="")
        {
            // Same three-way gate as the other actions in this controller.
            int result = 0;
            Employee em = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    em = tool.deSerializerModel(token);
                }
                catch
                {
                    result = -1;
                }
            }
            else { result = -3; }
            if (result == 0)
            {
                List<string> counts = null;
                try
                {
                    // EmplID goes to the DAL as a string, and begintime and endtime are passed as
                    // raw strings with no parsing or checks here. ename defaults to an empty
                    // string.
                    counts = GJL.APP.Compoent.AddQuanzhengDAL.Qztjdetail(em.EmplID.ToString(),em.data, begintime,endtime,ename);
                }
                catch (Exception ex)
                {
                    // The error response keeps the same data shape as success by sending an empty
                    // string list.
                    counts = new List<string>();
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, counts));
                }
                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", counts));
            }
            else if (result == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (result == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试",""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100,"身份验证失效", ""));
            }
        }
        /// <summary>
        /// 券证记录
        /// </summary>
        /// <param name="token"></param>
        /// <param name="begintime"></param>
        /// <param name="endtime"></param>
        public ActionResult Qzrzjl(string token, string begintime, string endtime)
        {
            // Same three-way gate as the other actions in this controller.
            int result = 0;
            Employee em = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    em = tool.deSerializerModel(token);
                }
                catch
                {
                    result = -1;
                }
            }
            else { result = -3; }
            if (result == 0)
            {
                IList<ApiModel.QzrzjlModel> list = null;
                try
                {
                    // The employee id as a string, the employee's data and the two raw time
                    // strings make up the whole query input.
                    list = GJL.APP.Compoent.AddQuanzhengDAL.Qzrzjl(em.EmplID.ToString(), em.data, begintime, endtime);
                }
                catch (Exception ex)
                {
                    // An empty list stands in for the failed result, and the exception message
                    // becomes the response text.
                    list = new List<ApiModel.QzrzjlModel>();
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, list));
                }
                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", list));
            }
            else if (result == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (result == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试",""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        /// <summary>
        /// 删除券证
        /// </summary>
        /// <param name="token"></param>
        /// <param name="qzid"></param>
        public ActionResult Delqzrz(string token, int qzid)
        {
            // Same three-way gate as the other actions in this controller.
            int result = 0;
            Employee em = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    em = tool.deSerializerModel(token);
                }
                catch
                {
                    result = -1;
                }
            }
            else { result = -3; }
            if (result == 0)
            {
                int count = 0;
                try
                {
                    // qzid is converted to a string for the DAL, and the returned count is the
                    // number of records it reports as removed.
                    count = GJL.APP.Compoent.AddQuanzhengDAL.Delqzrz(em.EmplID.ToString(), em.data, qzid.ToString());
                    // Example: a count of 1 gives code 200 with data 1. A count of 0 means nothing
                    // was deleted and is answered with the same-day-only message and data 0.
                    if (count>0)
                    {
                        return Json(PlatformApi.getReturnDataInfo(200, "操作成功", count));
                    }
                    else
                    {
                        return Json(PlatformApi.getReturnDataInfo(100, "只能删除当日的记录", count));
                    }
                }
                catch (Exception)
                {
                    // Any exception from the delete, whatever its cause, gets the parameter-error
                    // message with data 0, and its detail is dropped.
                    return Json(PlatformApi.getReturnDataInfo(100, "参数有误", 0));
                }
                
            }
            else if (result == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (result == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试",""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
    }
}
