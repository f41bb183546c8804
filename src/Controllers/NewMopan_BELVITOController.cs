/*
 * Handles three actions for a round among employees: starting it, reporting accuracy, and
 * recording one submitted unit with its price. Each action decodes the caller from the token like
 * the report controllers do and hands emp.EmplID and emp.data to MopanDAL_2. Replies are built
 * with PlatformApi.getReturnDataInfo from a code, a message and a payload. Token failures become
 * code 100 with "登录数据有误", a stopped service becomes 100 with "系统升级中，请稍后重试", and a DAL exception
 * becomes -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Microsoft.Net.Helper;
using GJL.APP.Compoent;
using ApiModel;
using GJL.APP.Domain;

namespace EvneTix.Controllers
{
    /// <summary>
    /// 墨盘API.
    /// </summary>
    public class NewMopan_BELVITOController : Controller
    {
        #region 默盘

        /// <summary>
        /// 墨盘发起
        /// </summary>
        /// <param name="token">token</param>
        /// <param name="cyids">参与员工id列表,格式:11,22,33 </param>
        /// <param name="bmid">报备投放部门ID</param>
        /// <param name="mpcount">墨盘数量,0表示没有指定数量</param>
        /// <param name="mptime">墨盘时间,0表示永不过期,时间格式2015-07-23 15:00</param>
        /// <returns>墨盘发起</returns>
        [HttpPost]
        public ActionResult MP_Faqi(string token, string cyids = "0", string bmid = "0", string mpcount = "0",
            string mptime = "0")
        {
            #region 应用验证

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

            #region 获取数据
            if (resultCode == 0)
            {
                // id:1 发起成功 0: 参数错误
                IList<ApiModel.MP_FaqiModel> list = null;
                string msg = "";

                try
                {
                    // Each returned row carries Strs, and "发起成功" marks a participant for whom the
                    // round started.
                    list = MopanDAL_2.MPproc_Faqi2(emp.EmplID.ToString(), emp.data, cyids, bmid, mpcount, mptime);
                    foreach (var model in list)
                    {
                        if (model.Strs != "发起成功")
                        {
                            // An empty Strs replaces everything gathered so far with the
                            // duplicate-start message, while a non-empty Strs is appended; rows of
                            // "a," and "b," give "a,b,".
                            if(string.IsNullOrEmpty(model.Strs))
                            {
                                msg = "请不要重复发起默盘";
                            }
                            if (!string.IsNullOrEmpty(model.Strs))
                            {
                                msg += model.Strs;
                            }
                        }
                    }
                    // A comma in the joined text that is not one of the weekday or attendance
                    // messages is read as participants still in the last round, and the suffix is
                    // added; "a,b," becomes "a,b,没有结束上轮默盘".
                    if (msg.Contains(",")&&!msg.Contains("周一周二")&&!msg.Contains("考勤"))
                    {
                        msg = msg + "没有结束上轮默盘";
                    }
                    // If no row reported a problem, msg stays empty and becomes the success text.
                    if (string.IsNullOrEmpty(msg))
                    {
                        msg = "发起成功";
                    }

                }
                catch (Exception)
                {
                    list = new List<ApiModel.MP_FaqiModel>();
                    // Any exception from the DAL call or the message building returns -1 with
                    // "参数错误".
                    return Json(PlatformApi.getReturnDataInfo(-1, "参数错误",""));
                }
                if (list.Count > 0)
                {
                    // The code sent back is the Id of the first row (the comment above gives 1 as
                    // started and 0 as a parameter error), and msg sums up every row; with no rows
                    // the reply is 100.
                    return Json(PlatformApi.getReturnDataInfo(list[0].Id, msg, ""));
                }
                else
                    return Json(PlatformApi.getReturnDataInfo(100, "操作失败",""));
            }
            else if (resultCode == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (resultCode == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效",""));
            }
            #endregion
        }

        /// <summary>
        /// 墨盘正确率
        /// </summary>
        /// <param name="mpid">测试用墨盘ID</param>
        /// <param name="eid">员工ID,0.返回给所有人的正确率</param>
        /// <returns>墨盘正确率</returns>
        [HttpPost]
        public ActionResult MP_Zhengquelv(string token, string mpid, string eid)
        {
            #region 用户验证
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

            if (resultCode == 0)
            {
                IList<ApiModel.MP_ZQL> list = null;
                try
                {
                    // eid is passed through as it is; the summary above gives 0 as asking for
                    // every participant's rate.
                    list = MopanDAL_2.Mp_zhengquelv(mpid, eid, emp.data);
                }
                catch (Exception)
                {
                    list = new List<ApiModel.MP_ZQL>();
                    return Json(PlatformApi.getReturnDataInfo(-1, "参数错误", list));
                }
                for (int i = 0; i < list.Count; i++)
                {
                    // A bare "%" rate is shown as "0%".
                    if(list[i].ZQL == "%")
                    {
                        list[i].ZQL = "0%";
                    }
                }
                // Both branches use code 200 and differ only in the message, so clients should
                // check the list length.
                if (list.Count == 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "没有数据", list));
                }
                else
                    return Json(PlatformApi.getReturnDataInfo(200, "查询成功", list));

            }
            else if (resultCode == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (resultCode == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        /// <summary>
        /// 墨盘记录
        /// </summary>
        /// <param name="mpid">墨盘ID</param>
        /// <param name="lp">楼盘原称</param>
        /// <param name="dz">栋座</param>
        /// <param name="dy">单元</param>
        /// <param name="fh">房号</param>
        /// <param name="jm">面积</param>
        /// <param name="tn">销售套餐</param>
        /// <param name="bj">报价</param>
        /// <param name="dijia">底价(默认为0)</param>
        /// <param name="hx">户型(默认为空)</param>
        /// <returns>墨盘记录</returns>
        [HttpPost]
        public ActionResult MP_Mpjilu(string token, string mpid, string lp, string dz, string dy, string fh, string jm, string tn,
            string bj,string dijia = "0", string hx = "")
        {
            #region 用户验证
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

            if (resultCode == 0)
            {
                // Starts as "0" so the exception reply below still sends a result value if the DAL
                // call throws.
                String result = "0";//"1"表示成功。
                try
                {
                    // The dijia argument is always replaced with bj, so the DAL receives the quote
                    // in both price positions whatever the client sent.
                    dijia = bj;
                    result = MopanDAL_2.MPproc_Mpjilu2(emp.EmplID.ToString(), emp.data, mpid, lp, hx, dz, dy, fh, jm, tn, bj, dijia);

                }
                catch (Exception ex)
                {
                    // The exception's own message goes back to the client with code -1.
                    return Json(PlatformApi.getReturnDataInfo(-1, ex.Message, result));
                }
                // Maps the DAL's status strings to messages: -2 closed, -1 duplicate, -4 unit not
                // valid, -5 count limit reached, -6 time window passed, 1 success with code 200,
                // and any other value gives code 1001.
                if (result == "-2")
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "墨盘已经关闭", result));
                }
                else if (result == "-1")
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "请不要重复提交！", result));
                }
                else if (result == "-4")
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "此房源未非有效房源，不能进行默盘操作！", result));
                }
                else if (result == "-5")
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "墨盘数量已经达到指定的数量！", result));
                }
                else if (result == "-6")
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "超出墨盘时间！", result));
                }
                else if (result == "1")
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", result));
                }
                else
                    return Json(PlatformApi.getReturnDataInfo(1001, "参数错误", result));


            }
            else if (resultCode == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (resultCode == -3)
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
