/*
 * Serves four POST actions for a sales app: a paged score list, the option list used when adding a
 * customer, adding a customer, and revealing an owner's phone number. Each action first checks
 * SettingController.isStop and then decodes the token into an Employee. A decode failure becomes
 * code -1 and a stopped system becomes -3, and only code 0 reaches the data layer. The decoded
 * emp.data goes to every DAL call, and PerfectCustomer reads it as URL-encoded JSON carrying a
 * database name. Every outcome is returned as JSON from PlatformApi.getReturnDataInfo, with 200
 * for success and 100 for refusals, or 300 for the forced-exit case.
 */
using ApiModel;
using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;

namespace EvneTix.Controllers
{
    /// <summary>
    /// The actions keep no instance state; the only shared state they read is the static
    /// SettingController.isStop flag.
    /// </summary>
    public class Achievement_ZCController : Controller
    {
        /// <summary>
        /// Returns one page of score rows from ProtocolDAL.getScores for the given employee, search
        /// type and department. Numeric arguments arrive as strings and are parsed with
        /// Convert.ToInt32, so a null string becomes 0, while a non-numeric one throws
        /// FormatException, which is not caught here.
        /// </summary>
        [HttpPost]
        public ActionResult MyManagerList(string nowpage, string searchtype, string deptid, string emplid, string token,string isload = "0")
        {
            int code = 0;
            Employee emp = new Employee();
            // isStop must be exactly "0" for a request to proceed; any other value, null included,
            // yields code -3 without the token being read.
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {
                try
                {
                    // A token that fails to deserialize throws, and the exception becomes code -1;
                    // emp then stays the empty Employee created above.
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    code = -1;
                }
            }
            else
            {
                code = -3;
            }
            if (code == 0)
            {
                var results = new object();
                int rows;
                SumDistrModel paramSum;
                IList<DistrDetailModel> result;
                DetailSumDistrModel detailsum;
                results = 0;
                DataSet ds = new DataSet();
                // Page size is fixed at 20, and the caller's isload is the value passed here. The
                // requesting employee's EmplID and data go in alongside the emplid being queried.
                ProtocolDAL.getScores(Convert.ToInt32(emplid), Convert.ToInt32(searchtype), Convert.ToInt32(isload), Convert.ToInt32(deptid), 20, Convert.ToInt32(nowpage), out ds, out rows, out paramSum, out result, out detailsum,emp.EmplID,emp.data);
                // isload is then recomputed from nowpage, so the response shape depends only on
                // whether nowpage is exactly "1". Page "1" gets the summary and the total row
                // count, while "2", or even "01", gets an empty summary and empty rows with just
                // the page data.
                if (nowpage == "1")
                {
                    isload = "0";
                }
                else
                {
                    isload = "1";
                }
                if (Convert.ToInt32(isload) == 0)
                {
                    // A null or empty DistrSum is replaced with "0", so the first page never
                    // reports an empty sum.
                    if (string.IsNullOrEmpty(detailsum.DistrSum))
                    {
                        detailsum.DistrSum = "0";
                    }
                    results = new { summary = detailsum, data = result, rows = rows };
                }
                else
                {
                    results = new { summary = "", data = result, rows = "" };
                }
                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", results));
            }
            else if (code == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (code == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        /// <summary>
        /// Returns the parameter list stored under the customer-adding category for the employee's
        /// data source, wrapped as a success. Apart from the token, it needs no input.
        /// </summary>
        [HttpPost]
        public ActionResult Perfect(string token)
        {
            int code = 0;
            Employee emp = new Employee();
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    code = -1;
                }
            }
            else
            {
                code = -3;
            }
            if (code == 0)
            {
                var mymodel = CommonDAL.getParameterList("新增客源", emp.data);
                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", mymodel));
            }
            else if (code == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (code == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        /// <summary>
        /// Adds a customer from a JSON EditCustomerModel. It validates the surname, splits the
        /// name, calls CustomerDAL.editCustomer, optionally sends an SMS, and maps editCustomer's
        /// result code to a message.
        /// </summary>
        [HttpPost]
        public ActionResult PerfectCustomer(string token,string json)
        {
            int code = 0;
            string codeMsg = "";
            Employee emp = new Employee();
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    code = -1;
                }
            }
            else
            {
                code = -3;
            }
            if (code == 0)
            {
                JavaScriptSerializer jss = new JavaScriptSerializer();//构造 对象
                // CustomerName is expected as "surname,given". A null CustomerName makes the Split
                // calls below throw NullReferenceException, which is not caught.
                EditCustomerModel akmodels = (EditCustomerModel)jss.Deserialize(json, typeof(EditCustomerModel));
                // The version string and the two company info values are read once here. They are
                // reused for the surname message, for choosing the editCustomer overload and for
                // the SMS condition.
                string newIntoCustomerVER = Common.Getversion(emp.data);
                var smsStr = CommonDAL.getCompanyInfo("Sms地址", emp.data);
                var ssgs = CommonDAL.getCompanyInfo("公司名称", emp.data);
                // Only the text before the first comma is checked. A result of 0 rejects the
                // request before anything is written, and the message is chosen by company name
                // and, for one company, by the database name decoded from emp.data.
                if (CustomerDAL.XSyanzheng_BELVITO(akmodels.CustomerName.Split(',')[0], emp.data) == 0)
                {
                    if (ssgs == "到家了")
                    {
                        if (new JavaScriptSerializer().Deserialize<GJL.APP.Domain.City>(HttpUtility.UrlDecode(emp.data)).database.ToLower() == "remy")
                        {
                            codeMsg = "亲，你输入的姓氏在公司系统里面不存在，请联系开发管理部值班QQ新增";
                        }
                        else
                        {
                            codeMsg = "亲，你输入的姓氏在公司系统里面不存在，请通讯录联系李明新增！";
                        }
                    }
                    else
                    {
                        codeMsg = "亲，你输入的姓氏在公司系统里面不存在，请联系系统管理员新增！";
                    }

                    return Json(PlatformApi.getReturnDataInfo(100, codeMsg, ""));
                }
                try
                {
                    akmodels.FirstName = akmodels.CustomerName.Split(',')[0];
                    akmodels.Lastname = akmodels.CustomerName.Split(',')[1];
                }
                catch (Exception)
                {
                    akmodels.FirstName = akmodels.CustomerName;
                    akmodels.Lastname = "";
                }
                // Once commas are removed, the first character becomes Lastname and the rest
                // FirstName. For example, "王,小明" becomes "王小明" with Lastname "王" and FirstName
                // "小明". A one-character name gives Lastname equal to it and an empty FirstName,
                // and an empty name leaves both empty.
                akmodels.CustomerName = akmodels.CustomerName.Replace(",", "");
                if (akmodels.CustomerName.Length > 1)
                {
                    akmodels.Lastname = akmodels.CustomerName.Substring(0, 1);
                    akmodels.FirstName = akmodels.CustomerName.Substring(1, akmodels.CustomerName.Length - 1);
                }
                else
                {
                    akmodels.Lastname = akmodels.CustomerName;
                    akmodels.FirstName = "";
                }
                int rows = 0;
                // For one version value, editCustomer gets an extra trailing "1"; otherwise the
                // shorter overload runs. Both calls pass the fixed "开发" value and the current
                // employee's ID and name twice.
                if (newIntoCustomerVER == "zalrovel")
                {
                    rows = CustomerDAL.editCustomer(akmodels, emp.CustomerTop, emp.DeptID, emp.DeptName, emp.EmplID, emp.EmplName, "开发", emp.EmplID, emp.EmplName, emp.data,"1");
                }
                else
                {
                    rows = CustomerDAL.editCustomer(akmodels, emp.CustomerTop, emp.DeptID, emp.DeptName, emp.EmplID, emp.EmplName, "开发", emp.EmplID, emp.EmplName, emp.data);
                }
                // Any non-negative rows value counts as success. A value of 1 gives the message
                // that the customer moved from the public pool into the employee's private pool,
                // and any other non-negative value gives the plain added message.
                if (rows >= 0)
                {
                    // The SMS goes out only for the second-hand-housing class, and only when both
                    // the version and the company name match. It runs on a new thread, so the
                    // response does not wait for the send.
                    if (akmodels.Cclass == "二手房" && newIntoCustomerVER == "zalrovel" && ssgs == "到家了")
                    {
                        //系统正常，发送短信
                        string simParam = "【" + emp.CompanyShortName + "】我是您的专属经纪人" + emp.EmplName + "，电话" + emp.Phone + "，投诉电话" + emp.CompanyTel + "。";//短信参数内容
                        // This key:value string is what reaches SettingController.sendSMS,
                        // together with the customer's first phone number and a template code,
                        // packed as a string array.
                        simParam = "emplname:" + emp.EmplName + ",phone:" + emp.Phone + ",checkphone:" + emp.CompanyTel;//短信参数内容
                        System.Threading.Thread smsSend = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(SettingController.sendSMS));
                        smsSend.Start(new string[] { simParam, akmodels.CustomerTel1, "SMS_136866938" });
                    }
                    if (rows == 1)
                    {
                        codeMsg = "该客户已从公客转成了您的私客，重要提醒：请今天务必打一条跟进，以免跳公";
                    }
                    else
                    {
                        codeMsg = "新增成功";
                    }
                    return Json(PlatformApi.getReturnDataInfo(200, codeMsg, ""));
                }
                else if (rows == -1)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "亲，该客源编号已经存在，无法再次新增", ""));
                }
                else if (rows == -2)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "亲，系统里面已经存在此客户信息，无法再次新增", ""));
                }
                else if (rows == -3)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "亲，系统里面已经存在此客户信息，无法再次新增", ""));
                }
                else if (rows == -4)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "亲，您的私客池数量已经满了，请把个人私客【除了我租，我购】状态的客源转公至私客数量上限以下，才能再次新增", ""));
                }
                else if (rows == -5)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "亲，新增的客源失败了，请待会再试一下", ""));
                }
                else if (rows == -6)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "亲，发送审批失败，请稍后待会再新增试试", ""));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "亲，新增的数据有问题，请联系开发管理部值班QQ", ""));
                }
            }
            else if (code == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "亲，你的登录数据有问题，请重新登录再试一下", ""));
            }
            else if (code == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "亲，系统正在升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "亲，你的登录数据有问题，请重新登录再试一下", ""));
            }
        }

        /// <summary>
        /// Asks XundianDAL.LookPhone whether the employee may view the phone for CustomerID and
        /// turns its code into a message. The employee with EmplID 1 skips the check and always
        /// gets success.
        /// </summary>
        [HttpPost]
        public ActionResult unLockPhone(string token, string CustomerID)
        {
            int code = 0;
            Employee emp = new Employee();
            string dicdel = "";
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    code = -1;
                }
            }
            else
            {
                code = -3;
            }
            if (code == 0)
            {
                int rws = 1;
                if (emp.EmplID != 1)
                {
                    // LookPhone is called with a fixed "0" argument; a positive result means
                    // viewing is allowed.
                    rws = XundianDAL.LookPhone(emp.EmplID, "0", CustomerID, emp.data);
                    if (rws <= 0)
                    {
                        // For a non-positive result, CommonDAL.warn is checked first when the
                        // isCreateRCode app setting is "1". If warn returns true, the response is
                        // code 300 with an exit marker, which overrides the specific reason.
                        // Because of &&, warn is not called when the setting is off.
                        if (ConfigurationManager.AppSettings["isCreateRCode"] == "1" && CommonDAL.warn(CustomerID, emp.EmplID, emp.data))
                        {
                            return Json(PlatformApi.getReturnDataInfo(300, "亲，不好意思，您违反了系统规则，即将退出程序", "退出"));
                        }
                        else if (rws == -1)
                        {
                            // Each remaining code maps to its own reason: the daily view limit,
                            // the owner's daily caller limit, the public-listing view limit, a
                            // received deposit, a locked listing, and, for -9 to -12, missing
                            // permissions or a sealed period.
                            return Json(PlatformApi.getReturnDataInfo(100, "查看次数已达今日上限", ""));
                        }
                        else if (rws == -2)
                        {
                            return Json(PlatformApi.getReturnDataInfo(100, "亲，该业主今天通话人数超过限制，不能再联系，请明日再试哟", ""));
                        }
                        else if (rws == -3)
                        {
                            return Json(PlatformApi.getReturnDataInfo(100, "公客被看次数已达今日上限", ""));
                        }
                        else if (rws == -5)
                        {
                            return Json(PlatformApi.getReturnDataInfo(100, "该房源已收诚意金，暂不能查看业主电话。", ""));
                        }
                        else if (rws == -6)
                        {
                            return Json(PlatformApi.getReturnDataInfo(100, "该房源已锁定，只能由合同签约人及上级领导查看。", ""));
                        }
                        else if (rws == -9)
                        {
                            return Json(PlatformApi.getReturnDataInfo(100, "您没有查看该全程房业主电话的权限", ""));
                        }
                        else if (rws == -10)
                        {
                            return Json(PlatformApi.getReturnDataInfo(100, "您没有查看该业主电话的权限", ""));
                        }
                        else if (rws == -11)
                        {
                            return Json(PlatformApi.getReturnDataInfo(100, "私盘房源开发归属人和其直属上级可以查看房源电话", ""));
                        }
                        else if (rws == -12)
                        {
                            return Json(PlatformApi.getReturnDataInfo(100, "封盘期间业主联系电话禁止查询", ""));
                        }
                    }
                    // A positive rws ends here as a success. So does a non-positive value with no
                    // branch above, such as 0 or -4.
                    return Json(PlatformApi.getReturnDataInfo(200, "查看成功", ""));
                } 
                else if (emp.EmplID == 1)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "查看成功", ""));
                }
                else if (rws == -1)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "查看次数已达今日上限", ""));
                }
                else if (rws == -2 && dicdel == "0")
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "业主被看次数已达今日上限", ""));
                }
                else if (rws == -2)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "亲，该业主今天通话人数超过限制，不能再联系，请明日再试哟", ""));
                }
                else if (rws == -3)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "公客被看次数已达今日上限", ""));
                }
                else if (rws == -5)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "该房源已收诚意金，暂不能查看业主电话。", ""));
                }
                else if (rws == -6)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "该房源已锁定，只能由合同签约人及上级领导查看。", ""));
                }
                else if (rws == -9)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "您没有查看该全程房业主电话的权限", ""));
                }
                else if (rws == -10)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "您没有查看该业主电话的权限", ""));
                }
                else if (rws == -11)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "私盘房源开发归属人和其直属上级可以查看房源电话", ""));
                }
                else if (rws == -12)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "封盘期间业主联系电话禁止查询", ""));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "参数传入有误", ""));
                }
            }
            else if (code == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (code == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
    }
}
