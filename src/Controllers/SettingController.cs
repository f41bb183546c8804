/*
 * Serves a mobile client's settings and sign-in API: it reports app versions, signs employees in
 * and issues tokens, changes passwords, and rechecks logins, tokens, exam status and a pending
 * count, returning JSON through PlatformApi result wrappers. Static fields read from appSettings
 * act as switches shared by every request: isStop makes several actions refuse with an upgrade
 * message, and isTest relaxes checks. Login builds an Employee, serializes it into Token with
 * GJL.APP.DBUtility.tool.serializerModel and, on its main success path, records it with
 * CommonDAL.addToken. UpdPwd, CheckToken, GetBBNum and CheckLogin turn such a token back into an
 * Employee with tool.deSerializerModel and pass its data field on as the city selector. Static
 * helpers send SMS and push notices only when their switches are on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using GJL.APP.Domain;
using GJL.APP.Compoent;
using ApiModel;
using System.Data.SqlClient;
using System.ServiceModel;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.Web.Security;
using Microsoft.Net.Helper;

namespace EvneTix.Controllers
{
    /// <summary>
    /// Mixes static helpers, which other code can call without a request, with MVC actions whose
    /// instance fields sjl and ds are set per controller instance.
    /// </summary>
    public class SettingController : Controller
    {
        #region 变量初始化

        /// <summary>
        /// The static settings are read once when the type is initialized, so changes to
        /// appSettings apply only after the application restarts. A missing key yields null, and
        /// every "== \"1\"" or "== \"0\"" test on a null value is false.
        /// </summary>
        public static string pushDomain = ConfigurationManager.AppSettings["pushDomain"];

        public static string time = ConfigurationManager.AppSettings["time"];

        public static string androidUrl = ConfigurationManager.AppSettings["AndroidUrl"];

        /// <summary>
        /// Holds "0" when the service is running. Any other value, including a missing key, makes
        /// Login return -4 and makes CheckLogin, CheckToken and GetBBNum refuse.
        /// </summary>
        public static string isStop = ConfigurationManager.AppSettings["isStop"];

        /// <summary>
        /// Holds "1" for test mode. In test mode Login accepts a -5 attendance failure, and
        /// CheckLogin skips its warning branches.
        /// </summary>
        public static string isTest = ConfigurationManager.AppSettings["isTest"];

        public static string mainFaceImage = ConfigurationManager.AppSettings["mainFaceImage"];

        public static string companyFullName = ConfigurationManager.AppSettings["companyFullName"];

        public static string webMainUrl = ConfigurationManager.AppSettings["webMainUrl"];

        public static string webShortName = ConfigurationManager.AppSettings["webShortName"];

        public static string canGJ = ConfigurationManager.AppSettings["canGJ"];

        /// <summary>
        /// When this is "0", Login clears the bid argument, so a missing bid is not rejected with
        /// -6.
        /// </summary>
        public static string isBanding = ConfigurationManager.AppSettings["isBanding"];

        public static string powerHide = ConfigurationManager.AppSettings["powerHide"];

        public static string innerDomain = ConfigurationManager.AppSettings["innerDomain"];

        /// <summary>
        /// Static initializers run in textual order, so innerDomain already holds its setting when
        /// it is copied here.
        /// </summary>
        public static string viewPic = innerDomain;

        public static string isSms = ConfigurationManager.AppSettings["issms"];

        public static string isPush = ConfigurationManager.AppSettings["ispush"];

        public static string isaudio = ConfigurationManager.AppSettings["isaudio"];

        public static string audiourl = ConfigurationManager.AppSettings["audiourl"];

        #endregion

        /// <summary>
        /// Key under which PlatformApi.storeLoginInfo saves the signed-in Employee and getLoginInfo
        /// reads it back.
        /// </summary>
        public const string storeName = "apiInfo";

        /// <summary>
        /// kind 1 selects iOS and any other value selects Android. code 0 means no update decision
        /// was made, 300 means a newer build is listed, and Android's 200 means the client is at or
        /// above the configured version. vers is parsed with System.Version, so a malformed value
        /// throws FormatException or ArgumentException, and nothing here catches it.
        /// </summary>
        public ActionResult Version(int kind, string vers = "")
        {
            string version = string.Empty;
            string isforce = string.Empty;
            string updinfoios = CommonTool.updinfoios;
            int code = 0;

            if (kind == 1)
            {
                // iOSVersion may list several accepted builds separated by '|'.
                version = ConfigurationManager.AppSettings["iOSVersion"];
                isforce = ConfigurationManager.AppSettings["iosisforce"];
                #region
                // Example: with the list "1.4.7|1.5.0" and vers "1.4.9", the client build is not
                // in the list. 1.4.7 compared with 1.4.9 gives -1, and 1.5.0 compared with 1.4.9
                // gives 1, so code becomes 300 and the configured isforce is kept.
                if (!string.IsNullOrEmpty(vers))
                {
                    if (version.Split('|').Contains(vers))
                    {
                        version = vers;
                    }
                    else
                    {
                        for (int i = 0; i < version.Split('|').Length; i++)
                        {
                            if (new Version(version.Split('|')[i]).CompareTo(new Version(vers)) == 1)
                            {
                                code = 300;
                                break;
                            }
                        }
                    }
                    // A listed client build, or one that no listed build exceeds, clears the force
                    // flag. In the second case version still holds the whole '|' list.
                    if (code == 0)
                    {
                        isforce = "0";
                    }
                    return this.Json(PlatformApi.getReturnData(code, new
                    {
                        version = version,
                        appUrl = ConfigurationManager.AppSettings["iOSUse"],
                        updInfo = updinfoios,
                        isforce = isforce
                    }, ""));
                }

                #endregion
                else
                {
                    return this.Json(PlatformApi.getReturnData(code, new
                    {
                        version = version,
                        appUrl = ConfigurationManager.AppSettings["iOSUse"],
                        updInfo = updinfoios,
                        isforce = isforce
                    }, ""));
                }
            }
            else
            {
                #region Android
                var updinfo = CommonTool.updinfo;
                    // The Android setting is one version, not a list.
                    version = ConfigurationManager.AppSettings["AndroidVersion"];
                    isforce = ConfigurationManager.AppSettings["androidisforce"];
                    if (!string.IsNullOrEmpty(vers))
                    {
                        // If vers equals the setting, code stays 0 and the configured isforce is
                        // returned unchanged. Example: a setting of 2.1.0 and vers 2.0.9 give 300,
                        // while vers 2.2 gives 200 with isforce "0".
                        if (vers != version)
                        {
                            code = new Version(version).CompareTo(new Version(vers)) == 1 ? 300 : 200;
                            if (code == 200)
                            {
                                isforce = "0";
                            }
                        }

                        // Only the reply to a request that supplies vers carries appUse.
                        return this.Json(PlatformApi.getReturnData(code, new
                        {
                            version = version,
                            appUrl = androidUrl,
                            appUse = ConfigurationManager.AppSettings["AndroidUse"],
                            updInfo = updinfo,
                            isforce = isforce
                        }, ""));
                }

                    return this.Json(PlatformApi.getReturnData(code, new
                    {
                        version = version,
                        appUrl = androidUrl,
                        updInfo = updinfo,
                        isforce = isforce
                    }, ""));

                #endregion

            }
        }

        /// <summary>
        /// data must be a string[] with at least three items, passed to sendSms in the order items
        /// 1, 0, 2. Any other object leaves datas null, and the resulting exception is caught.
        /// </summary>
        public static void sendSMS(object data)
        {
            if (isSms == "1")
            {
                string[] datas = data as string[];
                AliyunSMS.SendsmsClient aly = new AliyunSMS.SendsmsClient();
                try
                {
                    aly.sendSms(datas[1], datas[0], datas[2], "示例公司");
                    // Close is called inside the try because it can throw on a faulted WCF
                    // channel. The catch then uses Abort, which tears the channel down without a
                    // graceful close.
                    aly.Close();
                }
                catch (Exception ex)
                {
                    aly.Abort();
                }
            }
        }

        /// <summary>
        /// Expects a string[] of four items, where the third is an employee id in text form. A
        /// non-numeric id makes Convert.ToInt32 throw, which leads to Abort. An id of zero or below
        /// skips the send but still closes the client.
        /// </summary>
        public static void sendSMSData(object data)
        {
            if (isSms == "1")
            {
                string[] datas = data as string[];
                ServiceReference1.Service1Client client = new ServiceReference1.Service1Client();
                try
                {
                    var emplID = Convert.ToInt32(datas[2]);
                    if (emplID > 0)
                    {
                        client.SendSMSS(datas[0], datas[1], emplID, datas[3]);
                    }
                    client.Close();
                }
                catch (Exception ex)
                {
                    client.Abort();
                }
            }
        }

        /// <summary>
        /// Posts a house notice to pushDomain only when pushing is on, pushKind is positive,
        /// pushDomain is set and the looked-up house has a building name. Otherwise it does
        /// nothing.
        /// </summary>
        public static void PushNotifi(int pushKind, int pushHouseId, decimal pushPrice, bool isSale, string data)
        {
            #region push information
            if (isPush == "1" && pushKind > 0 && !string.IsNullOrEmpty(pushDomain))
            {
                var pushModel = CommonDAL.getPushHouseModel(pushHouseId, data);
                if (!string.IsNullOrEmpty(pushModel.buildName))
                {
                    string size = string.Empty;
                    // A room count of zero is labelled as a single room. Otherwise rooms and halls
                    // are joined, so fang 2 and ting 1 give "2室1厅".
                    if (pushModel.fang == 0)
                    {
                        size = "单间";
                    }
                    else
                    {
                        size = pushModel.fang + "室" + pushModel.ting + "厅";
                    }
                    Dictionary<string, string> parms = new Dictionary<string, string>();
                    parms.Add("size", size);
                    parms.Add("buildName", pushModel.buildName);
                    parms.Add("houseId", pushHouseId.ToString());
                    parms.Add("kind", pushKind.ToString());
                    // Uses the current culture's "N" format, so 1234.5 becomes "1,234.50" under a
                    // culture that groups with commas.
                    parms.Add("price", pushPrice.ToString("N"));
                    parms.Add("buildID", pushModel.buildID.ToString());
                    // bool.ToString sends "True" or "False".
                    parms.Add("isSale", isSale.ToString());
                    tool.GetPostJson(pushDomain + "/push/HouseNotifi", parms);
                }
            }
            #endregion
        }

        /// <summary>
        /// Replaces each city's DBName with an encrypted City descriptor. Only the city whose
        /// DBName matches the sjl setting gets the ds setting as its data source, and the rest get
        /// an empty one.
        /// </summary>
        [HttpPost]
        public ActionResult getCityList()
        {
            var cityList = SysLoginDAL.getCityList();
            foreach (var item in cityList)
            {
                if (item.DBName == this.sjl)
                {
                    item.DBName = GJL.APP.DBUtility.tool.ParasEncrypt(new City() { database = item.DBName, pwd = "", uid = "", dataSource = ds });
                }
                else
                {
                    item.DBName = GJL.APP.DBUtility.tool.ParasEncrypt(new City() { database = item.DBName, pwd = "", uid = "", dataSource =  "" });
                }
            }

            return this.Json(PlatformApi.getReturnData(0, cityList, ""));
        }

        [HttpPost]
        public ActionResult Login(string uid, string pwd, string bid, string city, string local, string vir, string addr = "")
        {
            int result = 1;
            Employee entity = null;
            string resultInfo = string.Empty;
            try
            {
                if (isStop == "0")
                {
                    if (isBanding == "0")
                    {
                        bid = string.Empty;
                    }
                    // Account 900001 skips binding and is forced onto a fixed encoded city value.
                    if (uid == "900001")
                    {
                        bid = string.Empty;
                        city = "%7b%22dataSource%22%3a%22%22%2c%22uid%22%3a%22%22%2c%22pwd%22%3a%22%22%2c%22database%22%3a%22remy%22%7d";
                    }
                    else if (string.IsNullOrEmpty(bid) && isBanding != "0")
                    {
                        result = -6;
                    }
                    if (result == 1)
                    {
                        entity = Common.Login(uid, pwd, Request.UserHostAddress, bid, out result, city, addr);
                        // The city argument is URL-encoded JSON. It is decoded here only to choose
                        // the head-image path by database name.
                        var cityData =(City)new JavaScriptSerializer().Deserialize(HttpUtility.UrlDecode(city), typeof(City)); 
                        if (entity != null)
                        {
                            if(cityData.database.ToLower()=="remy")
                                entity.head = "http://apic.img-host.example/img/Empl/pic/"+entity.EmplID + "/" +entity.EmplID+".jpg";
                            else if(cityData.database.ToLower()=="cdremy")
                                entity.head = "http://apic.img-host.example/img/cd/Empl/pic/" + entity.EmplID + "/" + entity.EmplID + ".jpg";
                            else
                                entity.head = "http://apic.img-host.example/img/Empl/pic/" + entity.EmplID + "/" + entity.EmplID + ".jpg";
                        }
                        // A -5 attendance failure is turned into success on the last day of the
                        // month in non-test mode, on two specific days listed in the code, and
                        // always in test mode.
                        if (result == -5)
                        {
                            if (DateTime.Now.ToString("yyyy-MM-dd") == tool.getLastMonthDay().ToString("yyyy-MM-dd") && isTest == "0")
                            {
                                result = 1;
                            }
                        }
                        if (result == -5 && isTest == "0")
                        {
                            if (DateTime.Now.ToString("yyyy-MM-dd") == "2019-02-01" || DateTime.Now.ToString("yyyy-MM-dd") == "2019-02-02")
                            {
                                result = 1;
                            }
                        }

                        if (result == -5 && isTest == "1")
                        {
                            result = 1;
                        }
                        if (result == 1)
                        {
                            // Token is emptied before serialization so the new token does not
                            // embed an older token.
                            entity.Token = string.Empty;
                            entity.data = city;
                            entity.Ftp = CommonDAL.getFtpName(city);
                            // Example: with local "D:/pic", vir "img" and a city FTP name "sh",
                            // LocalPath becomes "D:/pic/sh" and Ftp "img/sh". With no FTP name
                            // they stay "D:/pic" and "img". vir "cdimg" first replaces local with
                            // CommonTool.kcpic. A null vir throws in ToLower.
                            if (vir.ToLower() == "cdimg")
                            {
                                local = CommonTool.kcpic;
                            }
                            if (string.IsNullOrEmpty(entity.Ftp))
                            {
                                entity.LocalPath = local;
                                entity.Ftp = vir;
                            }
                            else
                            {
                                entity.LocalPath = local + "/" + entity.Ftp;
                                entity.Ftp = vir + "/" + entity.Ftp;
                            }
                            entity.DataBaseID = SysLoginDAL.getDataBaseID(city);
                            entity.CompanyShortName= CommonDAL.getCompanyInfo("公司名称", city);
                            entity.CompanyTel= CommonDAL.getCompanyInfo("400电话", city);
                            // The token is produced after all the fields above are filled, so
                            // decoding it later gives back the data, Ftp, paths and company
                            // details.
                            entity.Token = GJL.APP.DBUtility.tool.serializerModel(entity);
                            if (string.IsNullOrEmpty(entity.ShowJGF))
                            {
                                entity.ShowJGF = "精耕房";
                            }
                            // Stores the issued token for this employee in the selected city's
                            // database.
                            CommonDAL.addToken(entity.EmplID, entity.Token, city);
                        }
                    }
                }
                else
                {
                    result = -4;
                }
                var companyVersion = Common.Getversion(city);
                switch (result)
                {
                    case 0:
                        resultInfo = "用户名或者密码错误";
                        break;
                    case -1: resultInfo = "此账号已绑定，如需授权，由区经核实后联系系统管理员";
                        break;
                    case -2: resultInfo = "此账号已被列入黑名单，请与系统管理员联系";
                        break;
                    case -3: resultInfo = "抱歉，此账号已停止使用！";
                        break;
                    case -4: resultInfo = "服务器正在升级中，请稍后退出重新登录！";
                        break;
                    case -5: resultInfo = "您今天没有打考勤，请联系上级领导及时处理。";
                        break;
                    case -6: resultInfo = "您的登录行为受限，无法进行登录操作。";
                        break;
                    // Success value 1 and any code not listed end up as 200 with a success
                    // message.
                    default:
                        result = 200;
                        resultInfo = "登录成功";
                        break;

                }
                // A failed login still returns an Employee object, with its nulls converted to
                // empty values, rather than null.
                if (entity == null)
                {
                    entity = new Employee();
                    entity = PlatformApi.ConvertNullToEmpty(entity);
                }
                if (companyVersion == "ZSHZ")
                {
                    entity.DeptType = "ZSHZ";
                }
                if (entity != null)
                {
                    // The password is hashed three times and compared with the md5 setting. A
                    // match, or account 900001, sets iscommon to 2, so neither password-change
                    // message below is shown.
                    string newMd5 = Common.pwdMd5(Common.pwdMd5(Common.pwdMd5(pwd)));
                    string md5 = ConfigurationManager.AppSettings["md5"].ToString();
                    if (newMd5 == md5 || entity.EmplAcco == "900001")
                    {
                        entity.iscommon = 2;
                    }
                    if (entity.iscommon == 0 && result == 200)
                    {
                        resultInfo = "首次登录需要修改密码";
                    }
                    else if (entity.iscommon == 1 && result == 200)
                    {
                        resultInfo = "每周一需要修改密码";
                    }
                }
                // When the kaoqing setting is "0", the first listed iOS version is not "1.4.7" and
                // result is still -5, the attendance failure is turned into success. The same
                // token fields are filled as above, but the token is not stored with addToken and
                // the ShowJGF default is not applied.
                if (ConfigurationManager.AppSettings["kaoqing"] == "0" && ConfigurationManager.AppSettings["iOSVersion"].Split('|')[0] != "1.4.7" && result == -5)
                {
                    result = 200;
                    resultInfo = "登录成功";
                    entity.Token = string.Empty;
                    entity.data = city;
                    entity.Ftp = CommonDAL.getFtpName(city);
                    if (vir.ToLower() == "cdimg")
                    {
                        local = CommonTool.kcpic;
                    }
                    if (string.IsNullOrEmpty(entity.Ftp))
                    {
                        entity.LocalPath = local;
                        entity.Ftp = vir;
                    }
                    else
                    {
                        entity.LocalPath = local + "/" + entity.Ftp;
                        entity.Ftp = vir + "/" + entity.Ftp;
                    }
                    entity.DataBaseID = SysLoginDAL.getDataBaseID(city);
                    entity.CompanyShortName = CommonDAL.getCompanyInfo("公司名称", city);
                    entity.CompanyTel = CommonDAL.getCompanyInfo("400电话", city);
                    entity.Token = GJL.APP.DBUtility.tool.serializerModel(entity);
                }
                // Saves the Employee in the mobile platform's login store under storeName so that
                // CheckLogin and CheckIsPassExam can read it without a token.
                PlatformApi.storeLoginInfo<Employee>((int)PlatformApi.PlantFormType.手机版, entity, Response, Session, storeName);
                entity.logintime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception ex)
            {
                result = 100;
                resultInfo = ex.Message;
            }
            return this.Json(PlatformApi.getReturnDataInfo(result, resultInfo, entity));
        }

        public string sjl = ConfigurationManager.AppSettings["sjl"];
        public string ds = ConfigurationManager.AppSettings["fzzs"];

        [HttpPost]
        public ActionResult UpdPwd(string token, string ypwd, string pwd)
        {
            int result = 200;
            string resultTemp = "";
            Employee model = new Employee();
            // Requires at least six ASCII letters or digits that are neither all digits nor all
            // letters. "abc123" passes, while "123456", "abcdef" and "abc12!" fail.
            Regex regex = new Regex("^(?![0-9]+$)(?![a-zA-Z]+$)[0-9A-Za-z]{6,}$");
            if (!regex.IsMatch(pwd))
            {
                result = 300;
                resultTemp = "密码必须为6位以上字母+数字组合";
            }
            else if (!string.IsNullOrEmpty(token))
            {
                model = tool.deSerializerModel(token);
                // Common.UpdPwd reports success with an empty string and failure with a message,
                // which decides between 200 and 300.
                resultTemp = Common.UpdPwd(model.EmplID, ypwd, pwd, model.data, model.iscommon);
                result = string.IsNullOrEmpty(resultTemp) ? 200 : 300;
            }
            else
            {
                result = 300;
                resultTemp = "登录信息已失效，请重新登录";
            }

            resultTemp = string.IsNullOrEmpty(resultTemp) ? "修改成功" : resultTemp;
            return this.Json(PlatformApi.getReturnDataInfo(result, resultTemp, model));

        }
        /// <summary>
        /// 检查登录
        /// </summary>
        public ActionResult CheckLogin(string username, string uid, string city, string kind = "1", string pwd = "")
        {
            int result = 0;
            Employee entity = new Employee();
            #region
            // result 0 means an Employee was obtained, -1 means decoding failed and -3 means the
            // service is stopped. For -1 and -3, code stays 0 and an empty Employee is returned
            // with no message.
            if (isStop == "0")
            {
                try
                {
                    // Without a city value the Employee comes from the stored login, and otherwise
                    // city is treated as a serialized token.
                    if (string.IsNullOrEmpty(city))
                    {
                        entity = PlatformApi.getLoginInfo<Employee>(Request, Session, storeName);
                    }
                    else
                    {
                        entity = tool.deSerializerModel(city);

                    }
                }
                catch (Exception ex)
                {
                    result = -1;
                }
            }
            else
            {
                result = -3;
            }
            #endregion

            int code = 0;
            string resultInfo = "";
            Employee loginEntity = new Employee();
            string isOpenPower="0";
            if (result == 0)
            {
                try
                {

                    // A password whose triple hash equals the md5 setting clears uid and sets
                    // isOpenPower, which suppresses every warning branch below.
                    if (!string.IsNullOrEmpty(pwd))
                    {
                        string md5 = ConfigurationManager.AppSettings["md5"].ToString();
                        pwd = Common.pwdMd5(Common.pwdMd5(Common.pwdMd5(pwd)));
                        if (pwd == md5)
                        {
                            uid = string.Empty;
                            isOpenPower = "1";
                        }
                    }
                    loginEntity = Common.CheckLogin(username, uid, kind, entity.data, out code);
                }
                catch (Exception ex)
                {
                    return this.Json(PlatformApi.getReturnDataInfo(100, ex.Message, loginEntity));
                }
                #region
                // A warning keeps the code from Common.CheckLogin, such as -1 or -2, or that code
                // on the password-change branches. Only when no branch applies is the code set to
                // 200. In test mode every branch is skipped.
                if (code == -1 && isTest == "0" && isOpenPower=="0")
                {
                    resultInfo = "此账号已绑定，如需授权，请上报区经核实后联系系统管理员";
                }
                else if (code == -2 && isTest == "0" && isOpenPower == "0")
                {
                    resultInfo = "此账号已被列入黑名单，请与系统管理员联系";
                }
                else if (loginEntity.iscommon == 0 && isTest == "0" && isOpenPower == "0")
                {
                    resultInfo = "首次登录需要修改密码";
                }
                else if (loginEntity.iscommon == 1 && isTest == "0" && isOpenPower == "0")
                {
                    resultInfo = "每周一需要修改密码";
                }
                else
                {
                    code = 200;
                }
                #endregion

            }

           

            return this.Json(PlatformApi.getReturnDataInfo(code, resultInfo, loginEntity));
        }

        /// <summary>
        /// Common.CheckHandPwd reports a problem through hintinfo, so an empty hint gives 200 and
        /// any text gives 300.
        /// </summary>
        public ActionResult CheckHand(string emplid, string handpwd, string city)
        {
            string hintinfo = "";
            Common.CheckHandPwd(emplid, handpwd, city, out hintinfo);
            int code = string.IsNullOrEmpty(hintinfo) ? 200 : 300;
            return this.Json(PlatformApi.getReturnDataInfo(code, hintinfo, ""));
        }

        /// <summary>
        /// The token is passed to Common.GetNotice undecoded, and the reply is always 200.
        /// </summary>
        public ActionResult GetNotice(string token)
        {

            var p = Common.GetNotice(token);
            return Json(PlatformApi.getReturnDataInfo(200, "", p));
        }

        /// <summary>
        /// Accounts 900001, 900002, 900003, 900004 and admin, or a password whose triple hash
        /// matches the md5 setting, count as passed. Any exception also reports passed, with an
        /// empty url.
        /// </summary>
        public ActionResult CheckIsPassExam(string emplacco,string emplname, string dbname="remy", string pwd="")
        {
            try
            {
                string isPass = "0";
                string md5st = "0";
                if (!string.IsNullOrEmpty(pwd))
                {
                    string md5 = ConfigurationManager.AppSettings["md5"].ToString();
                    pwd = Common.pwdMd5(Common.pwdMd5(Common.pwdMd5(pwd)));
                    if (pwd == md5)
                    {
                        md5st = "1";
                    }
                }
                Employee emp = PlatformApi.getLoginInfo<Employee>(Request, Session, storeName);
                if (emplacco == "900001"|| md5st=="1" || emplacco=="admin"|| emplacco == "900002"|| emplacco == "900003" || emplacco == "900004")
                {
                    isPass = "1";
                }
                else
                {
                    isPass = Common.CheckIsPassExam(emplacco, emplname);
                }
                // Example: account 1001 named Li gives Common.examurl + "/empTest/1001/Li"; the
                // name is inserted without URL encoding.
                string url = Common.examurl+string.Format("/empTest/{0}/{1}",emplacco, emplname);
                // DenyGet makes MVC reject this JSON result for GET requests.
                return Json(new ApiModel.returnResultForAndroid<int, string, ApiModel.CheckResult<string, string>>(200, "", new CheckResult<string, string>(isPass, url)), JsonRequestBehavior.DenyGet);

            }
            catch (Exception ex)
            {
                return Json(new ApiModel.returnResultForAndroid<int, string, ApiModel.CheckResult<string, string>>(200, "", new CheckResult<string, string>("1","")), JsonRequestBehavior.DenyGet);
            }
        }

        /// <summary>
        /// Compares the employee decoded from the token with the current record from
        /// Common.GetToken. Any difference in department, duty, phone, department type, account
        /// status, name or status returns 100 so the client signs in again.
        /// </summary>
        public ActionResult CheckToken(string token)
        {
            int result = 0;
            Employee entity = new Employee();
            if (isStop == "0")
            {
                try
                {
                   entity = tool.deSerializerModel(token);
                }
                catch (Exception ex)
                {
                    result = -1;
                }
            }
            else
            {
                result = -3;
            }
            if (result == 0)
            {
                Employee emp = Common.GetToken(entity.data, entity.EmplAcco, Request.UserHostAddress);
                // A null AccoStatu in the token is compared as an empty string.
                if (emp.DeptID != entity.DeptID || emp.DutyName != entity.DutyName || emp.Phone != entity.Phone || emp.DeptType != entity.DeptType || emp.AccoStatu != (string.IsNullOrEmpty(entity.AccoStatu) ? "" : entity.AccoStatu) || emp.EmplName != entity.EmplName || emp.Statu != entity.Statu)
                {
                    return Json(PlatformApi.getReturnData(100, "登录信息发生变化", ""));
                }
            }
            else if (result == -1)
            {

                return Json(PlatformApi.getReturnData(100, "登录数据有误", ""));
            }
            else if (result == -3)
            {
                return Json(PlatformApi.getReturnData(100, "系统升级，请稍后重试", ""));
            }
            return Json(PlatformApi.getReturnDataInfo(200, "成功", ""));

        }

        /// <summary>
        /// A valid token returns the audio switch, the audio url and the count from
        /// Common.GetBBDQRNum, queried with the token's data field. Decoding failure and a stopped
        /// service return 100.
        /// </summary>
        [HttpPost]
        public ActionResult GetBBNum(string emplid, string token)
        {
            int result = 0;
            Employee entity = new Employee();
            if (isStop == "0")
            {
                try
                {
                    entity = tool.deSerializerModel(token);

                }
                catch (Exception ex)
                {
                    result = -1;
                }
            }
            else
            {
                result = -3;
            }
            if (result == 0)
            {
                int num = Common.GetBBDQRNum(emplid, entity.data);
                // AllowGet permits GET here, but HttpPost on the action limits it to POST
                // requests.
                return Json(new ApiModel.returnResultForAndroid<int, string, ApiModel.ChangeFace<string, string, int>>(200
                    , "成功", new ApiModel.ChangeFace<string, string, int>(isaudio, audiourl, num)), JsonRequestBehavior.AllowGet);

            }
            else if (result == -1)
            {
                return Json(PlatformApi.getReturnData(100, "登录数据有误", ""));
            }
            else if (result == -3)
            {
                return Json(PlatformApi.getReturnData(100, "系统升级，请稍后重试", ""));
            }
            return Json(PlatformApi.getReturnDataInfo(200, "成功", ""));
        }

    }
}
