/*
 * Serves POST actions of an MVC controller that return JSON about property listings (房源),
 * customers (客源) and their follow-up records, and carry out related actions: favouriting and
 * linking, approving a customer follow-up, unlocking an owner's phone and logging a viewing. Every
 * action first runs the same gate: the SettingController.isStop flag must be "0" and the token
 * must deserialize through tool.deSerializerModel into an Employee, otherwise a code 100 reply is
 * returned. The Employee's EmplID and its data string are then passed to Common, the DAL classes
 * and SettingController. Each result is wrapped by PlatformApi.getReturnDataInfo, with 200 on
 * success and 100 or 300 on refusal.
 */
using ApiModel;
using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;

namespace EvneTix.Controllers
{
    /// <summary>
    /// Holds no fields. Each action is self-contained and repeats the authentication block, so a
    /// change to the gate has to be made in every action.
    /// </summary>
    public class MyScore_ZCController : Controller
    {
        //
        // GET: /MyScore_ZC/

        [HttpPost]
        public ActionResult Index(string token, string type, int typeinfo, string isZP = "0")
        {
            // status records the outcome of the gate. 0 passes, -1 means the token could not be
            // deserialized and -3 means isStop is not "0". The branches at the end of the method
            // map these codes to replies.
            int status = 0;
            Employee employee = new Employee();
            #region 检查身份认证
            // Any isStop value other than "0" blocks the request before the token is read.
            if (SettingController.isStop == "0")
            {
                try
                {
                    // Any exception thrown while turning the token into an Employee is swallowed
                    // and reported as status -1; it does not propagate.
                    employee = tool.deSerializerModel(token);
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
            #endregion

            if (status == 0)
            {
                // GetMyDetail fills these two lists and count through ref. Only the list matching
                // the type branch below is returned, so the other one can stay empty.
                IList<Housrces_ZC> listfyddm = new List<Housrces_ZC>();
                IList<TouristsList_ZC> listkedm = new List<TouristsList_ZC>();
                string count = "";
                // listar is the direct result and is read only in the follow-up branch, where its
                // first entry supplies the last follow-up time.
                IList<MyDetail> listar = Common.GetMyDetail(employee.EmplID, type, isZP, employee.data, typeinfo, ref listfyddm, ref listkedm, ref count);
                // type picks the payload. "house" returns count with the listing list, "customer"
                // returns count with the customer list, and any other value, including null,
                // returns only lastTime.
                if (type == "house")
                {
                    var dic = new   //房源定调，新，旧，按楼盘，按创建时间
                    {
                        count,//共X套
                        List = listfyddm     //具体数据
                    };

                    return Json(PlatformApi.getReturnDataInfo(200, "查询成功", dic));

                }
                else if (type == "customer")
                {
                    var dic = new   //客源
                    {
                        count,//共x人
                        List = listkedm     //具体数据
                    };
                    return Json(PlatformApi.getReturnDataInfo(200, "查询成功", dic));

                }
                else
                {   //跟进数据
                    var dic = new
                    {
                        lastTime = listar[0].te //上次跟进时间
                    };
                    return Json(PlatformApi.getReturnDataInfo(200, "查询成功", dic));

                }

            }
            else if (status == -1)
            {
                // -1 is set only when the token fails to deserialize.
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (status == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }


        /// <summary>
        /// 房源详情
        /// </summary>
        /// <param name="token">身份识别</param>
        /// <param name="type">1 出售 0 出租</param>
        /// <param name="houseid">房源代码</param>
        /// <returns></returns>
        /// 
        [HttpPost]
        public ActionResult HouseInfo(string token, string type, string houseid)
        {
            int status = 0;
            Employee employee = new Employee();
            #region 检查身份认证
            if (SettingController.isStop == "0")
            {
                try
                {
                    employee = tool.deSerializerModel(token);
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
            #endregion

            if (status == 0)
            {
                // Convert.ToInt32 turns a null string into 0, and a non-numeric string raises a
                // FormatException out of this action. Row 0 of the result carries the listing
                // itself, and each later row is one follow-up record.
                IList<HouseInfo> listOO = Common.GetHouseInfo(Convert.ToInt32(houseid), Convert.ToInt32(type), employee.EmplID, employee.data);
                List<HouseInfo_ZC> listo = new List<HouseInfo_ZC>();
                List<Follow_ZC> listof = new List<Follow_ZC>();
                for (int i = 0; i < listOO.Count; i++)
                {
                    // Index 0 is skipped because it is the listing row, not a follow-up.
                    if (i != 0)
                    {
                        Follow_ZC follow = new Follow_ZC();
                        follow.gjEmplID = listOO[i].gjEmplID;
                        follow.gjName = listOO[i].gjName;
                        follow.gjModel = listOO[i].gjModel;
                        follow.gjDate = listOO[i].gjDate;
                        follow.gjInfo = listOO[i].gjInfo;
                        follow.gjID = listOO[i].gjID;
                        follow.gjType = listOO[i].gjType;
                        follow.gjIDS = listOO[i].gjIDS.ToString();
                        listof.Add(follow);
                    }
                }
                // The loop does nothing on an empty list, so this check only has to come before
                // the listOO[0] reads below.
                if (listOO.Count == 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "参数传入有误", ""));
                }
                HouseInfo_ZC ho = new HouseInfo_ZC();
                ho.buildName = listOO[0].buildName;
                ho.houseNo = listOO[0].houseNo;
                ho.adress1 = listOO[0].adress1;
                ho.createTime = listOO[0].createTime;
                ho.saleTotal = listOO[0].saleTotal;
                ho.rentTotal = listOO[0].rentTotal;
                ho.fangFlat = listOO[0].fangFlat;
                ho.builtArea = listOO[0].builtArea;
                ho.innerArea = listOO[0].innerArea;
                ho.houseZX = listOO[0].houseZX;
                // A value of "无" is passed through unchanged. Any other value is replaced by "有，在"
                // followed by the key-holding department, so keyDept "A店" gives "有，在A店".
                ho.isKey = listOO[0].isKey == "无" ? "无" : "有，在" + listOO[0].keyDept;
                // Null phone and rent fields become empty strings, so the JSON carries "" instead
                // of null.
                ho.KeyPhone = listOO[0].keyPhone == null ? "" : listOO[0].keyPhone;
                ho.lcname = listOO[0].lcname;
                ho.emplName = listOO[0].emplName;
                ho.emplPhone = listOO[0].emplPhone == null ? "" : listOO[0].emplPhone;
                ho.houseTZ = listOO[0].houseTZ;
                ho.houseCX = listOO[0].houseCX;
                // housebq is a comma-separated tag list split into an array, so "a,b" gives two
                // tags.
                ho.housebq = listOO[0].housebq.Split(',');
                ho.IsSC = listOO[0].isSC.ToString();
                ho.OwnerName = listOO[0].yzName.ToString();
                ho.OwnerTel1 = listOO[0].yzPhone.ToString();
                ho.Rentyj = listOO[0].Rentyj == null ? "" : listOO[0].Rentyj;
                ho.Rentzdzq = listOO[0].Rentzdzq == null ? "" : listOO[0].Rentzdzq;
                ho.Housejd = listOO[0].Housejd == null ? "" : listOO[0].Housejd;
                ho.RentPayType = listOO[0].RentPayType == null ? "" : listOO[0].RentPayType;
                // When Ftp is set, pichouse becomes "/" plus that value. When Ftp is null or empty
                // it stays as it is, and string concatenation treats it as empty, so the paths
                // start at "/HouseList".
                string pichouse = employee.Ftp;
                if (!string.IsNullOrEmpty(employee.Ftp)) { pichouse = "/" + employee.Ftp; }
                //生成照片路径
                ho.PicMore = new List<string>();
                // PicMore is read as one flag character per picture slot. Convert.ToInt32 on a
                // char gives its character code, and 48 is the code of '0', so every position that
                // is not '0' yields a picture named by its 1-based position. For example, PicMore
                // "101" with Ftp "img" and houseid 7 gives "/img/HouseList/PIC/7/1.jpg" and
                // "/img/HouseList/PIC/7/3.jpg".
                string picMore = listOO[0].PicMore;
                for (int j = 0; j < picMore.Length; j++)
                {
                    if (Convert.ToInt32(picMore[j]) != 48)
                    {
                        ho.PicMore.Add(pichouse + "/HouseList/PIC/" + houseid + "/" + (j + 1) + ".jpg");
                    }
                }
                ho.listgj = listof;
                // The single listing is still wrapped in a list, so clients receive an array with
                // one element.
                listo.Add(ho);

                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", listo));
            }
            else if (status == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (status == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        /// <summary>
        /// 客源详情
        /// </summary>
        /// <param name="token">身份识别</param>
        /// <param name="type">1 出售 0 出租</param>
        /// <param name="cusid">客源代码</param>
        /// <returns></returns>
        /// 
        [HttpPost]
        public ActionResult CusInfo(string token, string type, string cusid)
        {
            int status = 0;
            Employee employee = new Employee();
            #region 检查身份认证
            if (SettingController.isStop == "0")
            {
                try
                {
                    employee = tool.deSerializerModel(token);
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
            #endregion

            if (status == 0)
            {
                // The argument order differs from GetHouseInfo: type first, then the employee,
                // then cusid. As there, row 0 is the customer and the later rows are follow-ups.
                IList<CustomerInfo> listOO = Common.GetCusInfo(Convert.ToInt32(type), employee.EmplID, Convert.ToInt32(cusid), employee.data);
                List<CusInfo_ZC> listo = new List<CusInfo_ZC>();
                List<CusFollow_ZC> listof = new List<CusFollow_ZC>();
                for (int i = 0; i < listOO.Count; i++)
                {
                    if (i != 0)
                    {
                        CusFollow_ZC follow = new CusFollow_ZC();
                        follow.gjName = listOO[i].gjName;
                        follow.gjModel = listOO[i].gjModel;
                        follow.gjDate = listOO[i].gjDate;
                        follow.gjInfo = listOO[i].gjInfo;
                        follow.gjID = listOO[i].gjID;
                        follow.gjEmplID = listOO[i].gjEmplID.ToString();
                        follow.gjType = listOO[i].gjType;
                        follow.gjHouseNo = listOO[i].gjHouseNo;
                        // gjHouseID is a comma-separated id list, and null is treated as empty.
                        // Entries that are "-1" or empty are dropped, and each kept id is followed
                        // by a comma. For example, "12,-1,,34" becomes "12,34,", while null or
                        // "-1" becomes "".
                        string[] houseIds = (listOO[i].gjHouseID == null ? "" : listOO[i].gjHouseID).Split(',');
                        string houseIdText = "";
                        foreach (var item in houseIds)
                        {
                            if (item != "-1" && item != "")
                            {
                                houseIdText = houseIdText + item + ',';
                            }
                        }
                        follow.gjHouseID = houseIdText;
                        follow.Isyy = listOO[i].IsYY;
                        listof.Add(follow);
                    }
                }
                // Same placement as in HouseInfo: the check only has to precede the listOO[0]
                // reads.
                if (listOO.Count == 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "参数传入有误", ""));
                }
                CusInfo_ZC ho = new CusInfo_ZC();
                ho.price = listOO[0].price;
                ho.fangFlat = listOO[0].fangFlat;
                ho.wtrq = listOO[0].wtrq;
                ho.dealType = listOO[0].dealType;
                ho.cusTZ = listOO[0].cusTZ;
                ho.xqType = listOO[0].xqType;
                ho.xqArea = listOO[0].xqArea;
                ho.houseZX = listOO[0].houseZX;
                ho.cusPhone = listOO[0].cusPhone;
                // cusPhone2 is always sent empty; only cusPhone is filled from the record.
                ho.cusPhone2 = "";
                ho.cusName = listOO[0].cusName;
                ho.Mianji = listOO[0].area;
                // age is converted to a string because the reply model holds text.
                ho.Nianling = listOO[0].age.ToString();
                ho.Gender = listOO[0].sex;
                ho.Zhiye = listOO[0].jobs;
                ho.Louceng = listOO[0].lcname;
                ho.listgj = listof;
                listo.Add(ho);

                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", listo));
            }
            else if (status == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (status == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        /// <summary>
        /// 我的收藏与关联
        /// </summary>
        /// <param name="token">身份识别</param>
        /// <param name="houseid">房源代码</param>
        /// <param name="kind">1出售2出租3求购4求租</param>
        /// <returns></returns>
        /// 
        [HttpPost]
        public ActionResult ScAndGL(string token, string houseid, int kind)
        {
            int status = 0;
            Employee employee = new Employee();
            #region 检查身份认证
            if (SettingController.isStop == "0")
            {
                try
                {
                    employee = tool.deSerializerModel(token);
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
            #endregion

            if (status == 0)
            {
                String type = String.Empty;
                // kind 1 and 3 map to "sale"; 2, 4 and any other value map to "rent".
                if (kind == 1 || kind == 3)
                {
                    type = "sale";
                }
                else
                {
                    type = "rent";
                }


                // Makes the same Common.ScAndGL call as GLCuster, but with an empty customer list
                // and "0" where GLCuster passes "1". The return value is not read, so this action
                // replies 200 whatever the call returns.
                Common.ScAndGL(employee.EmplID.ToString(), houseid, type, "", "0", employee.data);

                return Json(PlatformApi.getReturnDataInfo(200, "操作成功", ""));
            }
            else if (status == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (status == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }




        /// <summary>
        /// Passes taskname, gjid, spyj, proceesult and ghrq to CustGJDAL.spCustomerGenjin. Only
        /// when that call returns no error message does the action go on to send a push
        /// notification and an SMS.
        /// </summary>
        [HttpPost]
        public ActionResult GenjinSP(string taskname, int gjid, string spyj, String token, string proceesult, string ghrq)
        {
            //审核客源跟进记录

            int status = 0;
            Employee employee = new Employee();
            #region 检查身份认证
            if (SettingController.isStop == "0")
            {
                try
                {
                    employee = tool.deSerializerModel(token);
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
            #endregion

            if (status == 0)
            {
                string dcompanyName = CommonDAL.getCompanyInfo("公司名称", employee.data);
                string resultDesc, ljr, phone, ip;
                int deptid, emplid;
                decimal fb_Commission;
                bool isJS;
                // spCustomerGenjin returns an error message, which is empty on success. Its out
                // parameters hand back the values the notification steps need. The caller's
                // address from Request.UserHostAddress is passed along with the employee's id and
                // name.
                string errorMsg = CustGJDAL.spCustomerGenjin(taskname, gjid, spyj, employee.EmplID, employee.EmplName, Request.UserHostAddress, proceesult, out resultDesc, out ljr, out phone, out ip, ghrq, out deptid, out fb_Commission, out emplid, out isJS, employee.data);

                if (string.IsNullOrEmpty(errorMsg))
                {
                    // PushNotifi takes the department, employee, commission and isJS values
                    // produced by the approval call, so it has to run after spCustomerGenjin.
                    SettingController.PushNotifi(deptid, emplid, fb_Commission, isJS, employee.data);

                    //短信发送的人员手机号码
                    string smslistphone = ip;

                    // The SMS payload text has the form emplname:X,phone:Y,checkphone:Z, built
                    // from the approving employee's own fields.
                    string result = "emplname:" + employee.EmplName + ",phone:" + employee.Phone + ",checkphone:" + employee.CompanyTel;
                    // The SMS is sent on a separate thread, so the reply does not wait for it.
                    // sendSMS receives a string array holding the payload, the recipient phones
                    // taken from the out value ip, and a template code.
                    Thread thread = new Thread(new ParameterizedThreadStart(SettingController.sendSMS));
                    thread.Start(new string[] { result, smslistphone, "SMS_136866938" });

                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", ""));
                }
                else
                {
                    // On failure, the message from spCustomerGenjin is returned verbatim with code
                    // 100, and no notification or SMS is sent.
                    return Json(PlatformApi.getReturnDataInfo(100, errorMsg, ""));
                }
            }
            else if (status == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (status == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        //查看房源电话
        [HttpPost]
        public ActionResult unLockPhone(string token, string houseid)
        {
            int status = 0;
            Employee employee = new Employee();
            // usecount holds the company setting read by getCompanyInfoYhqy, and isup holds any
            // refusal text from the checks below.
            string usecount = "";
            string isup = "";
            #region 检查身份认证
            if (SettingController.isStop == "0")
            {
                try
                {
                    employee = tool.deSerializerModel(token);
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
            #endregion

            if (status == 0)
            {

                // re holds the outcome code of the phone lookups. It starts at 1, so no refusal
                // branch matches unless a lookup changes it.
                int re = 1;

                // EmplID 1 skips every check and lookup and gets the 200 reply directly.
                if (employee.EmplID != 1)
                {
                    //判断是否可以隐号拨打
                    isup = Common.CheckIsFP(Convert.ToInt32(houseid), employee.EmplID, employee.data);
                    // Any non-empty text from CheckIsFP ends the request with that text before any
                    // lookup is made.
                    if (!string.IsNullOrEmpty(isup))
                    {
                        re = -12;
                        return Json(PlatformApi.getReturnDataInfo(100, isup, ""));
                    }
                    else
                    {
                        // LookPhone supplies the first outcome code. Each negative code handled
                        // below maps to one refusal message, and 0 or any code without a branch
                        // ends in success.
                        re = Common.LookPhone(employee.EmplID, houseid, employee.data);
                        usecount = Common.getCompanyInfoYhqy(employee.EmplID, employee.data);
                        // When the setting is "1", codes 0 and -2 go on to LookPhoneYh, whose code
                        // replaces re. For any other setting, only code 0 gets the extra checks.
                        if (usecount == "1")
                        {
                            if (re == 0 || re == -2)                              
                            {
                                // The warn check runs only when the isCreateRCode app setting is
                                // "1", because && stops evaluation before CommonDAL.warn
                                // otherwise. A true result returns code 300 with 退出 as data.
                                if (System.Configuration.ConfigurationManager.AppSettings["isCreateRCode"] == "1" && (CommonDAL.warn(houseid, employee.EmplID, employee.data)))
                                {
                                    return Json(PlatformApi.getReturnDataInfo(300, "亲，不好意思，您违反了系统规则，即将退出程序", "退出"));
                                }

                                // For example, if LookPhone returned -2 and LookPhoneYh returns 0,
                                // re becomes 0 and the flow ends in success. If LookPhoneYh
                                // returns -2, the action returns here at once.
                                re = Common.LookPhoneYh(houseid, employee.EmplID, employee.data);
                                if (re == -2)
                                {
                                    return Json(PlatformApi.getReturnDataInfo(100, "亲，该业主今天通话人数超过限制，不能再联系，请明日再试哟", ""));
                                }
                            }
                        }
                        else
                        {
                            if (re == 0)
                            {
                                // Same gate as in the other branch, but with a differently worded
                                // 300 message.
                                if (System.Configuration.ConfigurationManager.AppSettings["isCreateRCode"] == "1" && (CommonDAL.warn(houseid, employee.EmplID, employee.data)))
                                {
                                    return Json(PlatformApi.getReturnDataInfo(300, "抱歉，您违反了系统规则，即将退出程序", "退出"));
                                }
                                //检测是否需要提示
                                var ent = new JavaScriptSerializer().Deserialize<City>(HttpUtility.UrlDecode(employee.data));
                                // employee.data is URL-decoded and read as JSON into City. Only
                                // its database name is used, compared case-insensitively through
                                // ToLower.
                                if (ent.database.ToLower() == "cdremy")
                                {
                                    // CheckIsZSWHR writes any message into isup by ref, and
                                    // non-empty text is returned as a refusal.
                                    Common.CheckIsZSWHR(employee.EmplID.ToString(), houseid, employee.data, ref isup);
                                    if (!string.IsNullOrEmpty(isup))
                                    {
                                        return Json(PlatformApi.getReturnDataInfo(100, isup, ""));
                                    }
                                }
                                //以上是检测是否需要提示
                            }
                        }

                        if (re == -1)
                        {
                            return Json(PlatformApi.getReturnDataInfo(100, "亲，您今天查看次数已经超过限制，不能再联系，请明日再试哟", ""));
                        }
                        //业主隐号拨打失败
                        if (re == -2 && usecount == "1")
                        {
                            return Json(PlatformApi.getReturnDataInfo(100, "亲，该业主今天通话人数超过限制，不能再联系，请明日再试哟", ""));
                        }
                        // Codes -3, -5, -6 and -9 to -12 map to fixed messages whatever the
                        // setting. -4, -7 and -8 have no branch and end in success.
                        if (re == -3)
                        {
                            return Json(PlatformApi.getReturnDataInfo(100, "公客被看次数已达今日上限", ""));
                        }
                        if (re == -5)
                        {
                            return Json(PlatformApi.getReturnDataInfo(100, "亲，该房源已收诚意金，暂不能查看业主电话。", ""));
                        }
                        if (re == -6)
                        {
                            return Json(PlatformApi.getReturnDataInfo(100, "亲，该房源已成交锁定，只能由合同签约人及上级领导查看。", ""));
                        }
                        if (re == -9)
                        {
                            return Json(PlatformApi.getReturnDataInfo(100, "亲，您没有查看该全程房业主电话的权限", ""));
                        }
                        if (re == -10)
                        {
                            return Json(PlatformApi.getReturnDataInfo(100, "亲，您没有查看该业主电话的权限", ""));
                        }
                        if (re == -11)
                        {
                            return Json(PlatformApi.getReturnDataInfo(100, "亲，新增房源24小时内只有本人、直属店长、区经可以查看电话", ""));
                        }
                        if (re == -12)
                        {
                            return Json(PlatformApi.getReturnDataInfo(100, "亲，新增房源72小时内只有 本人、直属店长、区经可以查看电话", ""));
                        }

                    }

                    return Json(PlatformApi.getReturnDataInfo(200, "查看成功", ""));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "查看成功", ""));
                }
            }
            else if (status == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (status == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }


        //关联客源
        [HttpPost]
        public ActionResult RelationCus(string token, string houseid)
        {
            int status = 0;
            Employee employee = new Employee();
            #region 检查身份认证
            if (SettingController.isStop == "0")
            {
                try
                {
                    employee = tool.deSerializerModel(token);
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
            #endregion

            if (status == 0)
            {

                // This GetCusInfo overload takes the employee id, the house id as a string and
                // "0", unlike the overload used in CusInfo. Its list is returned as it is.
                IList<CusInfo> list = Common.GetCusInfo(employee.EmplID, houseid, "0", employee.data);
                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", list));
            }
            else if (status == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (status == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }

        }



        /// <summary>
        /// 关联客源
        /// </summary>
        /// <param name="houseid"></param>
        /// <param name="dealtype">交易类型  0 租 1 售</param>
        /// <param name="customerid">客源id，多个id 用 , 分离</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GLCuster(string token, string houseid, string dealtype, string customerid)
        {
            int status = 0;
            Employee employee = new Employee();
            #region 检查身份认证
            if (SettingController.isStop == "0")
            {
                try
                {
                    employee = tool.deSerializerModel(token);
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
            #endregion

            if (status == 0)
            {
                // dealtype "1" becomes "sale" and "0" becomes "rent". Any other value is passed
                // through unchanged.
                if (dealtype == "1")
                {
                    dealtype = "sale";
                }
                else if (dealtype == "0")
                {
                    dealtype = "rent";
                }

                // Trim(',') removes only leading and trailing commas, so ",5,7," becomes "5,7". A
                // null customerid raises a NullReferenceException here. Only a result of 0 counts
                // as success; any other value gives the code 100 reply.
                int result = Common.ScAndGL(employee.EmplID.ToString(), houseid, dealtype, customerid.Trim(','), "1", employee.data);

                if (result == 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", ""));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "参数传入有误", ""));
                }
            }
            else if (status == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (status == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }


        //看房写入看房日志
        [HttpPost]
        public ActionResult AddSeePhoneLog(string token, int houseid)
        {
            int status = 0;
            Employee employee = new Employee();
            #region 检查身份认证
            if (SettingController.isStop == "0")
            {
                try
                {
                    employee = tool.deSerializerModel(token);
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
            #endregion

            if (status == 0)
            {
                // Logs the viewing under the department and employee taken from the token. No
                // result of the call is read, and the reply is always 200 with an empty message.
                XundianDAL.AddSeePhoneLog(houseid, employee.DeptID, employee.EmplID, employee.data);
                return Json(PlatformApi.getReturnDataInfo(200, "", ""));
            }
            else if (status == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (status == -3)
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
