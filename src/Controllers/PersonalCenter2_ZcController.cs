/*
 * Provides JSON actions for maintenance records and house surveys, called with a serialized token
 * rather than a session. Each action runs the same gate first: the shared isStop flag sets code
 * -3, and a token that fails to deserialize into an Employee sets -1. Only code 0 reaches the data
 * layer. Every data call receives the employee's data value, and most pass EmplID as well.
 * Responses are wrapped by PlatformApi.getReturnDataInfo with 200 for success or 100 plus a
 * message. Detail instead passes its raw code to getReturnData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;

namespace EvneTix.Controllers
{
    /// <summary>
    /// Every action is POST-only, but each sets JsonRequestBehavior.AllowGet on its result.
    /// </summary>
    public class PersonalCenter2_ZCController : Controller
    {
        /// <summary>
        /// 我的维修
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Manager(string empid, string deptid, string token, string nowpage = "1", string seekind = "2", string firstLoad = "1")
        {
            // 0 means continue, -1 means the token could not be read, and -3 means maintenance
            // mode.
            int returncode = 0;

            Employee emp = new Employee();
            // The maintenance check comes first, so the token is not read at all while the flag is
            // set.
            if (SettingController.isStop != "0")
            {
                returncode = -3;

            }
            else
            {
                try
                {
                    // Any exception here is caught and becomes -1, and emp keeps its blank new
                    // instance.
                    emp = tool.deSerializerModel(token);

                }
                catch (Exception ex)
                {
                    returncode = -1;
                }
            }
            #region
            int recCount;
            if (returncode == 0)
            {
                // empid, deptid and nowpage are parsed with Convert.ToInt32 outside the try, so
                // non-numeric text throws here and is not caught. Both the posted empid and the
                // token's EmplID go to the query.
                IList<ServiceModel> data = ServiceDAL.getServiceList(Convert.ToInt32(empid), Convert.ToInt32(deptid), 2, 1, 20, Convert.ToInt32(nowpage), out recCount,emp.EmplID,emp.data);
                // Pairs the total row count from recCount with the page of rows, so the client can
                // work out paging.
                TotalRows<int, IList<ServiceModel>> m = new TotalRows<int, IList<ServiceModel>>(recCount, data);
                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", m), JsonRequestBehavior.AllowGet);
            }
            else if (returncode == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""), JsonRequestBehavior.AllowGet);
            }
            else if (returncode == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""), JsonRequestBehavior.AllowGet);
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""), JsonRequestBehavior.AllowGet);
            }
            #endregion

        }
        /// <summary>
        /// 服务详情
        /// </summary>
        /// <param name="fuwuid"></param>
        /// <param name="kind"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Detail(string fuwuid, string kind,  string token)
        {
            // Unlike its sibling actions, Detail does not branch on the code: it always builds a
            // result and sends the code with it.
            int returncode = 0;

            Employee emp = new Employee();
            if (SettingController.isStop != "0")
            {
                returncode = -3;

            }
            else
            {
                try
                {
                    emp = tool.deSerializerModel(token);

                }
                catch (Exception ex)
                {
                    returncode = -1;
                }
            }
            // Empty defaults let a rejected request still return a wrapper holding kind, an empty
            // list and a blank model.
            IList<ServiceProcessModel> list = new List<ServiceProcessModel>();
            ServiceDetailModel model = new ServiceDetailModel();
            if (returncode == 0)
            {
                // The list of process steps comes back through the out parameter, and the detail
                // comes back as the return value.
                model = ServiceDAL.getServiceDetail(Convert.ToInt32(fuwuid), kind, out list,emp.data);
            }
            KindListDetail<string, IList<ServiceProcessModel>, ServiceDetailModel> v = new KindListDetail<string, IList<ServiceProcessModel>, ServiceDetailModel>(kind, list, model);
            // The client gets 0, -1 or -3 as the code, not the 200/100 used elsewhere.
            return Json(PlatformApi.getReturnData(returncode, v, ""), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 房屋勘察列表
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult HouseKcList(string token)
        {
            int returncode = 0;

            Employee emp = new Employee();
            if (SettingController.isStop != "0")
            {
                returncode = -3;

            }
            else
            {
                try
                {
                    emp = tool.deSerializerModel(token);

                }
                catch (Exception ex)
                {
                    returncode = -1;
                }
            }


            if (returncode == 0)
            {

                IList<HouseKCListModel> data = new List<HouseKCListModel>();
                string cityname = CommonDAL.getCompanyInfo("城市", emp.data);
                string comname = CommonDAL.getCompanyInfo("公司名称", emp.data);
                // The data layer builds the list from the token's EmplID; no id from the request
                // is used.
                data = CommonDAL.getHouseKCList(emp.EmplID, 1, emp.data);

                
                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", data), JsonRequestBehavior.AllowGet);
            }
            else if (returncode == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""), JsonRequestBehavior.AllowGet);
            }
            else if (returncode == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""), JsonRequestBehavior.AllowGet);
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""), JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// 删除勘察
        /// </summary>
        /// <param name="kcid"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult DelHouseKc(string token, string houseid, string kcid)
        {
            int returncode = 0;

            Employee emp = new Employee();
            if (SettingController.isStop != "0")
            {
                returncode = -3;

            }
            else
            {
                try
                {
                    emp = tool.deSerializerModel(token);

                }
                catch (Exception ex)
                {
                    returncode = -1;
                }
            }


            if (returncode == 0)
            {

                // Success means at least one affected row. A count of 0 is reported as bad
                // parameters, and non-numeric houseid or kcid throws before the call.
                if (CommonDAL.deleteHouseKC(emp.EmplID, Convert.ToInt32(houseid), Convert.ToInt32(kcid),emp.data) > 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "删除成功", ""), JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "参数传入有误", ""), JsonRequestBehavior.AllowGet);
                }
            }
            else if (returncode == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""), JsonRequestBehavior.AllowGet);
            }
            else if (returncode == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""), JsonRequestBehavior.AllowGet);
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""), JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// 房屋勘察详情
        /// </summary>
        /// <param name="kcid"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult KcDetail(string kcid, string token)
        {
            int returncode = 0;

            Employee emp = new Employee();
            if (SettingController.isStop != "0")
            {
                returncode = -3;

            }
            else
            {
                try
                {
                    emp = tool.deSerializerModel(token);

                }
                catch (Exception ex)
                {
                    returncode = -1;
                }
            }
            if (returncode == 0)
            {
                // A non-empty Ftp gets a leading slash, and an empty one stays empty. For example,
                // Ftp "files" and kcid 12 give "/files/HouseKC/12/1.png", while an empty Ftp gives
                // "/HouseKC/12/1.png".
                string ftp = emp.Ftp;
                if (!string.IsNullOrEmpty(emp.Ftp))
                {
                    ftp = "/" + emp.Ftp;
                }
                HouseKCDetailModel model = CommonDAL.getHouseKCDetail(kcid,emp.data);
                if (model != null)
                {
                    // The id is set from the requested kcid, so the image path below always uses
                    // the id the client asked for.
                    model.HouseKcID = Convert.ToInt32(kcid);
                    // For the "LSHJ" version, the prefix is replaced, so the path becomes
                    // "/kcpic/HouseKC/12/1.png" whatever Ftp holds.
                    if(Common.Getversion(emp.data).Equals("LSHJ"))
                    {
                        ftp = "/kcpic";
                    }
                    UrlDetail<string, HouseKCDetailModel> m = new UrlDetail<string, HouseKCDetailModel>(ftp + "/HouseKC/" + model.HouseKcID + "/1.png", model);
                    return Json(PlatformApi.getReturnDataInfo(200, "查询成功", m), JsonRequestBehavior.AllowGet);
                }
                else
                {
                    // A missing survey still returns 200, but with an empty string in place of the
                    // model.
                    return Json(PlatformApi.getReturnDataInfo(200, "查询成功",""), JsonRequestBehavior.AllowGet);
                }
            }
            else if (returncode == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""), JsonRequestBehavior.AllowGet);
            }
            else if (returncode == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""), JsonRequestBehavior.AllowGet);
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""), JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// 修改勘察
        /// </summary>
        /// <param name="token"></param>
        /// <param name="houseid"></param>
        /// <param name="kcid"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Perfect(string token, string houseid, string kcid, string content)
        {
            int returncode = 0;

            Employee emp = new Employee();
            if (SettingController.isStop != "0")
            {
                returncode = -3;

            }
            else
            {
                try
                {
                    emp = tool.deSerializerModel(token);

                }
                catch (Exception ex)
                {
                    returncode = -1;
                }
            }
            if (returncode == 0)
            {
                // type is filled by the update's out parameter and chooses the response.
                int type = 0;
                // The length is checked before spaces are removed, so spaces count toward the
                // 20-character minimum.
                if (content.Length < 20)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "勘察内容不低于20个字", ""), JsonRequestBehavior.AllowGet);
                }
                int lxchar = 0;
                // Only the ordinary space character is removed; tabs and other whitespace stay in
                // place.
                char[] arrCharts = content.Replace(" ", "").ToCharArray();
                // The bound Count()-2 keeps i+2 inside the array, and text shorter than 3
                // characters skips the loop. For example, "aab bb" becomes "aabbb", which matches
                // at i=2 and is rejected.
                for (int i = 0; i < arrCharts.Count() - 2; i++)
                {
                    if (arrCharts[i] == arrCharts[i + 1] && arrCharts[i] == arrCharts[i + 2])
                    {
                        lxchar++;
                    }
                }
                // A single run of three identical characters is enough to reject the content.
                if (lxchar != 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "勘察内容不能连续重复", ""), JsonRequestBehavior.AllowGet);
                }
                CustGJDAL.updateHouseKc(emp.EmplID, Convert.ToInt32(houseid), Convert.ToInt32(kcid), content,emp.data,out type);





                // -1 and -2 are rejected with their own messages, and any other value, including
                // 0, reports success.
                if (type == -1)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "照片保存10分钟后才能提交勘察", ""), JsonRequestBehavior.AllowGet);
                }
                if (type == -2)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "提交失败，可能已经提交过了", ""), JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "修改成功", ""), JsonRequestBehavior.AllowGet);
                }
            }
            else if (returncode == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""), JsonRequestBehavior.AllowGet);
            }
            else if (returncode == -3)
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
