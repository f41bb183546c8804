/*
 * Provides JSON POST endpoints for focus house pushes: marking a push as read, listing focused
 * houses and department summaries, listing a manager's pushes, publishing a focus and reporting
 * push permission. Every action repeats one gate. When SettingController.isStop is "0" the token
 * is deserialized into an Employee, with a failure giving result -1. Any other isStop value gives
 * -3, and the FocusDAL call runs only while result is still 0. employee.data is passed to every
 * FocusDAL call. Each reply is built by PlatformApi.getReturnData from the result code, a payload
 * and a message. pubFocus and getFocusPower both read SettingController.time as a list of daily
 * windows and look for the one containing the current time.
 */
using ApiModel;
using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace EvneTix.Controllers
{
    public class FocusController : Controller
    {
        /// <summary>
        /// 推送消息已查看
        /// </summary>
        /// <param name="token"></param>
        /// <param name="focusid"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult HasLooked(string token, int focusid)
        {
            // Result codes used here: 0 success, -1 token could not be deserialized, -3 service
            // stopped; pubFocus adds -4 and -5.
            int result = 0;
            Employee employee = new Employee();
            // Only the exact string "0" lets a request through; any other value, null included,
            // yields -3.
            if (SettingController.isStop == "0")
            {
                try
                {
                    employee = tool.deSerializerModel(token);
                }
                catch
                {
                    // The exception is swallowed; employee stays the blank instance, but it is not
                    // used because result is no longer 0.
                    result = -1; //令牌无效
                }
            }
            else
            {
                result = -3;
            }
            if (result == 0)
            { 
                // The reply does not depend on what HasLooked returns; result stays 0 once the
                // token is accepted.
                FocusDAL.HasLooked(employee.EmplID, focusid, employee.data);
            }
            return Json(PlatformApi.getReturnData(result, "", ""));
        }
        

        /// <summary>
        /// 管理查看的聚焦房源列表（自己的聚焦房源表）
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult getFocusHouseList(string token)
        {
            int result = 0;
            Employee employee = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    employee = tool.deSerializerModel(token);
                }
                catch
                {
                    result = -1; //令牌无效
                }
            }
            else
            {
                result = -3;
            }
            // Starts as an empty list so a rejected request still serializes a list rather than
            // null.
            IList<HouseListModel> houselist = new List<HouseListModel>();
            if (result == 0)
            {
                // The list is narrowed by the caller's department, data and employee id, all taken
                // from the token.
                houselist = FocusDAL.getFocusHouseList(employee.DeptID, employee.data, employee.EmplID);
            }
            // The house list goes through PlatformApi.ConvertNullToEmptyInList before being
            // wrapped, as it also does in getJLHouseList.
            return Json(PlatformApi.getReturnData(result, PlatformApi.ConvertNullToEmptyInList(houselist), ""));
        }

        /// <summary>
        /// 获取部门聚焦统计列表
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult getSumDeptList(string token)
        {
            int result = 0;
            Employee employee = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    employee = tool.deSerializerModel(token);
                }
                catch
                {
                    result = -1; //令牌无效
                }
            }
            else
            {
                result = -3;
            }
            IList<SumDeptModel> deptList = new List<SumDeptModel>();
            if (result == 0)
            {
                // Summaries are keyed by the caller's own EmplID from the token.
                deptList = FocusDAL.getSumDeptList(employee.EmplID, employee.data);
            }
            return Json(PlatformApi.getReturnData(result, deptList, ""));
        }

        /// <summary>
        /// 获取部门指定经理指定时间范围的聚焦列表
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult getDeptPushList(string token, int emplId, string beginDate, string endDate)
        {
            int result = 0;
            Employee employee = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    employee = tool.deSerializerModel(token);
                }
                catch
                {
                    result = -1; //令牌无效
                }
            }
            else
            {
                result = -3;
            }
            IList<DeptPushModel> pushlist = new List<DeptPushModel>();
            if (result == 0)
            {
                // The manager is the emplId request argument; only employee.data comes from the
                // token. beginDate and endDate pass through as unparsed strings.
                pushlist = FocusDAL.getDeptPushList(emplId, employee.data, beginDate, endDate);
            }
            return Json(PlatformApi.getReturnData(result, pushlist, ""));
        }

        /// <summary>
        /// 获取部门指定经理指定日期的聚焦列表
        /// </summary>
        /// <param name="token"></param>
        /// <param name="emplId"></param>
        /// <param name="pushDate"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult getOneDayPushList(string token, int emplId, string pushDate)
        {
            int result = 0;
            Employee employee = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    employee = tool.deSerializerModel(token);
                }
                catch
                {
                    result = -1; //令牌无效
                }
            }
            else
            {
                result = -3;
            }
            IList<JLPushModel> pushlist = new List<JLPushModel>();
            if (result == 0)
            {
                // pushDate is handed to the DAL as the raw request string.
                pushlist = FocusDAL.getOneDayPushList(emplId, pushDate, employee.data);
            }
            return Json(PlatformApi.getReturnData(result, pushlist, ""));
        }

        /// <summary>
        /// 获取经理聚焦的房源列表
        /// </summary>
        /// <param name="token"></param>
        /// <param name="focusId"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult getJLHouseList(string token, int focusId)
        {
            int result = 0;
            Employee employee = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    employee = tool.deSerializerModel(token);
                }
                catch
                {
                    result = -1; //令牌无效
                }
            }
            else
            {
                result = -3;
            }
            IList<HouseListModel> pushlist = new List<HouseListModel>();
            if (result == 0)
            {
                // Combines the caller's EmplID with the focusId argument to pick one focus's
                // houses.
                pushlist = FocusDAL.getJLHouseList(employee.EmplID, employee.data, focusId);
            }
            return Json(PlatformApi.getReturnData(result, PlatformApi.ConvertNullToEmptyInList(pushlist),""));
        }

        /// <summary>
        /// 获取自己的聚焦列表
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult getJLFocusList(string token)
        {
            int result = 0;
            Employee employee = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    employee = tool.deSerializerModel(token);
                }
                catch
                {
                    result = -1; //令牌无效
                }
            }
            else
            {
                result = -3;
            }
            IList<JLPushModel> pushlist = new List<JLPushModel>();
            if (result == 0)
            {
                pushlist = FocusDAL.getJLFocusList(employee.EmplID, employee.data);
            }
            return Json(PlatformApi.getReturnData(result, pushlist, ""));
        }
        
        /// <summary>
        /// 发布聚焦房源
        /// </summary>
        /// <param name="token"></param>
        /// <param name="houseInfo"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult pubFocus(string token, string houseInfo)
        {
            int result = 0;
            Employee employee = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    employee = tool.deSerializerModel(token);
                }
                catch
                {
                    result = -1; //令牌无效
                }
            }
            else
            {
                result = -3;
            }
            string info = string.Empty;
            if (result == 0)
            {
                // time is split on '|' into windows and each window on '-' into two clock bounds
                // prefixed with today's date. For example "09:00-10:00|14:00-15:00" at 14:30 skips
                // the first and keeps "<today> 14:00" to "<today> 15:00".
                string[] timeParts = SettingController.time.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                string nowDate = DateTime.Now.ToString("yyyy-MM-dd");
                string begintime = string.Empty;
                string endtime = string.Empty;
                foreach (string timePart in timeParts)
                {
                    string[] bounds = timePart.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    // Parts that do not split into exactly two pieces are skipped. A non-matching
                    // window clears both bounds, so after the loop they are empty unless some
                    // window contains now, inclusive at both ends.
                    if (bounds.Length == 2)
                    {
                        begintime = nowDate + " " + bounds[0];
                        endtime = nowDate + " " + bounds[1];
                        // Convert.ToDateTime throws on a bound it cannot parse, and nothing here
                        // catches it.
                        if (DateTime.Now >= Convert.ToDateTime(begintime) && DateTime.Now <= Convert.ToDateTime(endtime))
                        {
                            break;
                        }
                        else
                        {
                            begintime = string.Empty;
                            endtime = string.Empty;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(begintime) && !string.IsNullOrEmpty(endtime))
                {
                    // pubFocus returns a positive value on success, mapped to 0; -2 means this
                    // window already has a focus (-5 with a message); anything else becomes -4.
                    result = FocusDAL.pubFocus(employee.EmplID, employee.EmplName, begintime, endtime,
                        employee.data, houseInfo, employee.DeptID);
                    if (result > 0)
                    {
                        result = 0;
                    }
                    else if(result == -2)
                    {
                        result = -5;
                        info = "该时间段已经发布了一次聚焦房源！";
                    }
                    else
                    {
                        result = -4; //发布失败
                        info = "发布聚焦房源失败！";
                    }
                }
                else
                {
                    // Outside every window the code is also -5, told apart from the duplicate case
                    // only by the message.
                    result = -5;
                    info = "已经过了推送聚焦房源的时间！";
                }
            }
            // The payload is an empty string; info carries the message for -4 and -5.
            return Json(PlatformApi.getReturnData(result, "",info));
        }


        /// <summary>
        /// 获取推送权限
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult getFocusPower(string token)
        {
            int result = 0;
            Employee employee = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    employee = tool.deSerializerModel(token);
                }
                catch
                {
                    result = -1; //令牌无效
                }
            }
            else
            {
                result = -3;
            }
            ApiModel.PushModel pushpower = new ApiModel.PushModel();
            if (result == 0)
            {
                string[] timeParts = SettingController.time.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                string nowDate = DateTime.Now.ToString("yyyy-MM-dd");
                string begintime = string.Empty;
                string endtime = string.Empty;
                foreach (string timePart in timeParts)
                {
                    string[] bounds = timePart.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    if (bounds.Length == 2)
                    {
                        begintime = nowDate + " " + bounds[0];
                        endtime = nowDate + " " + bounds[1];
                        if (DateTime.Now >= Convert.ToDateTime(begintime) && DateTime.Now <= Convert.ToDateTime(endtime))
                        {
                            break;
                        }
                        else
                        {
                            begintime = string.Empty;
                            endtime = string.Empty;
                        }
                    }
                }
                // Unlike pubFocus, getFocusPower is called even when no window matched, with
                // begintime and endtime left empty.
                pushpower = FocusDAL.getFocusPower(employee.EmplID, employee.data, begintime, endtime);
            }
            return Json(PlatformApi.getReturnData(result, pushpower, ""));
        }
	}
}
