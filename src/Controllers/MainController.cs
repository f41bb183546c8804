/*
 * Builds the home-page payload for the mobile app and handles two small updates: tagging an
 * entrust record and marking a notice as read. Every action first turns the token into an
 * Employee, with status -3 when the stop flag is not "0" and -1 when deserializing fails, and data
 * access runs only at status 0. Info fills a MainModel in stages: focus info, then permission
 * flags from employee fields and configuration, then notices for denied permissions, then bubble
 * counts, score and achievement, then the current notice. Last, an attendance check can override
 * the permissions set earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using GJL.APP.Domain;
using GJL.APP.Compoent;
using ApiModel;
using System.Configuration;
using Microsoft.Net.Helper;

namespace EvneTix.Controllers
{
    public class MainController : Controller
    {
        /// <summary>
        /// Read once when the class is first used. Only the value "0" lets the attendance
        /// restriction in Info apply.
        /// </summary>
        public static string isTest = ConfigurationManager.AppSettings["isTest"];
        [HttpPost]
        public ActionResult Info(string token)//获取主页
        {

            int status = 0;
            Employee emp = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch 
                {
                    status = -1;
                }
            }
            else
            {
                status = -3;
            }
            MainModel main = new ApiModel.MainModel();
            if (status == 0)
            {
                // FocusID is filled through the out parameter of the focus lookup and copied into
                // the model on the next line.
                int FocusID;
                main.Focus.FocusPower = FocusDAL.getMainFocusInfo(emp.DeptID,emp.data, out  FocusID,emp.EmplID);
                main.Focus.FocusID = FocusID;
                //权限
                //新房经纪权限
                main.Power.New = emp.xin == 0 ? 0 : 1;
                //新房带看与确认成交权限
                main.Power.Business = emp.xin == 0 ? 0 : 1;
                //二手房带看与委托权限
                main.Power.ESF = emp.esf == 0 ? 0 : 1;
                //租赁权限
                main.Power.QSK = main.Power.Rent = emp.esf == 0 ? 0 : 1;
                //查看自己客户权限
                MineWaitNumModel mdl= CommonDAL.getMinWaitingNum(emp.EmplID, 0, emp.DutyName,emp.data);
                // Customer permission is 0 when both customer flags are 0. It is 1 for the duty
                // name "员工" and 2 for any other duty name.
                if (emp.customer != 0||emp.xinCustomer!=0)
                {
                    if (emp.DutyName == "员工")
                    {
                        main.Power.Customer = 1;
                        
                    }
                    else
                    {
                        main.Power.Customer = 2;
                    }
                }
                else
                {
                    main.Power.Customer = 0;
                }

                string strNotice = "目前尚无权限查看";
                // When yyoff is "0", YYGL is forced to 0 for everyone and emp.yylb is overwritten
                // as well. yyg then carries the longer explanation that is later shown as the YYGL
                // notice.
                string yyOff= ConfigurationManager.AppSettings["yyoff"].ToString();
                string yyg = "";
                if (yyOff == "0")
                {
                    main.Power.YYGL = emp.yylb = 0;
                    yyg = "已启用3个百分百电话录音回访，该业务逻辑过于复杂，手机上暂时不支持新增房客源、带看、预约和房源状态变化审批，请在电脑上操作";
                }
                else {
                    // YYGL is 0 without the yylb flag, 1 for "员工" with it, and 2 for any other
                    // duty name with it.
                    main.Power.YYGL = emp.yylb == 0 ? 0 : 1;
                    if (main.Power.YYGL == 1 && emp.DutyName != "员工")
                    {
                        main.Power.YYGL = 2;
                    }
                    yyg = "目前尚无权限查看";
                }

                //权限提示
                main.Power.BusinessNotice = "";
                main.Power.CustomerNotice = "";
                main.Power.ESFNotice = "";
                main.Power.NewNotice = "";
                main.Power.YYGLNotice = "";
                main.Power.AfterSaleNotice = "";
                // Failures in the two MopanDAL lookups are swallowed and the value falls back to
                // 0, so the rest of the page still builds.
                try
                {
                    main.Power.Mp_Xianshi = Convert.ToInt32(MopanDAL.MP_Xianshi(emp.EmplID, emp.data));


                }
                catch (Exception e)
                {
                    main.Power.Mp_Xianshi = 0;
                }
                //磨盘按钮待审批提醒
                try
                {
                    main.Power.Ajtxcount = MopanDAL.SelectAjtxCount(emp.EmplID, emp.DutyName,emp.data);

                }
                catch (Exception e)
                {
                    main.Power.Ajtxcount = 0;
                }
                //顶部提示
                main.Show.DescDays =string.Empty;
                // DescDays is the number of days left until a fixed end time, rounded up. With 1.2
                // days left it shows "2". Once the time has passed, the ceiling is 0 or negative
                // and DescDays stays empty.
                string endTime = "2018-02-09 23:59:59";
                TimeSpan ts=Convert.ToDateTime(endTime)-DateTime.Now;
                double day=Math.Ceiling(ts.TotalDays);//向上整数
                if (day > 0)
                {
                    main.Show.DescDays = day.ToString();
                }

                // SettingController.time holds windows separated by '|', each split on '-' into
                // begin and end, e.g. "09:00-12:00|14:00-16:00"; parts without exactly two pieces
                // are skipped. The loop stops at the first window that contains the current time.
                // A window that does not match clears timeBegin but keeps its timeEnd, so after
                // the loop timeEnd holds the last well-formed window checked.
                string[] timeArray=SettingController.time.Split(new char[] { '|' },StringSplitOptions.RemoveEmptyEntries );
                string today = DateTime.Now.ToString("yyyy-MM-dd");
                string timeBegin = string.Empty;
                string timeEnd = string.Empty;
                foreach (var timePart in timeArray)
                {
                    string[] bounds = timePart.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    if (bounds.Length == 2)
                    {
                        timeBegin = today + " " + bounds[0];
                        timeEnd = today + " " + bounds[1];
                        if (DateTime.Now >= Convert.ToDateTime(timeBegin) && DateTime.Now <= Convert.ToDateTime(timeEnd))
                        {
                            break;
                        }
                        else
                        {
                            timeBegin = string.Empty;
                        }

                    }
                }
                main.Focus.FocusMsg = string.Empty;
                //还没有到下一个时段  且在时间内   未推送
                //还没有到下一个时段  不在时间内   未推送
                //到下一个时段
                if (!string.IsNullOrEmpty(timeBegin) && !string.IsNullOrEmpty(timeEnd))
                {
                    //分区分段
                    if (FocusDAL.isCanPubFocus(emp.EmplID,emp.data,timeBegin, timeEnd) == 1)
                    {
                        //代表时间范围
                        main.Focus.FocusMsg = "今日尚未推送聚焦房源，截止时间为中午12点整！";
                    }
                }
                else if (!string.IsNullOrEmpty(timeEnd) && DateTime.Now > Convert.ToDateTime(timeEnd) && FocusDAL.notPubFocus(emp.EmplID, emp.EmplName,emp.data) == 1)
                {
                    // Reached when no window matched, the last well-formed window has already
                    // ended today, and notPubFocus returns 1. The message quotes the whole
                    // configured time string.
                    main.Focus.FocusMsg = "您今日并未推送聚焦房源，每日推送时间为" + SettingController.time + "！";
                }

                // Each permission still at 0 gets the generic no-permission text. YYGL uses yyg
                // instead, whose wording depends on yyoff.
                if (main.Power.Business == 0)
                {
                    main.Power.BusinessNotice = strNotice;
                }
                if (main.Power.Customer == 0)
                {
                    main.Power.CustomerNotice = strNotice;
                }
                if (main.Power.ESF == 0)
                {
                    main.Power.ESFNotice = strNotice;
                }
                if (main.Power.New == 0)
                {
                    main.Power.NewNotice = strNotice;
                }
                if (main.Power.YYGL == 0)
                {
                    main.Power.YYGLNotice = yyg;
                }
                main.Entrust = PlatformApi.ConvertNullToEmpty<EntrustModel>(CommonDAL.getEntrustModel(emp.EmplID,emp.data));
                // The new-home and business bubbles are set only when PositionName is "0";
                // otherwise they keep the model's defaults.
                if (emp.PositionName == "0")
                {
                    main.Bubble.New = emp.xinCount;
                }
                if (emp.PositionName == "0")
                {
                    main.Bubble.Business = emp.businessCount;
                }
                // The YYGL bubble adds the two pending counts from the waiting-number lookup made
                // earlier.
                main.Bubble.YYGL = mdl.YYSPNum + mdl.YYGLNum;
                main.Bubble.AfterSale = mdl.afterSaleNum;
                int total;
                IList<TouristsList_ZC> tourists;
                IList<Housrces_ZC> houses;
                string roomDistr;
                // GetMyDetail is called with kind 4, and only its first row is used. It supplies
                // the mine bubble, which is myTotal plus KcNum, HouseRwNum and SpNum, and the
                // score.
                IList<MyDetail> tem = Common.GetMyDetail(emp.EmplID, null, null,emp.data, 4, out houses, out tourists, out roomDistr);
                main.Bubble.Mine = tem.FirstOrDefault().myTotal + mdl.KcNum + mdl.HouseRwNum+mdl.SpNum;
                main.Show.Score = tem != null ? (tem.FirstOrDefault().te) + "" : "0";
                int getA;
                SumDistrModel dis;
                IList<DistrDetailModel> madeDistrDetails;
                DetailSumDistrModel madeSumModels;
                // A "员工" gets personal scores (YJ 0) unless powerHide is "1". In that case YJ
                // becomes 2, SpNum is taken back out of the mine bubble and a zero DistrSum is
                // used. Any other duty name gets department scores by DeptID (YJ 1).
                if (emp.DutyName == "员工")
                {
                    if (SettingController.powerHide == "1")
                    {
                        main.Bubble.Mine -= mdl.SpNum;
                        main.Power.YJ = 2;
                        dis = new SumDistrModel();
                        dis.DistrSum = "0";
                        getA = 0;
                    }
                    else
                    {
                        main.Power.YJ = 0;
                        getA = ProtocolDAL.getScores(emp.EmplID, 1, 0, 0, 0,0, out total, out dis, out madeDistrDetails, out madeSumModels,emp.EmplID,emp.data);
                    }
                    
                }
                else
                {
                    main.Power.YJ = 1;
                    getA = ProtocolDAL.getScores(0, 3, 0, emp.DeptID, 0, 0, out total, out dis, out madeDistrDetails, out madeSumModels, emp.EmplID, emp.data);
                }
                // After-sale is on by default. When powerHide is "1" it is turned off, its bubble
                // is zeroed and the no-permission notice is set.
                main.Power.AfterSale = 1;
                if ( SettingController.powerHide == "1")
                {
                    main.Power.AfterSale = 0;
                    main.Bubble.AfterSale = 0;
                    main.Power.AfterSaleNotice = strNotice;
                    
                }
                //获取分值
                main.Show.Achievement = getA == 0 ? "--" : dis.DistrSum;
                //获取封面背景图
                main.Show.MainFaceImage = string.Empty;
                // The empty assignment just before is replaced by the configured image.
                main.Show.MainFaceImage = SettingController.mainFaceImage;

                //消息通知
                var refer = NoticeDAL.getcurrentnotice(emp.EmplID.ToString(),emp.data);
                // A null Url becomes an empty string, so the JSON field is always a string.
                main.Notice.NoticeUrl = refer.Url == null ? "" : refer.Url.ToString();
                main.Notice.ID = refer.ID;
            }
            // The attendance check runs only at status 0 with the kaoqing setting "0". Every other
            // path sets Iskq to "1" with an empty prompt.
            if (status == 0 && System.Configuration.ConfigurationManager.AppSettings["kaoqing"] == "0")
            {
                string iskaoqin = CommonDAL.Iskaoqin(emp.EmplID + "", emp.data);
                // On two fixed days iskaoqin is forced to "1", which skips the restriction below.
                if (DateTime.Now.ToString("yyyy-MM-dd") == "2019-02-01" || DateTime.Now.ToString("yyyy-MM-dd") == "2019-02-02")
                {
                    iskaoqin = "1";
                }//标记2月份春节期间不考勤有限制 走总校测试
                //加入对本月1号的判断

                if (DateTime.Now.ToString("yyyy-MM-dd") != tool.getLastMonthDay().ToString("yyyy-MM-dd"))
                {
                    if (iskaoqin == "0" && isTest == "0")//没有打考勤做限制
                    {
                        // This overrides the permissions computed above. Second-hand, rent,
                        // customer, YYGL and after-sale are turned off with the same prompt,
                        // new-home and business are forced on, and YJ is set to 2.
                        main.Power.Iskq = "0";
                        main.Power.Iskqts = "你没打考勤 只能使用新房报备功能";
                        main.Power.ESF = 0;
                        main.Power.ESFNotice = "你没打考勤 只能使用新房报备功能";
                        main.Power.Rent = 0;
                        main.Power.Customer = 0;
                        main.Power.CustomerNotice = "你没打考勤 只能使用新房报备功能";
                        main.Power.YYGL = 0;
                        main.Power.YYGLNotice = "你没打考勤 只能使用新房报备功能";
                        main.Power.New = 1;
                        main.Power.Business = 1;
                        main.Power.YJ = 2;
                        main.Power.AfterSale = 0;
                        main.Power.AfterSaleNotice = "你没打考勤 只能使用新房报备功能";
                    }
                    else
                    {
                        main.Power.Iskq = "1";
                        main.Power.Iskqts = "";
                    }
                }
                else//每月1号 考勤隐藏
                {
                    main.Power.Iskq = "1";
                    main.Power.Iskqts = "";
                }
            }
            else
            {
                main.Power.Iskq = "1";
                main.Power.Iskqts = "";

            }
            main.ispass = "";
            // The model is returned for any status. On failure it holds only its defaults plus the
            // Iskq values.
            return Json(PlatformApi.getReturnData(status, main, ""));
        }

        [HttpPost]
        public ActionResult HasCall(string token ,int id )//更改委托颜色
        {
            int status = 0;
            Employee emp = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                     emp = tool.deSerializerModel(token);
                }
                catch 
                {
                    status = -1;
                }
            }
            else
            {
                status = -3;
            }

            if (status == 0)
            {
                // Updates the entrust record with the requested id together with the caller's
                // EmplID. The response carries only the status.
                CommonDAL.updateEntrust(id, emp.EmplID,emp.data);
            }
            return Json(PlatformApi.getReturnData(status, "", ""));
        }

        [HttpPost]
        public ActionResult HasShow(string id, string token)//修改已读状态
        {
            int status = 0;
            Employee emp = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    status = -1;
                }
            }
            else
            {
                status = -3;
            }

            if (status == 0)
            {
                // Marks notice id as read. Unlike HasCall, only emp.data is passed, not the
                // employee id.
                NoticeDAL.isshow(id,emp.data);
            }
            return Json(PlatformApi.getReturnData(status, "", ""));
        }
    }
}
