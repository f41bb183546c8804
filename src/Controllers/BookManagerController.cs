/*
 * Serves list and statistics data from BookManagerDAL to a client through POST actions that share
 * one pipeline: check the global SettingController.isStop switch, turn the token into an Employee,
 * and query the DAL only when both steps succeed, using that employee's ID and em.data. The
 * outcome travels as an integer flag (0 success, -1 token could not be read, -3 service stopped),
 * which goes to PlatformApi.getReturnData with an anonymous payload of list, count and a fixed
 * page index. Three actions also attach two waiting counters from CommonDAL.getMinWaitingNum. The
 * two statistics actions fill in an employee or department scope when the caller leaves it at
 * zero.
 */
using ApiModel;
using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace EvneTix.Controllers
{
    /// <summary>
    /// Each action is independent and keeps no state between calls; the only shared input is the
    /// static SettingController.isStop read at the start of every request.
    /// </summary>
    public class BookManagerController : Controller
    {
        [HttpPost]
        /// <summary>
        /// 获取缩略列表
        /// </summary>
        /// <returns></returns>
        public ActionResult getBookList(string token)
        {
            // Status code handed to getReturnData: stays 0 on success, becomes -1 when the token
            // cannot be deserialized, and -3 when isStop is anything other than "0".
            int flags = 0;
            Employee em = new Employee();
            // Only the exact string "0" lets a request through; any other value, including null,
            // reports -3 without touching the token.
            if (SettingController.isStop == "0")
            {
                //token序列化
                try
                {
                    em = tool.deSerializerModel(token);
                }
                catch
                {
                    // Any exception from deserialization is swallowed and reported only as -1, so
                    // the client gets a status code rather than an error page.
                    flags = -1;
                }
            }
            else
            {
                //程序升级中
                flags = -3;
            }
            // Empty defaults keep the payload shape the same on failure: dataCount 0, an empty
            // dataList and zeroed counters.
            List<BookListModel> dclist = new List<BookListModel>();
            GuanliNum_ZC result = new GuanliNum_ZC();
            if (flags == 0)
            {
                //获取提示数
                MineWaitNumModel model = CommonDAL.getMinWaitingNum(em.EmplID, 1, em.DutyName, em.data);
                // Only the two counters YYGLNum and YYSPNum are copied from the MineWaitNumModel
                // into the GuanliNum_ZC sent back as otherCount.
                result.YYGLNum = model.YYGLNum;
                result.YYSPNum = model.YYSPNum;
                dclist = BookManagerDAL.getBookList(em.EmplID, em.data);
            }
            // pageIndex is always 1 because the whole list is returned in one response; dataCount
            // is simply the list length.
            return Json(PlatformApi.getReturnData(flags, new
            {
                dataCount = dclist.Count(),
                dataList = dclist,
                pageIndex = 1,
                otherCount = result
            }, ""));
        }

        /// <summary>
        /// Same pipeline as getBookList, except the list comes from BookManagerDAL.getSpList and
        /// kind is passed to it without any checking here.
        /// </summary>
        [HttpPost]
        /// <summary>
        /// 获取缩略列表
        /// 预约看房->yf
        /// 预约转戴看->zf
        /// 大客户报备->yf
        /// 转戴看审核列表
        /// </summary>
        /// <returns></returns>
        public ActionResult getBookManagerList(string token, int kind)
        {
            int flags = 0;
            Employee em = new Employee();
            if (SettingController.isStop == "0")
            {
                //token序列化
                try
                {
                    em = tool.deSerializerModel(token);
                }
                catch
                {
                    flags = -1;
                }
            }
            else
            {
                //程序升级中
                flags = -3;
            }
            List<SpListModel> dclist = new List<SpListModel>();
            GuanliNum_ZC result = new GuanliNum_ZC();
            if (flags == 0)
            {
                //获取提示数
                MineWaitNumModel model = CommonDAL.getMinWaitingNum(em.EmplID, 1, em.DutyName, em.data);
                result.YYGLNum = model.YYGLNum;
                result.YYSPNum = model.YYSPNum;
                dclist = BookManagerDAL.getSpList(em.EmplID, kind, em.data);
            }
            return Json(PlatformApi.getReturnData(flags, new
            {
                dataCount = dclist.Count(),
                dataList = dclist,
                pageIndex = 1,
                otherCount = result
            }, ""));
        }

        /// <summary>
        /// Statistics list for a date range; startDate and endDate are passed to the DAL as the raw
        /// strings received.
        /// </summary>
        [HttpPost]
        /// <summary>
        /// 预约统计
        /// </summary>
        /// <param name="token"></param>
        /// <param name="empOrDept"></param>
        /// <param name="edid"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public ActionResult getTjList(string token, int empOrDept, int edid, string startDate, string endDate)
        {
            int flags = 0;
            Employee em = new Employee();
            if (SettingController.isStop == "0")
            {
                //token序列化
                try
                {
                    em = tool.deSerializerModel(token);
                }
                catch
                {
                    flags = -1;
                }
            }
            else
            {
                //程序升级中
                flags = -3;
            }
            // If either empOrDept or edid is 0, both are replaced, so a partial scope is never
            // kept. Example: empOrDept=2, edid=0 becomes empOrDept=1, edid=EmplID for a user whose
            // DutyName contains "员工", otherwise empOrDept=2, edid=DeptID.
            if (empOrDept == 0 || edid == 0)
            {
                // The choice is a substring test on DutyName, so any duty title containing "员工"
                // counts as a single employee and is scoped to that person's own ID.
                if (em.DutyName.IndexOf("员工") > -1)
                {
                    empOrDept = 1;
                    edid = em.EmplID;
                }
                else
                {
                    empOrDept = 2;
                    edid = em.DeptID;
                }
            }
            List<TjListModel> dclist = new List<TjListModel>();
            GuanliNum_ZC result = new GuanliNum_ZC();
            if (flags == 0)
            {
                //获取提示数
                MineWaitNumModel model = CommonDAL.getMinWaitingNum(em.EmplID, 1, em.DutyName, em.data);
                result.YYGLNum = model.YYGLNum;
                result.YYSPNum = model.YYSPNum;
                dclist = BookManagerDAL.getTjList(em.EmplID, empOrDept, edid, startDate, endDate, em.data);
            }
            return Json(PlatformApi.getReturnData(flags, new
            {
                dataCount = dclist.Count(),
                dataList = dclist,
                pageIndex = 1,
                otherCount = result
            }, ""));
        }

        /// <summary>
        /// Detail rows behind one statistics cell; takes the same scope defaults as getTjList plus
        /// a status label and kind, and returns no counters.
        /// </summary>
        [HttpPost]
        /// <summary>
        /// 获取统计详细
        /// </summary>
        /// <param name="token"></param>
        /// <param name="empOrDept"></param>
        /// <param name="edid"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="statu">审核状态</param>
        /// <returns></returns>
        public ActionResult getTjDetail(string token, int empOrDept, int edid, string startDate, string endDate, string statu, int kind)
        {
            int flags = 0;
            Employee em = new Employee();
            if (SettingController.isStop == "0")
            {
                //token序列化
                try
                {
                    em = tool.deSerializerModel(token);
                }
                catch
                {
                    flags = -1;
                }
            }
            else
            {
                //程序升级中
                flags = -3;
            }
            if (empOrDept == 0 || edid == 0)
            {
                if (em.DutyName.IndexOf("员工") > -1)
                {
                    empOrDept = 1;
                    edid = em.EmplID;
                }
                else
                {
                    empOrDept = 2;
                    edid = em.DeptID;
                }
            }
            List<TjDetailModel> dclist = new List<TjDetailModel>();
            if (flags == 0)
            {
                int si;
                // Turns the status label into the numeric code the DAL expects: "已审核"→2, "未处理"→3,
                // "已实现"→4, "未实现"→5.
                switch (statu)
                {
                    case "已审核":
                        si = 2;
                        break;
                    case "未处理":
                        si = 3;
                        break;
                    case "已实现":
                        si = 4;
                        break;
                    case "未实现":
                        si = 5;
                        break;
                    default:
                        // Any other label, including an empty or null statu, falls through to 1.
                        si = 1;
                        break;
                }
                dclist = BookManagerDAL.getTjDetail(em.EmplID, empOrDept, edid, startDate, endDate, si, kind, em.data);
            }
            // Unlike the other actions, the payload has no otherCount field.
            return Json(PlatformApi.getReturnData(flags, new
            {
                dataCount = dclist.Count(),
                dataList = dclist,
                pageIndex = 1
            }, ""));
        }
    }
}
