/*
 * Provides three POST actions, each running one Common.SelectRizhi_N query for the authenticated
 * caller and returning its rows as JSON, behind the same isStop and token gate as the other
 * controllers. They differ only in the query and the row type. All three answer 200 with rows and
 * 300 with 没有数据 for an empty list. When the query throws, they answer 100 with 参数有误, the same code
 * the gate failures use.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Data.SqlClient;
using GJL.APP.Compoent;
using GJL.APP.DBUtility;
using tool = GJL.APP.Compoent.tool;
using GJL.APP.Domain;
using Microsoft.Net.Helper;


namespace EvneTix.Controllers
{
    public class MyRizhi_ZCController : Controller
    {
        #region 【今日跟进】
        /// <summary>
        /// Only this action adds data of its own. It copies the caller's DeptName onto the first
        /// row before returning, so later rows keep whatever EmpDept the query gave them.
        /// </summary>
        [HttpPost]
        public ActionResult MyRizhi_ZC_1(string token)
        {
            // log is the gate's outcome: 0 lets the query run, -1 marks a token that failed to
            // deserialize, and -3 marks an isStop value other than "0".
            int log = 0;
            Employee emp = new Employee();
            // isStop is checked first, so while it is set the token is never deserialized.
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
                IList<ApiModel.Rizhi_ZC_1> ms = null;
                try
                {

                     // Only the id and data from the token reach the query. The DeptName used
                     // below is read from the same deserialized Employee.
                     ms = Common.SelectRizhi_1(emp.EmplID.ToString(), emp.data);
                }
                catch(Exception e)
                {
                    ms = new List<ApiModel.Rizhi_ZC_1>();
                    return Json(PlatformApi.getReturnDataInfo(100, "参数有误", ms), JsonRequestBehavior.AllowGet);
                }
                // The 300 code for an empty list differs from Mopan_ZCController, which answers
                // empty lists with 200.
                if (ms.Count > 0)
                {
                    ms[0].EmpDept = emp.DeptName;
                    return Json(PlatformApi.getReturnDataInfo(200, "查询成功", ms), JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(300, "没有数据", ms), JsonRequestBehavior.AllowGet);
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

        #endregion

        #region 【工作量】
        /// <summary>
        /// Runs Common.SelectRizhi_2 for the caller and returns its rows unchanged. Unlike
        /// MyRizhi_ZC_1, it adds no employee fields.
        /// </summary>
        [HttpPost]
        public ActionResult MyRizhi_ZC_2(string token)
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
                IList<ApiModel.Rizhi_ZC_2> ms = null;
                try
                {
                    ms = Common.SelectRizhi_2(emp.EmplID.ToString(), emp.data);
                }
                catch (Exception e)
                {
                    ms = new List<ApiModel.Rizhi_ZC_2>();
                    return Json(PlatformApi.getReturnDataInfo(100, "参数有误", ms), JsonRequestBehavior.AllowGet);
                }
                // An exception and an empty list are told apart by code: 100 for the catch and 300
                // here.
                if (ms.Count > 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "查询成功", ms), JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(300, "没有数据", ms), JsonRequestBehavior.AllowGet);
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
        #endregion
        #region 【新上房源】
        /// <summary>
        /// Runs Common.SelectRizhi_3 with the same id and data arguments and the same 200, 300 and
        /// 100 mapping as MyRizhi_ZC_2.
        /// </summary>
        [HttpPost]
        public ActionResult MyRizhi_ZC_3(string token)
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
                IList<ApiModel.Rizhi_ZC_3> ms = null;
                try
                {
                    ms = Common.SelectRizhi_3(emp.EmplID.ToString(), emp.data);
                }
                catch (Exception e)
                {
                    ms = new List<ApiModel.Rizhi_ZC_3>();
                    return Json(PlatformApi.getReturnDataInfo(100, "参数有误", ms), JsonRequestBehavior.AllowGet);
                }
                if (ms.Count > 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "查询成功", ms), JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(300, "没有数据", ms), JsonRequestBehavior.AllowGet);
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
        #endregion
    }
}
