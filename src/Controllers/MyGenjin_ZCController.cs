/*
 * Serves one POST action that, after the same isStop and token gate used by the other controllers,
 * loads the task list, counts and summary info for a gid through CustGJRenwuDAL.loadGenjinRewu. It
 * optionally keeps only tasks of one RwMode and returns the three results together as JSON.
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
    public class MyGenjin_ZCController : Controller
    {
        /// <summary>
        /// 查询跟进任务
        /// </summary>
        [HttpPost]
        public ActionResult GenjinRenwu(string token, string gid, Int32 gjkind, string rwmode = "3")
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
                IList<CustGJRenwuModel> genjinRenwuList = null;
                GenjinNumModel genjinNum = new GenjinNumModel();
                GjInfo gjInfo = new GjInfo(); 
                IList<CustGJRenwuModel> NewgenjinRenwuList = new List<CustGJRenwuModel>();
                try
                {

                    // gid is converted with Convert.ToInt32, so a null gid becomes 0, while a
                    // non-numeric one throws FormatException and takes the 参数传入有误 branch.
                    // genjinNum and gjInfo are filled through out parameters.
                    genjinRenwuList = CustGJRenwuDAL.loadGenjinRewu(
                        emp.EmplID
                        , Convert.ToInt32(gid)
                        , gjkind
                        , out genjinNum
                        , out gjInfo
                        , emp.data);
              

                    // rwmode "3" (the default) returns the list unchanged. Any other value keeps
                    // only tasks whose RwMode.ToString() equals it exactly; for example, rwmode
                    // "1" keeps tasks whose RwMode prints as 1.
                    if (rwmode == "3")
                    {
                        NewgenjinRenwuList = genjinRenwuList;
                    }
                    else
                    {
                        for (int i = 0; i < genjinRenwuList.Count; i++)
                        {
                            if (genjinRenwuList[i].RwMode.ToString() == rwmode)
                            {
                                NewgenjinRenwuList.Add(genjinRenwuList[i]);
                            }
                        }
                    }

                    // Null DealType and HouseUse are turned into empty strings, so the JSON
                    // carries "" rather than null for them.
                    gjInfo.DealType = gjInfo.DealType == null ? "" : gjInfo.DealType;
                    gjInfo.HouseUse = gjInfo.HouseUse == null ? "" : gjInfo.HouseUse;

                }
                catch (Exception e)
                {
                    genjinRenwuList = new List<CustGJRenwuModel>();
                    genjinNum = new GenjinNumModel();
                    gjInfo = new GjInfo();
                    var data = new { genjinNum, NewgenjinRenwuList, gjInfo };
                    return Json(PlatformApi.getReturnDataInfo(100, "参数传入有误", data), JsonRequestBehavior.AllowGet);
                }
                // Anonymous-type member names come from the variable names, so renaming genjinNum,
                // NewgenjinRenwuList or gjInfo changes the JSON keys clients read.
                var datas = new { genjinNum, NewgenjinRenwuList, gjInfo };
                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", datas), JsonRequestBehavior.AllowGet);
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
