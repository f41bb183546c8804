/*
 * Serves mobile endpoints for new-home customer reports: listing reports by step and date range,
 * moving a report to another step when a button is pressed, doing the same from an all-in-one
 * client, uploading a viewing photo, and listing pushes and per-agent reports. Most actions decode
 * the caller's Employee from the token with tool.deSerializerModel and pass emp.EmplID and
 * emp.data to NewHouseDAL. A decode failure gives code -1, and a SettingController.isStop value
 * other than "0" gives -3; in both cases no query runs. Step changes go through
 * NewHouseDAL.getUpdateInfo and then updateClickInfo, and JPush messages follow only when the
 * update changed at least one row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ApiModel;
using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;

namespace EvneTix.Controllers
{
    public class NewHouseController : Controller
    {
        /// <summary>
        /// 获得报备列表
        /// </summary>
        /// <param name="step">0报备列表 1接待列表 2带看列表 3认购</param>
        /// <param name="token">token</param>
        /// <param name="beginDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult getReportList(int step, string token, string beginDate, string endDate,string key)
        {
            #region 验证token信息

            // Result code 0 means the caller passed the checks; -1 means the token could not be
            // decoded and -3 means the service is stopped. Every later step is gated on this
            // staying 0.
            int resultCode = 0;
            Employee emp = new Employee();
            // Any isStop value other than "0" stops the service for every caller, whether or not
            // the token is valid.
            if (SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    resultCode = -1;
                }
            }
            else
            {
                resultCode = -3;
            }

            #endregion

            IList<NewHouseModel1> list = new List<NewHouseModel1>();
            //转化后的list
            List<NewHouseModel> returnList = new List<NewHouseModel>();
            if (resultCode == 0)
            {
                #region 查询报备列表

                // Empty dates default to today, and an empty end date copies the begin date, so
                // with neither given the range covers today from 00:00:00 through 23:59:59.
                if (string.IsNullOrEmpty(beginDate))
                {
                    beginDate = DateTime.Now.ToString("yyyy-MM-dd");
                }
                if (string.IsNullOrEmpty(endDate))
                {
                    endDate = beginDate;
                }
                // Appends whole-day bounds, so the end day is included in full; for example
                // "2020-01-05" becomes "2020-01-05 23:59:59".
                beginDate = beginDate + " 00:00:00";
                endDate = endDate + " 23:59:59";
                // Any duty other than "员工" reads through getReportList1, and "员工" reads through
                // getManagerReportList1; getReportList2 maps the same duty test onto the other
                // pair of DAL methods.
                if (emp.DutyName != "员工")
                {
                    list = NewHouseDAL.getReportList1(step, emp.EmplID, emp.data, beginDate, endDate, key);
                }
                else
                {
                    list = NewHouseDAL.getManagerReportList1(step, emp.EmplID, emp.data, beginDate, endDate, key);
                }
                // Rows can carry several employee ids joined by commas, and only the first is
                // kept, so "12,34" becomes "12" before the Int32 conversion below.
                foreach (var i in list)
                {
                    i.EmplID = i.EmplID.Split(',')[0];
                }
                for (int i = 0; i < list.Count; i++)
                {
                    NewHouseModel model = new NewHouseModel();
                    #region 数据转换

                    model.CusName1 = list[i].CusName1;
                    model.CusTel1 = list[i].CusTel1;
                    model.CusName2 = list[i].CusName2;
                    model.CusTel2 = list[i].CusTel2;
                    model.CusName3 = list[i].CusName3;
                    model.CusTel3 = list[i].CusTel3;
                    model.EmplName = list[i].EmplName;
                    model.Phone = list[i].Phone;
                    model.CreateTime = list[i].CreateTime;
                    model.BuildName = list[i].BuildName;
                    model.BuildID = list[i].BuildID;
                    // If either conversion throws, both EmplID and DeptID fall back to 0, even
                    // when only DeptID was unparsable.
                    try
                    {
                        model.EmplID = Convert.ToInt32(list[i].EmplID);
                        model.DeptID = Convert.ToInt32(list[i].DeptID);
                    }
                    catch (Exception)
                    {
                        model.EmplID = 0;
                        model.DeptID = 0;
                    }
                    model.DeptName = list[i].DeptName;
                    model.ReportID = list[i].ReportID;
                    model.Button = list[i].Button;
                    //增加extras字段
                    model.Extras = list[i].Extras;
                    model.RedPoint = list[i].RedPoint;
                    model.AreaName = list[i].AreaName;
                    model.ArriveTime = list[i].ArriveTime;
                    returnList.Add(model);

                    #endregion
                }
                // For viewing and subscription lists, Extras is rebuilt as SMS text from each
                // row's building, customer, agent and area fields, with empty strings in the last
                // two arguments.
                if (step == (int)ReportListType.toSee || step == (int)ReportListType.toSubscribe)
                {
                    foreach (var i in returnList)
                    {
                        i.Extras = NewHouseDAL.getSmsInfo(true, emp.CompanyShortName, i.BuildID.ToString(), i.BuildName, i.CusName1, i.CusTel1, i.CusName2, i.CusTel2, i.CusName3, i.CusTel3, i.EmplName, i.Phone, i.DeptName, i.EmplID.ToString(), emp.data, i.AreaName, i.ArriveTime,i.CreateTime, "", "");
                    }
                }
                #endregion
            }
            // PageIndex is fixed at 1 and ListCount is the length of the whole list, so every
            // matching row is returned in one response.
            return Json(PlatformApi.getReturnData(resultCode, new { ListCount = returnList.Count, List = returnList, PageIndex = 1 }));
        }

        /// <summary>
        /// Same token and date handling as getReportList, but it returns the NewHouseModel1 rows as
        /// they come, so EmplID keeps its comma-joined form and the SMS text also receives the
        /// rows' wylx and Carid values.
        /// </summary>
        [HttpPost]
        public ActionResult getReportList2(int step, string token, string beginDate, string endDate, string key)
        {
            #region 验证token信息

            int resultCode = 0;
            Employee emp = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    resultCode = -1;
                }
            }
            else
            {
                resultCode = -3;
            }

            #endregion

            IList<NewHouseModel1> list = new List<NewHouseModel1>();

            if (resultCode == 0)
            {
                #region 查询报备列表

                if (string.IsNullOrEmpty(beginDate))
                {
                    beginDate = DateTime.Now.ToString("yyyy-MM-dd");
                }
                if (string.IsNullOrEmpty(endDate))
                {
                    endDate = beginDate;
                }
                beginDate = beginDate + " 00:00:00";
                endDate = endDate + " 23:59:59";
                // Here "员工" uses getReportList and every other duty uses getManagerReportList.
                if (emp.DutyName == "员工")
                {
                    list = NewHouseDAL.getReportList(step, emp.EmplID, emp.data, beginDate, endDate, key);
                }
                else
                {
                    list = NewHouseDAL.getManagerReportList(step, emp.EmplID, emp.data, beginDate, endDate, key);
                }

                if (step == (int)ReportListType.toSee || step == (int)ReportListType.toSubscribe)
                {
                    foreach (var i in list)
                    {
                        i.Extras = NewHouseDAL.getSmsInfo(true, emp.CompanyShortName, i.BuildID.ToString(), i.BuildName, i.CusName1, i.CusTel1, i.CusName2, i.CusTel2, i.CusName3, i.CusTel3, i.EmplName, i.Phone, i.DeptName, i.EmplID.ToString(), emp.data, i.AreaName, i.ArriveTime, i.CreateTime,i.wylx,i.Carid);
                    }
                }
                #endregion
            }
            return Json(PlatformApi.getReturnData(resultCode, new { ListCount = list.Count, List = list, PageIndex = 1 }));
        }

        /// <summary>
        /// 客户经理或者员工点击按钮
        /// </summary>
        /// <param name="step">按钮报备步骤</param>
        /// <param name="button">用户点击的按钮</param>
        /// <param name="reportId">该条的reportID</param>
        /// <param name="buildName">楼盘名称</param>
        /// <param name="cusName">客户姓名1</param>
        /// <param name="emplId">和报备相关的所有员工是，按照，号分开</param>
        /// <param name="deptId">部门ID</param>
        /// <param name="data">单个字符划分城市库</param>
        /// <param name="token">token</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult clickInfo(int step, int button, int reportId, string buildName, string cusName, string emplId,
            string deptId, string data, string addr,string token)
        {
            #region 验证token信息

            string resultMsg = string.Empty;
            int resultCode = 0;
            Employee emp = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    resultCode = -1;
                }
            }
            else
            {
                resultCode = -3;
            }

            #endregion

            #region 更改其报备信息

            if (resultCode == 0)
            {
                int tmpStepName;
                // getUpdateInfo turns the current step and the pressed button into a target step
                // through the out parameter and returns the history message; a target of 0 means
                // the pair is not recognised.
                string message = NewHouseDAL.getUpdateInfo(step, button, out tmpStepName);
                if (tmpStepName == 0)
                {
                    resultCode = 300;
                    resultMsg = "按钮Code传入错误";
                }
                else
                {
                    //获得极光推送的消息
                    string pushMessage = NewHouseDAL.getJJRPushInfo(buildName, cusName, ((StepName)tmpStepName).ToString());
                    // Only the dispute button keeps data, as the dispute text, and it must not be
                    // empty; for every other button data is cleared before it is stored.
                    if (button == (int)StepName.dispute)
                    {
                        //当点击争议按钮时需要判断争议内容是否为空
                        if (string.IsNullOrEmpty(data))
                        {
                            resultCode = 300;
                            resultMsg = "争议内容不能为空";
                        }
                    }
                    else
                    {
                        data = string.Empty;
                    }
                    if (resultCode == 0)
                    {
                        //更新基础报备表和基础报备历史表
                        int index = NewHouseDAL.updateClickInfo(tmpStepName, step, reportId, pushMessage, emplId,
                            deptId, message, emp.EmplID.ToString(), emp.EmplName, data, emp.data,addr);
                        if (index <= 0)
                        {
                            resultCode = 300;
                            resultMsg = "更改报备信息状态出错，数量为" + index;
                        }
                        else
                        {
                            //发送极光推送信息
                            if (step <= 14)
                            {
                                //除了点击无效按钮的所有按钮发送极光推送
                                string[] tmpArray = emplId.Split(',');
                                // Sends one push for each comma-separated id, so "12,34" notifies
                                // two employees; an empty segment from a doubled comma is sent as
                                // well.
                                foreach (string t in tmpArray)
                                {
                                    JPushSend.SendMsg(pushMessage, t, reportId, emp.data, step.ToString(), "10000");
                                }
                            }
                        }
                    }
                    // Tests step, not button, against the dispute value. This extra notice goes
                    // out only if every earlier check and the update left resultCode at 0.
                    if (step == (int)StepName.dispute && resultCode == 0)
                    {
                        string[] tmpArray = emplId.Split(',');
                        foreach (string t in tmpArray)
                        {
                            JPushSend.SendMsg("您在【" + buildName + "】报备的客户【" + cusName + "】出现了争议", t, reportId, emp.data, step.ToString(), "10000");
                        }
                    }
                }
            }

            #endregion


            // No payload is returned; the client reads resultCode and resultMsg.
            return Json(PlatformApi.getReturnData(resultCode, "", resultMsg));
        }

        /// <summary>
        /// The all-in-one client authenticates with loginEmplId and token through
        /// CommonDAL.getToken. It names the city by id, and kind picks the transition: toSee moves
        /// a report from toBook to toSee, and any other kind moves it from toSee to toSign.
        /// </summary>
        [HttpPost]
        public ActionResult clickInfo_aio(int kind, int reportId, int did, int loginEmplId, string loginEmplName, string token)
        {
            #region 确定一些参数

            //查询报备步骤
            int fstep, tstep;
            if (kind == (int)ReportListType.toSee)
            {
                fstep = (int)StepName.toBook;
                tstep = (int)StepName.toSee;
            }
            else
            {
                fstep = (int)StepName.toSee;
                tstep = (int)StepName.toSign;
            }
            string cityName;
            //查询城市信息
            string database = SysLoginDAL.getDataBase(did, out cityName);
            // Builds the encrypted city string that the DAL calls take, from a City that carries
            // only the database name looked up from did.
            string data = GJL.APP.DBUtility.tool.ParasEncrypt(new City { database = database, dataSource = "", pwd = "", uid = "" });
            string resultMsg = string.Empty;
            int resultCode = 0;
            //验证token信息：须是该员工在该城市最近一次登录所得
            Employee emp = CommonDAL.getToken(loginEmplId, token);
            if (SettingController.isStop != "0")
            {
                resultCode = -3;
            }
            else if (emp.EmplID == 0 || emp.DataBaseID != did)
            {
                resultCode = -1;
            }
            //查询目标步骤并且更新信息
            int tmpStepName;
            // The target step is passed in the button position, so the transition is fixed by
            // kind, not by client input.
            string message = NewHouseDAL.getUpdateInfo(fstep, tstep, out tmpStepName);
            if (resultCode == 0 && tmpStepName == 0)
            {
                resultCode = 300;
                resultMsg = "按钮Code传入错误";
            }
            else if (resultCode == 0)
            {
                //查询楼盘名称，客户姓名，报备人和报备人所在部门Id
                AioNeedPara para = NewHouseDAL.getAioNeedPara(reportId, data);
                // An empty BuildName means no report was found for reportId in that city, and the
                // reply is code 300.
                if (!string.IsNullOrEmpty(para.BuildName))
                {
                    string pushMessage = NewHouseDAL.getJJRPushInfo(para.BuildName, para.CusName, ((StepName)tmpStepName).ToString());

                    if (resultCode == 0)
                    {
                        //更新基础报备表和基础报备历史表
                        int index = NewHouseDAL.updateClickInfo(tmpStepName, fstep, reportId, pushMessage, para.EmplId,
                            para.DeptId, message, loginEmplId.ToString(), loginEmplName, string.Empty, data,string.Empty);
                        if (index <= 0)
                        {
                            resultCode = 300;
                            resultMsg = "更改报备信息状态出错，数量为" + index;
                        }
                        else
                        {
                            //发送极光推送信息
                            if (fstep <= 14)
                            {
                                //除了点击无效按钮的所有按钮发送极光推送
                                string[] tmpArray = para.EmplId.Split(',');
                                foreach (string t in tmpArray)
                                {
                                    JPushSend.SendMsg(pushMessage, t, reportId, data, fstep.ToString(), "10000");
                                }
                            }
                        }
                    }
                }
                else
                {
                    resultCode = 300;
                    resultMsg = "报备ID传入错误";
                }
            }

            #endregion


            return Json(PlatformApi.getReturnData(resultCode, "", resultMsg));
        }

        /// <summary>
        /// 上传看房图片
        /// </summary>
        /// <param name="reportId"></param>
        /// <param name="localPath"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult uploadImage(int reportId, string localPath)
        {
            int resultCode = 0;
            string resultMsg = string.Empty;
            // Only the first uploaded file is read, and it must have a non-empty stream or the
            // reply is code 300.
            if (Request.Files.Count > 0 && Request.Files[0].InputStream.Length > 0)
            {
                Stream fstream = Request.Files[0].InputStream;
                if (reportId > 0)
                {
                    // Each report has one fixed image name, so a second upload for reportId 57
                    // goes to the same ".../NewHouseBill/57/1.png" path.
                    string localAdd = localPath + @"/NewHouseBill/" + reportId + @"/1.png";
                    try
                    {
                        // Login info is read from the request and session under "apiInfo" and
                        // stored again under the same key before the path check uses its
                        // LocalPath.
                        Employee emp = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
                        PlatformApi.storeLoginInfo((int)PlatformApi.PlantFormType.手机版, emp, Response, Session, "apiInfo");
                        //图片只能存到登录时的图片目录下（没有登录信息时 LocalPath 为空，抛出异常）
                        if (!Path.GetFullPath(localAdd).StartsWith(Path.GetFullPath(emp.LocalPath).TrimEnd('/') + "/"))
                        {
                            throw new UnauthorizedAccessException(localAdd);
                        }
                        // Image.FromStream throws on data that is not an image. That error, the
                        // path-check exception and any save error all end in the same code 300
                        // message, and the image is disposed once productImage returns.
                        using (var tmpImg = Image.FromStream(fstream))
                        {
                            tool.productImage(tmpImg, localAdd, false, emp.data);
                        }
                    }
                    catch
                    {
                        resultCode = 300;
                        resultMsg = "图片保存失败，请重新上传";
                    }
                }
                else
                {
                    resultCode = 300;
                    resultMsg = "报备订单ID必须大于0";
                }
            }
            else
            {
                resultCode = 300;
                resultMsg = "上传的图片信息获取失败，请重新选择上传";
            }
            return Json(PlatformApi.getReturnData(resultCode, "", resultMsg));
        }

        /// <summary>
        /// 获取客户经理平台推送列表
        /// </summary>
        /// <param name="token"></param>
        /// <param name="power"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult getPushList(string token, int power = 0)
        {
            #region 验证token信息

            int resultCode = 0;
            Employee emp = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    resultCode = -1;
                }
            }
            else
            {
                resultCode = -3;
            }

            #endregion

            IList<NewHousePushModel> list = new List<NewHousePushModel>();
            if (resultCode == 0)
                list = NewHouseDAL.getPushList(emp.EmplID, emp.data, power);
            return Json(PlatformApi.getReturnData(resultCode, new { ListCount = list.Count, List = list, PageIndex = 1 }));
        }

        /// <summary>
        /// 获取总监/客户经理推送列表
        /// </summary>
        /// <param name="token"></param>
        /// <param name="empOrDept"></param>
        /// <param name="edid"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult getJJRReportList(string token, int empOrDept, int edid)
        {
            #region 验证token信息

            int resultCode = 0;
            Employee emp = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    resultCode = -1;
                }
            }
            else
            {
                resultCode = -3;
            }

            #endregion

            IList<JJRReportList> list = new List<JJRReportList>();
            if (resultCode == 0)
            {
                //empOrDept 1.按人 2.按部门
                if (empOrDept == 0 || edid == 0)
                {
                    empOrDept = (int)QueryType.ByEmp;
                    edid = emp.EmplID;
                }
                // Any mode other than ByEmp, including values outside 1 and 2, queries by
                // department id.
                if (empOrDept == (int)QueryType.ByEmp)
                {
                    list = NewHouseDAL.getJJRReportList(edid, emp.data);
                }
                else
                {
                    list = NewHouseDAL.getJJRReportListByDeptId(edid, emp.data);
                }

                // Each report gets its step history through a separate DAL call, so the number of
                // queries grows with the number of rows.
                foreach (var i in list)
                {
                    i.StepList = NewHouseDAL.getReportStepList(i.ReportID, emp.data);
                }
            }
            return Json(PlatformApi.getReturnData(resultCode, new { ListCount = list.Count, List = list, PageIndex = 1 }));
        }
    }
}
