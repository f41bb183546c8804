/*
 * Provides JSON endpoints for mortgage (按揭) records and the lookups around them. The endpoints
 * save appraisal prices and mortgage entries, list records and update their status, offer the next
 * allowed status, search buildings, banks and appraisal companies, and read reminders, history,
 * change logs and staff performance. Every action passes the same gate first: it reads the shared
 * SettingController.isStop flag, then decodes the token with tool.deSerializerModel into an
 * Employee. That Employee's EmplID, EmplName, DeptID and data values are then passed to the
 * Ajqz_ZCCDAL, MopanDAL or Common calls. Replies are built by PlatformApi.getReturnDataInfo from a
 * code, a message and a payload: 200 for success, 100 for failure, and 300 for the future-date
 * check in UpdateAjzt. The controller holds no fields, so nothing is kept between requests beyond
 * that shared flag.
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
    /// <summary>
    /// Each action returns through Controller.Json without JsonRequestBehavior.AllowGet, so ASP.NET
    /// MVC refuses to serialize these results for GET requests and callers have to use POST.
    /// SearchBuild is the only action that also enforces POST through an attribute.
    /// </summary>
    public class Ajqz_ZCController : Controller
    {

        #region 评估资料页面接口

        /// <summary>
        /// 评估资料保存数据
        /// </summary>
        /// <param name="buildid">楼盘编号</param>
        /// <param name="loupan">楼盘名称</param>
        /// <param name="mianji">面积</param>
        /// <param name="danjia">单价</param>
        /// <param name="leixing">类型</param>
        /// <param name="zhuangxiu">装修</param>
        /// <param name="token">登录令牌</param>
        /// <returns></returns>
        public ActionResult AddPgSbPrice(string token,string buildid ="", string loupan = "", string mianji = "", string danjia = "", string leixing = "", string zhuangxiu = "", string dianti = "", string tezheng = "", string teshu = "0",string pggs = "")
        {
            // panduan holds the gate result: 0 means the token decoded, -1 means decoding threw,
            // and -3 means the service is switched off. The same codes and the same three messages
            // recur in every action below.
            int panduan = 0;
            Employee databean = new Employee();
            // isStop is shared through SettingController. Any value other than "0" skips token
            // decoding entirely and leads to the upgrade-in-progress reply, whatever the token.
            if (SettingController.isStop == "0")
            {
                try
                {
                    // A token that fails to deserialize is reported as bad login data rather than
                    // raised. The exception detail is dropped, so the reply cannot tell a
                    // malformed token from other decoding failures.
                    databean = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    panduan = -1;
                }
            }
            else
            {
                panduan = -3;
            }
            // Only a panduan of 0 reaches the data call. The other branches turn the gate codes
            // into fixed messages with code 100 and an empty-string payload.
            if (panduan == 0)
            {
                // Employee ID and name come from the decoded token, not the request, so the saved
                // price is attributed to the caller. Omitted fields arrive as empty strings,
                // except teshu, which defaults to "0". This call has no try, so a DAL exception
                // leaves the action instead of becoming a 100 reply.
                if (Ajqz_ZCCDAL.AddPgSbPrice(databean.EmplID, databean.EmplName, buildid, loupan, mianji, danjia, leixing, zhuangxiu, dianti, tezheng, teshu, pggs, databean.data) > 0)
                {
                    // A positive affected count is the only success signal. Zero or a negative
                    // value gives the retry message.
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", ""));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "操作失误请重试", ""));
                }
            }
            else if (panduan == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (panduan == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        #endregion


        #region 信息采集时录入按揭的接口
        /// <summary>
        /// 信息采集时录入按揭
        /// </summary>
        /// <param name="token">登录令牌</param>
        /// <returns></returns>
        public ActionResult AddAjxx(string token ,string ajid = "0", string mfmc = "", string jine = "", string skr = "", string mfdh = "", string mfsfz = "", string dyrmc = "", string jkrmc = "", string dyrdh = "", string dyrsfz = "", string pggsid = "", string pggs = "", string ajyh = "", string skzh = "", string ajcb = "", string pgf = "", string hkfs = "", String dkll = "", string ghj = "", string dkje = "", String dknx = "", string sfdz = "", string zlqf = "", string qzlmx = "", string wydz = "", string lm = "", string qjlb = "", string bz = "", string signingdate = "", string transfervoucher = "", string whetherstaircase = "", string whetherMonomer = "", string whetherField = "", string highassessmentfee = "", string transferfee = "", string channelfee = "", string buildingname = "", string outmmedium = "", string mortgageservicecharge = "0.00")
        {
            int panduan = 0;
            Employee databean = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    databean = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    panduan = -1;
                }
            }
            else
            {
                panduan = -3;
            }
            if (panduan == 0)
            {
                // num stays 0 if the DAL call throws, but that path returns early with the
                // exception text, so only a real return value reaches the count check.
                int num = 0;
                try
                {
                    // Arguments reach the DAL by position, so a field added to this action must be
                    // placed to match the DAL signature, not this parameter list. ajid defaults to
                    // "0" and mortgageservicecharge to "0.00". The caller's DeptID goes last,
                    // after the token's data value.
                    num = Ajqz_ZCCDAL.AddAjxx(databean.EmplID.ToString(), databean.EmplName, ajid, jine, mfmc, skr, mfdh, mfsfz, dyrmc, jkrmc, dyrdh, dyrsfz, pggsid, pggs, ajyh, skzh, ajcb, pgf, hkfs, dkll, ghj, dkje, dknx, sfdz, zlqf, qzlmx, wydz, lm, qjlb, bz, signingdate, transfervoucher, whetherstaircase, whetherMonomer, whetherField, highassessmentfee, transferfee, channelfee, buildingname, outmmedium, mortgageservicecharge, databean.data, databean.DeptID);
                }
                catch (Exception ex)
                {
                    // Unlike most actions here, the exception message itself becomes the reply
                    // text, and the payload is "0" rather than an empty string.
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, "0"));
                }

                // A count above zero means the record was stored. Anything else gives the "not
                // saved, try again" message with code 100.
                if (num > 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "亲：信息已经保存成功啦", ""));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "新增保存不成功，请重新再试一下！", ""));
                }
            }
            else if (panduan == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (panduan == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        #endregion


        #region 查询所有按揭进度
        /// <summary>
        /// 查询所有按揭(登陆人)
        /// </summary>
        /// <param name="token">登录令牌</param>
        /// <returns></returns>
        public ActionResult SeletcAll(string token, string nowpage = "1")
        {

            int panduan = 0;
            Employee databean = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    databean = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    panduan = -1;
                }
            }
            else
            {
                panduan = -3;
            }
            if (panduan == 0)
            {
                IList<AjxxModel> cdz = null;
                try
                {
                    // nowpage is passed as a string with a default of "1", and paging is left to
                    // the DAL. The list is scoped by the caller's EmplID from the token, sent as
                    // text.
                    cdz = Ajqz_ZCCDAL.SeletcAll(databean.EmplID.ToString(), databean.data, nowpage);
                }
                catch (Exception )
                {
                    // The empty list assigned here is what the failure reply carries, so clients
                    // get an empty array rather than null with the 参数有误 message.
                    cdz = new List<AjxxModel>();
                    return Json(PlatformApi.getReturnDataInfo(100, "参数有误", cdz));
                }

                // An empty result is still a 200 success with an empty list. Both branches send
                // the same payload.
                if (cdz.Count > 0)
                {
                    for (int i = 0; i < cdz.Count; i++)
                    {
                        // CreateTime is cut to its yyyy-MM-dd date part before the later step that
                        // blanks a null CreateTime. That order matters because
                        // Convert.ToDateTime("") throws, whereas a null value is kept as null here
                        // and blanked afterwards. This loop runs outside the try, so an
                        // unparseable CreateTime escapes as an exception instead of a 参数有误 reply.
                        cdz[i].CreateTime = cdz[i].CreateTime == null ? null : Convert.ToDateTime(cdz[i].CreateTime).ToString("yyyy-MM-dd");
                        // Each displayed column is turned from null into an empty string, so the
                        // client receives a string for every field in every row.
                        cdz[i].Zt = cdz[i].Zt == null ? "" : cdz[i].Zt;
                        cdz[i].Wydz = cdz[i].Wydz == null ? "" : cdz[i].Wydz;
                        cdz[i].Dyrmc = cdz[i].Dyrmc == null ? "" : cdz[i].Dyrmc;
                        cdz[i].CreateTime = cdz[i].CreateTime == null ? "" : cdz[i].CreateTime;
                        cdz[i].Jkrmc = cdz[i].Jkrmc == null ? "" : cdz[i].Jkrmc;
                        cdz[i].Ajbh = cdz[i].Ajbh == null ? "" : cdz[i].Ajbh;
                    }
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", cdz));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", cdz));
                }
            }
            else if (panduan == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (panduan == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        #endregion
        #region 更新按揭状态
        /// <summary>
        /// The status date is checked before the token is touched. A future ztrq therefore gets the
        /// 300 reply even when the service is stopped or the token is bad. PositionName and bz are
        /// taken from the request as sent.
        /// </summary>
        public ActionResult UpdateAjzt(string token, string ajid, string zt, string ztrq, string bz,string PositionName="")
        {
            int panduan = 0;
            // Any ztrq other than "" enters this check, null included. Convert.ToDateTime(null)
            // yields DateTime.MinValue, whose difference from today is negative, so a null date
            // always passes. A string that cannot be parsed throws a FormatException here, outside
            // any try.
            if (ztrq != "")
            {
                DateTime dt = DateTime.Today;
                DateTime ztrq1 = Convert.ToDateTime(ztrq);
                // Days counts whole days from today's midnight. A time later today, such as 23:00,
                // gives 23 hours and Days 0, so it is accepted. Tomorrow's midnight gives 24 hours
                // and Days 1, so it is rejected with code 300.
                int i = ztrq1.Subtract(dt).Days;
                if (i > 0)
                {
                    panduan = 1;
                }
            }
            // For the 按揭专员 position, the submitted date is replaced with the current timestamp
            // including seconds. This happens only after the future-date check, so a future ztrq
            // from that position is still refused even though it would have been overwritten.
            if (PositionName=="按揭专员")
            {
                ztrq = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            if (panduan == 1)
            {
                // 300 is used only by this check, which lets clients tell a date problem apart
                // from the 100 failures.
                return Json(PlatformApi.getReturnDataInfo(300, "只能选择今天以前的日期！", ""));
            }
            else
            {
                int panduan1 = 0;
                Employee databean = new Employee();
                if (SettingController.isStop == "0")
                {
                    try
                    {
                        databean = tool.deSerializerModel(token);
                    }
                    catch (Exception)
                    {
                        panduan1 = -1;
                    }
                }
                else
                {
                    panduan1 = -3;
                }
                if (panduan1 == 0)
                {
                    // The status change is recorded under the token's employee ID and name with
                    // the chosen zt, ztrq and bz. The DAL's positive return count decides between
                    // success and the retry message.
                    if (Ajqz_ZCCDAL.UpdateAjzt(databean.EmplID.ToString(), databean.EmplName, databean.data, ajid, zt, ztrq, bz) > 0)
                    {
                        return Json(PlatformApi.getReturnDataInfo(200, "操作成功", ""));
                    }
                    else
                    {
                        return Json(PlatformApi.getReturnDataInfo(100, "操作失误请重试", ""));
                    }
                }
                else if (panduan1 == -1)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
                }
                else if (panduan1 == -3)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
                }
            }
        }
        #endregion
        #region 查询字段银行和评估公司
        /// <summary>
        /// 查询银行公司
        /// </summary>
        /// <returns></returns>
        public ActionResult BankAndComp(string token)
        {
            int panduan = 0;
            Employee databean = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    databean = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    panduan = -1;
                }
            }
            else
            {
                panduan = -3;
            }
            if (panduan == 0)
            {
                IList<BankAndCompModel> list = null;
                List<string> bank = new List<string>();
                List<string> comp = new List<string>();
                try
                {
                    // A single DAL call returns banks and appraisal companies together. They are
                    // split by CompType in the loop below.
                    list = Ajqz_ZCCDAL.BankAndComp(databean.data);
                }
                catch (Exception)
                {
                    // On failure the client still gets the {bank, comp} object with two empty
                    // lists, so the payload has the same shape as on success.
                    var data = new { bank, comp };
                    return Json(PlatformApi.getReturnDataInfo(100, "参数有误", data));
                }
                if (list.Count > 0)
                {
                    foreach (var item in list)
                    {
                        // Only the exact type 评估公司 goes into comp. Every other CompType, null
                        // included, is treated as a bank.
                        if (item.CompType == "评估公司")
                        {
                            comp.Add(item.CompName);
                        }
                        else
                        {
                            bank.Add(item.CompName);
                        }
                    }
                    var data = new { bank, comp };
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", data));
                }
                else
                {
                    var data = new { bank, comp };
                    // No rows is reported as code 100 with two empty lists, unlike SeletcAll,
                    // where an empty result counts as success.
                    return Json(PlatformApi.getReturnDataInfo(100, "没有数据", data));
                }

            }
            else if (panduan == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (panduan == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        #endregion

        #region 获取楼盘名称
        /// <summary>
        /// 获取楼盘名称
        /// </summary>
        /// <param name="kind">房产类型(0全部,2 business,3 esf,其他 house)</param>
        /// <param name="key">关键词</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult SearchBuild(int kind, string key, string token)
        {
            int panduan = 0;
            Employee databean = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    databean = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    panduan = -1;
                }
            }
            else
            {
                panduan = -3;
            }
            if (panduan == 0)
            {
                IList<BankAndCompModel> build = new List<BankAndCompModel>();
                IList<BuildInfoModel> list = null;
                // kind chooses the search scope: 2 maps to business, 3 to esf, and 0 to an empty
                // string. Every other value, such as 1 or -5, falls back to house.
                string bd = "house";
                if (kind == 2)
                    bd = "business";
                else if (kind == 3)
                    bd = "esf";
                else if (kind == 0)
                    bd = "";
                try
                {
                    // The search goes through Common.GetBuildName rather than the mortgage DAL,
                    // with the keyword passed on unchanged.
                    list = Common.GetBuildName(key, bd, databean.data);
                }
                catch (Exception)
                {
                    list = new List<BuildInfoModel>();
                    // The reply carries the empty build list declared above, not the list variable
                    // that was just reset.
                    return Json(PlatformApi.getReturnDataInfo(100, "参数有误", build));
                }

                // Each building is repackaged as a BankAndCompModel, with CompType holding the
                // BuildID as text and CompName holding the building name. The client therefore
                // reads the same two fields as in the bank and company lookups.
                foreach (var item in list)
                {
                    BankAndCompModel bank = new BankAndCompModel();
                    bank.CompType = item.BuildID.ToString();
                    bank.CompName = item.BuildName;
                    build.Add(bank);
                }
                // A search with no matches still returns 200 with an empty list.
                return Json(PlatformApi.getReturnDataInfo(200, "操作成功", build));
            }
            else if (panduan == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (panduan == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        #endregion


        #region 看是否有权限新增按揭

        //看是否有权限新增按揭
        public ActionResult Panduan(string token)
        {
            int panduan = 0;
            Employee databean = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    databean = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    panduan = -1;
                }
            }
            else
            {
                panduan = -3;
            }
            if (panduan == 0)
            {
                string str = "";
                try
                {
                    // The permission result is the DAL's string, returned unchanged with code 200.
                    // This action adds no interpretation of its content.
                    str = Ajqz_ZCCDAL.Panduan(databean.EmplID, databean.data);
                }
                catch (Exception)
                {
                    str = "";
                    // A DAL exception returns an empty string with code 100, so an empty payload
                    // alone does not show whether the call failed.
                    return Json(PlatformApi.getReturnDataInfo(100, "参数有误", str));
                }
                return Json(PlatformApi.getReturnDataInfo(200, "操作成功", str));
            }
            else if (panduan == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (panduan == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        #endregion



        #region 获取改变后数据
        /// <summary>
        /// 获取改变后数据
        /// </summary>
        /// <param name="ajzt"></param>
        /// <returns></returns>
        public ActionResult Gxkxx(string token, string ajzt)
        {
            int panduan = 0;
            Employee databean = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    databean = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    panduan = -1;
                }
            }
            else
            {
                panduan = -3;
            }
            if (panduan == 0)
            {
                // Builds the list of statuses the client may pick next, based on the current
                // status ajzt. The checks are separate ifs, but each compares against a different
                // literal, so at most one of them adds entries.
                List<string> list = new List<string>();
                if (ajzt == "")
                {
                    // An empty status stands for a record with no status yet, whose only next step
                    // is 签件未交. A null ajzt matches none of these tests and ends up as a single
                    // null entry.
                    list.Add("签件未交");
                }
                if (ajzt == "签件未交")
                {
                    list.Add("已交件");
                }
                // 已交件 is the only branch point: it can move to 审批通过, 已退件 or 换签. 换签 leads back to
                // 已交件, so the pair can cycle until approval or return.
                if (ajzt == "已交件")
                {
                    list.Add("审批通过");
                    list.Add("已退件");
                    list.Add("换签");
                }
                if (ajzt == "换签")
                {
                    list.Add("已交件");
                }
                // After approval the chain is linear: 审批通过, then 抵押资料回公司, 证回公司, 证回银行, and finally
                // 已放款.
                if (ajzt == "审批通过")
                {
                    list.Add("抵押资料回公司");
                }
                if (ajzt == "抵押资料回公司")
                {
                    list.Add("证回公司");
                }
                if (ajzt == "证回公司")
                {
                    list.Add("证回银行");
                }
                if (ajzt == "证回银行")
                {
                    list.Add("已放款");
                }
                // A status with no listed successor, such as 已退件, 已放款 or an unknown string, yields
                // a one-item list holding the current status. The client therefore always receives
                // at least one option.
                if (list.Count == 0)
                {
                    list.Add(ajzt);
                }
                // The reply is 200 whether or not the status was recognised.
                return Json(PlatformApi.getReturnDataInfo(200, "操作成功", list));
            }
            else if (panduan == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (panduan == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        #endregion

        /// <summary>
        /// 新增信息所关联到的数据
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        #region 新增信息所关联到的数据

        public ActionResult AllPrice(string token,string lpmc="", string minpic = "0", string maxpic = "99999999", string nowpage = "1", string ordertime = "0", string orderprice = "0")
        {
            int panduan = 0;
            Employee databean = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    databean = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    panduan = -1;
                }
            }
            else
            {
                panduan = -3;
            }
            if (panduan == 0)
            {
                IList<AllPriceModel> list = null;
                // An explicitly empty minpic or maxpic is reset to the same bounds as the
                // defaults, "0" and "99999999". The DAL then receives a numeric string for both
                // ends of the price range.
                if (minpic == "")
                {
                    minpic = "0";
                }
                if (maxpic == "")
                {
                    maxpic = "99999999";
                }
                try
                {
                    // The name filter lpmc, the price bounds, the page, and the ordertime and
                    // orderprice flags (both "0" by default) are all passed as strings. Filtering
                    // and ordering happen in the DAL.
                    list = Ajqz_ZCCDAL.AllPrice(databean.EmplID.ToString(), databean.data, lpmc, minpic, maxpic, nowpage, ordertime, orderprice);
                    for (int i = 0; i < list.Count; i++)
                    {
                        // A null Mj is blanked inside the try. If the DAL returned null, the Count
                        // access throws here and the reply carries that exception's message with
                        // code 100.
                        if (list[i].Mj==null)
                        {
                            list[i].Mj = "";
                        }
                    }
                }
                catch (Exception ex)
                {
                    list = new List<AllPriceModel>();
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, list));
                }

                // A second pass after the try replaces a null Pggs with an empty string before the
                // list is returned.
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].Pggs==null)
                    {
                        list[i].Pggs = "";
                    }
                }
                return Json(PlatformApi.getReturnDataInfo(200, "操作成功", list));
            }
            else if (panduan == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (panduan == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        /// <summary>
        /// 提醒信息
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public ActionResult Ajtx(string token)
        {
            int panduan = 0;
            Employee databean = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    databean = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    panduan = -1;
                }
            }
            else
            {
                panduan = -3;
            }
            if (panduan == 0)
            {
                try
                {
                    IList<Ajtxinfo> list = null;
                    // Reminders come from MopanDAL for the token's employee. The try also wraps
                    // the building of the reply, so any failure takes the placeholder error path.
                    list = MopanDAL.SelectAjtx(databean.EmplID, databean.data);
                    // An empty result is replaced by one placeholder reminder with AjID 0,
                    // InfoType 0 and empty strings. The client always receives at least one
                    // element, and the placeholder is the one whose AjID is 0.
                    if (list.Count==0)
                    {
                        list = new List<Ajtxinfo>();
                        Ajtxinfo item = new Ajtxinfo();
                        item.AjID = 0;
                        item.Ajbh = "";
                        item.Wydz = "";
                        item.InfoType = 0;
                        item.InfoStr = "";
                        item.Ztrq = "";
                        list.Add(item);
                    }
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", list));
                }
                catch (Exception)
                {
                    // The failure path returns the same placeholder item, but with code 100 and
                    // 参数错误 as the message. Clients must check the code to tell an error from an
                    // empty reminder list.
                    IList<Ajtxinfo> list = new List<Ajtxinfo>();
                    Ajtxinfo item = new Ajtxinfo();
                    item.AjID = 0;
                    item.Ajbh = "";
                    item.Wydz = "";
                    item.InfoType = 0;
                    item.InfoStr = "";
                    item.Ztrq = "";
                    list.Add(item);
                    return Json(PlatformApi.getReturnDataInfo(100, "参数错误", list));
                }
            }
            else if (panduan == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (panduan == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        #endregion


        #region 按揭详情
        /// <summary>
        /// 按揭详情
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public ActionResult Ajdetail(string token, string ajid)
        {
            int panduan = 0;
            Employee databean = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    databean = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    panduan = -1;
                }
            }
            else
            {
                panduan = -3;
            }
            if (panduan == 0)
            {
                IList<AjdetailModel> list1 = null;
                try
                {
                    // The argument order here is the token's data value first, then ajid. A DAL
                    // exception gives an empty list with 参数有误, and success uses the text 查询成功.
                    list1 = MopanDAL.Ajdetail(databean.data, ajid);
                }
                catch (Exception)
                {
                    list1 = new List<AjdetailModel>();
                    return Json(PlatformApi.getReturnDataInfo(100, "参数有误", list1));
                }
                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", list1));
            }
            else if (panduan == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (panduan == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        #endregion

        /// <summary>
        /// 历史跟进
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        #region 历史跟进
        public ActionResult HistoryRecord(string token, string ajid)
        {
            int panduan = 0;
            Employee databean = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    databean = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    panduan = -1;
                }
            }
            else
            {
                panduan = -3;
            }
            if (panduan == 0)
            {
                IList<AjztgxModel> list1 = null;
                try
                {
                    // History is fetched with data, ajid and the caller's EmplID, in that order. A
                    // failure returns the exception message with an empty list.
                    list1 = MopanDAL.HistoryRecord(databean.data, ajid, databean.EmplID);
                }
                catch (Exception ex)
                {
                    list1 = new List<AjztgxModel>();
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, list1));
                }
                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", list1));
            }
            else if (panduan == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (panduan == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        #endregion

        #region 查询产品修改记录
        /// <summary>
        /// 查询产品修改记录
        /// </summary>
        /// <param name="token">登录令牌</param>
        /// <returns></returns>
        public ActionResult AjxxUpdateLog(string token,int nowpage=1)
        {
            int panduan = 0;
            Employee databean = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    databean = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    panduan = -1;
                }
            }
            else
            {
                panduan = -3;
            }
            if (panduan == 0)
            {
                IList<AjxxlogModel> list = null;
                try
                {
                    // nowpage is an int here, defaulting to 1, unlike the string page numbers in
                    // SeletcAll and AllPrice. Only nowpage and the token's data value reach the
                    // DAL.
                    list = Ajqz_ZCCDAL.AjxxUpdateLog(nowpage,databean.data);
                }
                catch (Exception ex)
                {
                    list = new List<AjxxlogModel>();
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, list));
                }

                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", list));
            }
            else if (panduan == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (panduan == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        #endregion

        #region 产品修改记录详情
        /// <summary>
        /// 产品修改记录详情
        /// </summary>
        /// <param name="ajxxhisid">按揭修改历史ID</param>
        /// <returns></returns>
        public ActionResult AjxxUpdateDetail(string token,string ajxxhisid, string ajbh)
        {
            int panduan = 0;
            Employee databean = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    databean = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    panduan = -1;
                }
            }
            else
            {
                panduan = -3;
            }
            if (panduan == 0)
            {
                List<AjxxUpdateDetailModel> list = null;
                try
                {
                    // The DAL receives ajxxhisid, the data value, then ajbh, and returns a List
                    // rather than an IList. Errors return the exception message with an empty
                    // list.
                    list = Ajqz_ZCCDAL.AjxxUpdateDetail(ajxxhisid, databean.data, ajbh);
                }
                catch (Exception ex)
                {
                    list = new List<AjxxUpdateDetailModel>();
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, list));
                }

                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", list));
            }
            else if (panduan == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (panduan == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        #endregion

        #region 按揭员业绩
        public ActionResult Ajyglist(string token, string begintime, string endtime)
        {
            int panduan = 0;
            Employee databean = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    databean = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    panduan = -1;
                }
            }
            else
            {
                panduan = -3;
            }
            if (panduan == 0)
            {
                IList<AjygModel> list = null;
                try
                {
                    // begintime and endtime are not checked here and go to the DAL as raw strings,
                    // together with the caller's EmplID.
                    list = Ajqz_ZCCDAL.Ajyglist(databean.EmplID, databean.data, begintime, endtime);
                }
                catch (Exception ex)
                {
                    list = new List<AjygModel>();
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, list));
                }

                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", list));
            }
            else if (panduan == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (panduan == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        #endregion

        #region 按揭员业绩详细
        public ActionResult AjDetailList(string token, string eid, string type, string begintime, string endtime)
        {
            int panduan = 0;
            Employee databean = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    databean = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    panduan = -1;
                }
            }
            else
            {
                panduan = -3;
            }
            if (panduan == 0)
            {
                IList<AjmoreModel> list = null;
                try
                {
                    // The staff member is chosen by eid from the request, not by the token's
                    // EmplID. type is passed last, after the two time bounds.
                    list = Ajqz_ZCCDAL.AjDetailList(eid, databean.data, begintime, endtime, type);
                }
                catch (Exception ex)
                {
                    list = new List<AjmoreModel>();
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, list));
                }

                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", list));
            }
            else if (panduan == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (panduan == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        #endregion

        #region 查询字段评估公司
        /// <summary>
        /// 查询评估
        /// </summary>
        /// <returns></returns>
        public ActionResult GetComp(string token)
        {
            int panduan = 0;
            Employee databean = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    databean = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    panduan = -1;
                }
            }
            else
            {
                panduan = -3;
            }
            if (panduan == 0)
            {
                IList<BankAndCompModel> list = null;
                List<string> bank = new List<string>();
                List<string> comp = new List<string>();
                try
                {
                    // Uses the same DAL call as BankAndComp and splits rows the same way. Only the
                    // 评估公司 names are returned, as a plain list rather than the {bank, comp}
                    // object.
                    list = Ajqz_ZCCDAL.BankAndComp(databean.data);
                }
                catch (Exception)
                {
                    // On failure the empty comp list is returned, so the payload is a list on
                    // every path of this action past the gate.
                    return Json(PlatformApi.getReturnDataInfo(100, "参数有误", comp));
                }
                if (list.Count > 0)
                {
                    foreach (var item in list)
                    {
                        if (item.CompType == "评估公司")
                        {
                            comp.Add(item.CompName);
                        }
                        else
                        {
                            bank.Add(item.CompName);
                        }
                    }
                    // Names are returned in DAL order. Duplicates are not removed.
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", comp));
                }
                else
                {
                    // No rows gives code 100 with an empty list, as in BankAndComp.
                    return Json(PlatformApi.getReturnDataInfo(100, "没有数据", comp));
                }

            }
            else if (panduan == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (panduan == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        #endregion



        #region 获取带看签约页面数据

        /// <summary>
        /// 获取带看签约页面数据
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public ActionResult AjSigncategory(string token)
        {
            int panduan = 0;
            Employee databean = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    databean = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    panduan = -1;
                }
            }
            else
            {
                panduan = -3;
            }
            if (panduan == 0)
            {
                IList<AjAddSigncategoryModel> list = null;
                try
                {
                    // The signing-page lookup depends only on the token's data value. No employee
                    // ID or name is passed, so every caller sharing that value gets the same list.
                    list = Ajqz_ZCCDAL.AjAddSigncategoryD(databean.data);
                }
                catch (Exception)
                {
                    list = new List<AjAddSigncategoryModel>();
                    return Json(PlatformApi.getReturnDataInfo(100, "参数有误", list));
                }
                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", list));
            }
            else if (panduan == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (panduan == -3)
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
