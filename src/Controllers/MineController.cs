/*
 * Serves the app's personal page and approval workflow as MVC actions, most marked HttpPost, that
 * return JSON. Each action first checks SettingController.isStop and, when it is "0", turns the
 * token into an Employee with tool.deSerializerModel, tracking the outcome in an integer code: 0
 * to proceed, -1 when the token cannot be deserialized, -3 when isStop is anything else, and 300
 * for a failed operation. Only with code 0 does an action call CommonDAL or ProcessDAL, passing
 * emp.data along. Results are wrapped by PlatformApi.getReturnData, or by getReturnDataInfo with
 * 200/100 and a message in the leave and outing actions.
 */
using Microsoft.Net.Helper;
using GJL.APP.Compoent;
using GJL.APP.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using ApiModel;
using System.Configuration;

namespace EvneTix.Controllers
{
    /// <summary>
    /// Holds no instance state. Every action reads the static flags on SettingController (isStop,
    /// isTest, powerHide, innerDomain) and appSettings keys, so their values at request time decide
    /// which branches run.
    /// </summary>
    public class MineController : Controller
    {
        #region 我的

        /// <summary>
        /// Builds the personal page model: a QR code path, an avatar path, permission flags and
        /// badge counts. It combines waiting counts from getMinWaitingNum, the agent detail from
        /// GetMyDetail and several isHavePower checks.
        /// </summary>
        [HttpPost]
        public ActionResult Info(string token)
        {
            #region
            // house, tourist and gjrws exist only to satisfy the ref parameters of
            // Common.GetMyDetail; their returned contents are not used here.
            IList<Housrces_ZC> house = null;
            IList<TouristsList_ZC> tourist = null;
            string gjrws = null;
            #endregion

            int code = 0;

            // 基础数据
            MineModel mineModel = new MineModel();
            // Both config values are read before the try block, so they are copied into the model
            // whatever code the token check produces.
            mineModel.joinus = System.Configuration.ConfigurationManager.AppSettings["joinus"].ToString();
            mineModel.isdownload = System.Configuration.ConfigurationManager.AppSettings["isdownload"].ToString();
            try
            {
                Employee emp = new Employee();

                // The token is decoded only while isStop is "0"; otherwise code becomes -3 and emp
                // stays a fresh Employee that no later step reads.
                if (SettingController.isStop == "0")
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

                // Everything that needs emp runs inside this block; any exception thrown in it,
                // including from the data calls, is logged by the outer catch and turned into code
                // 300.
                if (code == 0)
                {
                    string imgRootPath = "";
                    // imgRootPath is empty or "/" plus the Ftp folder, so with Ftp "abc" and
                    // EmplID 1001 the QR path becomes "/abc/RCode/1001.jpg", and without Ftp it
                    // becomes "/RCode/1001.jpg".
                    if (!string.IsNullOrEmpty(emp.Ftp))
                    {
                        imgRootPath = "/" + emp.Ftp; 
                    }

                    // wnm supplies the approval (SpNum), receivable (KcNum) and follow-up task
                    // (HouseRwNum) counts used in the badge totals below.
                    MineWaitNumModel wnm = CommonDAL.getMinWaitingNum(emp.EmplID, 2, emp.DutyName, emp.data);
                    // The QR image is written to LocalPath\RCode\{EmplID}.jpg only when isTest is
                    // "0" and isCreateRCode is "1". The image URL on the next line is set in every
                    // case, so it relies on a file created by an earlier call when generation is
                    // off.
                    if (SettingController.isTest == "0" && ConfigurationManager.AppSettings["isCreateRCode"] == "1")
                    {
                        tool.createQRCode(SettingController.innerDomain + "/entrust/?emplid="+emp.EmplID+"&did="+emp.DataBaseID, emp.LocalPath + "\\RCode\\" + emp.EmplID + ".jpg");
                    }
                    mineModel.qrcode = imgRootPath + "/RCode/" + emp.EmplID + ".jpg";

                    // 头像图片路径
                    mineModel.headimg = imgRootPath + "/Empl/PIC/" + emp.EmplID + "/" + emp.EmplID + ".jpg";

                    // 经纪人信息
                    MyDetail myDetail = Common.GetMyDetail(emp.EmplID, null, "", emp.data, 5, ref house, ref tourist, ref gjrws).FirstOrDefault();

                    // 权限模块
                    mineModel.power.ProcePower = 0; // 审批流程
                    // SP is set here and may be reset to 0 further down for staff when powerHide
                    // is "1".
                    mineModel.num.SP = wnm.SpNum;
                    // positionName comes from the first GetMyDetail row. If that call returns no
                    // rows, FirstOrDefault gives null, this access throws, and the response
                    // carries code 300. A title containing both keywords maps to "权证" because that
                    // test comes first.
                    if (myDetail.positionName.Contains("权证")) 
                    { 
                        mineModel.power.Ajxx = "权证"; 
                    }
                    else if (myDetail.positionName.Contains("按揭"))
                    { 
                        mineModel.power.Ajxx = "按揭"; 
                    }
                    else
                    {
                        mineModel.power.Ajxx = myDetail.positionName;
                    }
                    // XunDian uses 0 for granted, 1 for not granted: it starts at 1 and drops to 0
                    // only when the store-inspection permission exists.
                    mineModel.power.XunDian = 1;
                    if (CommonDAL.isHavePower("APP", "巡店", emp.EmplID, emp.data))
                    {
                        mineModel.power.XunDian = 0;
                    }

                    // 新房报备方式
                    if (CommonDAL.isHavePower("APP", "新房报备审核", emp.EmplID, emp.data))
                    {
                        // 新房报备审核权限
                        if (CommonDAL.isHavePower("APP", "新房报备管理", emp.EmplID, emp.data))
                        {
                            // NewHouse becomes 2 with both the new-house review and management
                            // permissions, 1 with review only. Without the review permission it is
                            // left at the MineModel default.
                            mineModel.power.NewHouse = 2; // 可选择
                        }
                        else
                        {
                            mineModel.power.NewHouse = 1; // 不可选择
                        }
                    }


                    // Ordinary staff ("员工") with powerHide "1" get ProcePower 1, YJ and Service 2,
                    // Rizhi 1, and their SP badge zeroed. Without powerHide they get YJ, Service
                    // and Rizhi 0. Any other duty gets YJ and Service 1 and keeps the Rizhi
                    // default.
                    if (emp.DutyName == "员工")
                    {
                        if (SettingController.powerHide == "1")
                        {
                            mineModel.power.ProcePower = 1;
                            mineModel.power.YJ = 2;
                            mineModel.power.Service = 2;
                            mineModel.power.Rizhi = 1;
                            mineModel.num.SP = 0;
                        }
                        else
                        {
                            mineModel.power.YJ = 0;
                            mineModel.power.Service = 0;
                            mineModel.power.Rizhi = 0;
                        }
                    }
                    else
                    {
                        mineModel.power.YJ = 1;
                        mineModel.power.Service = 1;
                    }

                    if (emp.DutyName == "员工")
                    {
                        mineModel.power.Work = 0; // 不设任务
                    }
                    else
                    {
                        mineModel.power.Work = 1; // 可设任务
                    }


                    // 数量模块
                    mineModel.num.GJ = myDetail.myTotal;
                    mineModel.num.KC = wnm.KcNum;
                    mineModel.num.GJRW = wnm.HouseRwNum;
                    // Mine sums four badges after the SP reset above; for example GJ 4, SP 2, KC
                    // 1, GJRW 3 gives 10, while a hidden staff account with the same numbers gives
                    // 8.
                    mineModel.num.Mine = mineModel.num.GJ + mineModel.num.SP + mineModel.num.KC + mineModel.num.GJRW; // 我的总数
                    // LineNum is an ordered list the client reads by position. KC is added first
                    // unconditionally, then one 0 when Rizhi is 0, then 0 and SP when ProcePower
                    // is 0. Staff without powerHide and with KC 5, SP 2 get [5, 0, 0, 2]. Staff
                    // with powerHide get only [5].
                    mineModel.LineNum.Add(mineModel.num.KC); // 回款排序第一，总在第一
                    if (mineModel.power.Rizhi == 0)
                    {
                        mineModel.LineNum.Add(0); // 办公日志排序第二
                    }
                    if (mineModel.power.ProcePower == 0)
                    {
                        mineModel.LineNum.Add(0); // 审批管理排序第三
                        mineModel.LineNum.Add(mineModel.num.SP); // 审批管理排序第三
                    }
                }
            }
            catch (Exception e)
            {
                // Only the exception message goes to /debug.txt. mineModel is still returned with
                // whatever fields were filled before the failure.
                CommonDAL.WriteLog("首页综合接口：" + e.Message, "/debug.txt");
                code = 300;
            }
            // mineModel is returned for every code, so -1 or -3 responses still carry the joinus
            // and isdownload values.
            return Json(PlatformApi.getReturnData(code, mineModel, ""));
        }

        /// <summary>
        /// 审批流程里的我的申请经纪人信息
        /// </summary>
        /// <param name="token">token</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult getProcessList(string token)
        {
            // Returns the current employee's own approval requests: totalnum is the list size,
            // missnum is the list itself, and missmaxnum is fixed at 0.
            int code = 0;

            Employee emp = new Employee();

            if (SettingController.isStop == "0")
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

            // pm starts empty so a failed token check still yields totalnum 0 instead of a null
            // reference.
            IList<ProcessModel> pm = new List<ProcessModel>();
            if (code == 0)
            {
                pm = ProcessDAL.getProcessList(emp.EmplID, emp.data);
            }
            return Json(PlatformApi.getReturnData(code, new { totalnum = pm.Count, missnum = pm, missmaxnum = 0 }, ""));
        }

        /// <summary>
        /// 审批流程详细
        /// </summary>
        /// <param name="token">token</param>
        /// <param name="workid">编号</param>
        /// <param name="kind">类型</param>
        /// <param name="procenewsid">任务ID</param>
        /// <param name="taskname">任务名称</param>
        /// <param name="urllink">判断类型（放用款申请，新增用款[新增页面判断配置按钮]，dl担任/zj助理出勤登记）</param>
        /// <param name="pagekind">页面类型（pagekind：0-待办信息；1-已办信息）</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult getProcessDetail(int workid, int kind, int procenewsid, string taskname, string urllink, int pagekind, string token)
        {

            // Picks one of three detail shapes by urllink. "dlgsr" and "zjgsr" give attendance
            // info, "fysk", "xzfy" and "xzky" give info with an age and the telhide flag, and any
            // other value gives the full process detail with attachments and payment lists.
            int code = 0;
            Employee emp = new Employee();
            if (SettingController.isStop == "0")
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
                try
                {
                    // "dlgsr" queries with chuqinchoose 1 and isInsert 0, and "zjgsr" with
                    // chuqinchoose 0 and isInsert 1. isInsert is copied onto the result so the
                    // client knows which attendance mode it shows.
                    if (urllink == "dlgsr" || urllink == "zjgsr")
                    {
                        // 0指定出勤，1选择出勤
                        int chuqinchoose = 1;
                        int isinsert = 0;
                        if (urllink == "zjgsr")
                        {
                            chuqinchoose = 0;
                            isinsert = 1;
                        }
                        GsrInfo gsrInfo = ProcessDAL.getSpInfo(procenewsid, chuqinchoose, taskname, pagekind, emp.data);
                        gsrInfo.isInsert = isinsert;
                        return Json(PlatformApi.getReturnData(code, PlatformApi.ConvertNullToEmpty<GsrInfo>(gsrInfo), ""));
                    }
                    else if (urllink == "fysk" || urllink == "xzfy" || urllink == "xzky")
                    {
                        GsrInfo gsrInfo = ProcessDAL.getSpInfo(procenewsid, 0, taskname, pagekind, emp.data);
                        // Null fields are converted to empty first so that Birth.Length below
                        // cannot throw on a null Birth. A non-empty Birth is replaced by the age
                        // from tool.GetAge, an empty one by "0".
                        gsrInfo = PlatformApi.ConvertNullToEmpty<GsrInfo>(gsrInfo);
                        gsrInfo.Birth = gsrInfo.Birth.Length > 0 ? tool.GetAge(gsrInfo.Birth).ToString() : "0";
                        gsrInfo.telhide = System.Configuration.ConfigurationManager.AppSettings["telhide"].ToString();
                        return Json(PlatformApi.getReturnData(code, gsrInfo, ""));
                    }
                    else
                    {
                        List<ProcessFJModel> pfjL = new List<ProcessFJModel>();
                        IList<SKDetail> mySKL;
                        IList<ProcessJL> mySPJL;
                        IList<ProcessPath> pp;
                        IList<FJInfo> fI;
                        IList<SKDetail> deductSKL, invoiceSKL, receiptSKL, refundSKL, elseSKL;
                        List<List<string>> zhigongList;
                        // One call fills the main model and, through out parameters, the payment
                        // rows, approval records, path, attachments, five categorised payment
                        // lists and zhigongList. All of them are passed on in the response below.
                        ProcessDetailModel ou = ProcessDAL.getProcessDetail(taskname, workid, out mySKL, out mySPJL, out pp, out fI, out deductSKL, out invoiceSKL, out receiptSKL, out refundSKL, out elseSKL, emp.data, true, out zhigongList);
                        ou.telhide = System.Configuration.ConfigurationManager.AppSettings["telhide"].ToString();
                        // With kind 3, the process news entry identified by procenewsid is deleted
                        // before the detail is returned, so viewing it also removes that entry.
                        if (kind == 3)
                        {
                            ProcessDAL.delPeoceNews(procenewsid, emp.data);
                        }

                        // 是否知会标记
                        if (ou.OperType == "知会")
                        {
                            ou.ZhiHui = 1;
                        }

                        // rootpath keeps emp.Ftp when it is null or empty and gets a leading "/"
                        // otherwise.
                        string rootpath = emp.Ftp;
                        if (!string.IsNullOrEmpty(emp.Ftp))
                        {
                            rootpath = "/" + emp.Ftp;
                        }
                        foreach (var f in fI)
                        {
                            ProcessFJModel pfjModel = new ProcessFJModel();
                            pfjModel.FjName = f.Fjmc;
                            // Attachment URL is root, urllink, then Bbxx directly followed by
                            // workid, then the stored file name; Ftp "f", urllink "qk", Bbxx "A",
                            // workid 12 and Xtwjm "x.jpg" give "/f/qk/A12/x.jpg".
                            pfjModel.FjUrl = rootpath + "/" + urllink + "/" + f.Bbxx + workid + "/" + f.Xtwjm;
                            pfjL.Add(pfjModel);
                        }

                        // 实际出款页面判断权限新增属性
                        ou.CKZH = new List<string>();
                        // Payout permissions are evaluated only for pending items (pagekind 0) of
                        // the "qtqk" and "xfqk" kinds. Every other case keeps CKZH as the empty
                        // list set just above.
                        if (pagekind == 0)
                        {

                            if (urllink == "qtqk" || urllink == "xfqk")
                            {
                                // 判断权限
                                ou.Kind = 1;// kind确认  0-权限不足
                                // Converting nulls first lets PayDate.Length run safely. An empty
                                // PayDate means not yet paid, giving Kind 1 for confirm, and a set
                                // PayDate gives Kind 2 for revoke.
                                ou = PlatformApi.ConvertNullToEmpty<ProcessDetailModel>(ou);
                                if (ou.PayDate.Length > 0)
                                {
                                    ou.Kind = 2;// kind撤销  0-权限不足
                                }
                                if (ou.Kind == 1)
                                {
                                    // Kind 1 needs the "出款确认" permission on this task name and
                                    // Kind 2 needs "出款撤销". Lacking the matching one drops Kind to
                                    // 0.
                                    if (!CommonDAL.isHavePower(taskname, "出款确认", emp.EmplID, emp.data))
                                    {
                                        // 均没权限
                                        ou.Kind = 0;
                                    }
                                }
                                else if (ou.Kind == 2)
                                {
                                    if (!CommonDAL.isHavePower(taskname, "出款撤销", emp.EmplID, emp.data))
                                    {
                                        // 均没权限
                                        ou.Kind = 0;
                                    }
                                }

                                // Payout accounts are loaded only when Kind stays 1 or 2, so a
                                // user without permission receives an empty CKZH list.
                                if (ou.Kind == 0)
                                {
                                    ou.CKZH = new List<string>();
                                }
                                else
                                {
                                    // 有权限info赋值
                                    ou.CKZH = ProcessDAL.GetList_CKZH(workid.ToString(), emp.data);
                                }
                            }
                        }

                        // Each payment list passes through ConvertNullToEmptyInList, while mySPJL,
                        // pp and zhigongList are returned as the data layer produced them.
                        return Json(PlatformApi.getReturnData(code, new
                        {
                            info = PlatformApi.ConvertNullToEmpty<ProcessDetailModel>(ou),
                            fjL = pfjL,
                            mySKL = PlatformApi.ConvertNullToEmptyInList<SKDetail>(mySKL),
                            mySPJL = mySPJL,
                            pp = pp,
                            deductSKL = PlatformApi.ConvertNullToEmptyInList<SKDetail>(deductSKL),
                            invoiceSKL = PlatformApi.ConvertNullToEmptyInList<SKDetail>(invoiceSKL),
                            receiptSKL = PlatformApi.ConvertNullToEmptyInList<SKDetail>(receiptSKL),
                            refundSKL = PlatformApi.ConvertNullToEmptyInList<SKDetail>(refundSKL),
                            elseSKL = PlatformApi.ConvertNullToEmptyInList<SKDetail>(elseSKL),
                            zhigongList = zhigongList
                        }, ""));
                    }
                    
                }
                catch(Exception e) {
                    // Any failure in the three branches is logged by message only, and the client
                    // gets code 300 with an empty string as data.
                    CommonDAL.WriteLog(e.Message, "/debug.txt");
                    return Json(PlatformApi.getReturnData(300, "", ""));
                }
            }
            else
            {
                // Reached for -1 or -3, returning that code with empty data.
                return Json(PlatformApi.getReturnData(code, "", ""));
            }
        }

        /// <summary>
        /// 指定出勤的一键通过操作
        /// </summary>
        /// <param name="workid">编号</param>
        /// <param name="isinsert">0选择出勤1指定出勤</param>
        /// <param name="isagree">0拒绝1退件2通过</param>
        /// <param name="token">token</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GsrOperate(int workid, int isinsert, int isagree, string token)
        {
            // Passes workid, isinsert and isagree straight to ProcessDAL.GsrOperate. The response
            // carries only the token status code.
            int code = 0;
            Employee emp = new Employee();
            if (SettingController.isStop == "0")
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
                ProcessDAL.GsrOperate(workid,isinsert, isagree, emp.data);
            }
            return Json(PlatformApi.getReturnData(code, "", ""));
        }

        /// <summary>
        /// 审批流程进程审批
        /// </summary>
        /// <param name="token">token</param>
        /// <param name="taskName">流程类型</param>
        /// <param name="sprq1">sprq1</param>
        /// <param name="sprq2">sprq2</param>
        /// <param name="tjrq1">tjrq1</param>
        /// <param name="tjrq2">tjrq2</param>
        /// <param name="pageIndex">页码</param>
        [HttpPost]
        public ActionResult getProcessJLList(string token, string taskName, string sprq1, string sprq2, string tjrq1, string tjrq2, int pageIndex, bool getnamelist)
        {
            // With getnamelist true, returns the fixed list of process type names and skips the
            // query. Otherwise returns one page of approval records with a page size of 20.
            int code = 0;
            Employee emp = new Employee();

            if (SettingController.isStop == "0")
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
            // remarkstr is never reassigned, so the response remark is always empty.
            string remarkstr = string.Empty;

            IList<SPJLModel> mySPJL = new List<SPJLModel>();
            List<string> namelist = new List<string>();
            int totalnum = 0;
            // A pageIndex of 0 or less skips the lookup and is returned unchanged with empty
            // lists.
            if (code == 0 && pageIndex > 0)
            {
                if (getnamelist)
                {
                    namelist = new List<string> { "收款", "诚意金", "离职", "入职", "特殊结利", "请款", "负结利", "外件备案", "外件请款", "合同", "删除归属人", "增加归属人", "新增客源", "新增房源", "通用申请", "起诉申请", "垫资业务请款", "独家调入", "其它收款", "其它请款", "新房请款", "金融用章申请", "印章外借申请", "印章使用申请","担保赎楼用章","请假申请","外出报备","请假" };
                }

                else
                {
                    mySPJL = CommonDAL.getSPJLList(emp.EmplID, taskName, sprq1, sprq2, tjrq1, tjrq2, pageIndex, 20, ref totalnum, emp.data);
                    // pageIndex is compared with totalnum as filled by getSPJLList and becomes the
                    // next page to request, or -1 when there are no more. With totalnum 3, page 2
                    // returns 3 and page 3 returns -1.
                    if (totalnum > pageIndex)
                    {
                        pageIndex++;
                    }
                    else
                    {
                        pageIndex = -1;
                    }
                }
            }

            return Json(PlatformApi.getReturnData(code, new
            {
                mySPJL = mySPJL,
                pageIndex = pageIndex,
                namelist = namelist
            }, remarkstr));
        }

        /// <summary>
        /// 工时入详细
        /// </summary>
        /// <param name="token">token</param>
        /// <param name="id">工时入编号</param>
        [HttpPost]
        public ActionResult getGsrDetail(string token, int id)
        {
            // Loads a customer detail through getCustomerDetail, converts it to the manager model,
            // and builds a follow-up list with display text; the house preference list is passed
            // through.
            int code = 0;
            Employee emp = new Employee();

            if (SettingController.isStop == "0")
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
            List<CusGJModel> mcgs = new List<CusGJModel>();
            ManagerCustomerDetailModel mcd = new ManagerCustomerDetailModel();
            IList<HouseModel> hm = new List<HouseModel>();
            if (code == 0)
            {
                IList<CustomerGJModel> cgm;
                // getCustomerDetail also returns the follow-up rows in cgm and house preferences
                // in hm, and ConvertModelToModel maps the result onto ManagerCustomerDetailModel.
                mcd = PlatformApi.ConvertModelToModel<ManagerCustomerDetailModel, CustomerDetailModel>(CommonDAL.getCustomerDetail(emp.EmplID, id, out cgm, out hm, 1, emp.data));
               
                // EmplName is blanked on every response, so the client never receives the employee
                // name stored with the customer.
                mcd.EmplName = "";
                // When the customer name is empty, the follow-up list is not built and gjlist is
                // returned empty, though cusinfo and housePreferList are still sent.
                if (!string.IsNullOrEmpty(mcd.CustomerName))
                {

                        mcd.Birth = string.IsNullOrEmpty(mcd.Birth) ? "0" : tool.GetAge(mcd.Birth).ToString();
                    foreach (var item in cgm)
                    {
                        CusGJModel cm = new CusGJModel();
                        cm.CreateTime = item.CreateTime;
                        cm.EmplName = item.EmplName;
                        cm.gjInfo = string.Empty;
                        // Follow-ups with gjid 113 show their type plus fixed text instead of the
                        // stored follow-up content.
                        if (item.gjid == 113)
                        {
                            cm.gjInfo = item.gjType + "：电话号码错误，**********";
                        }
                        else
                        {
                            cm.gjInfo = item.gjType + "：" + item.gjInfo;
                        }
                        cm.Mode = item.Mode;
                        if (item.AutoID == 0)
                        {
                            // Only rows with AutoID 0 get a HouseID list. The comma-separated
                            // value is split with empty entries dropped, so "12,,34" becomes
                            // ["12", "34"].
                            cm.HouseID = item.HouseID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        }
                        mcgs.Add(cm);
                    }
                }
            }

            return Json(PlatformApi.getReturnData(code, new
            {
                cusinfo = mcd,
                gjlist = mcgs,
                housePreferList = hm
            }, ""));
        }

        /// <summary>
        /// 出款信息处理
        /// </summary>
        /// <param name="token">token</param>
        /// <param name="workid">编号</param>
        /// <param name="ckrq">处理日期</param>
        /// <param name="ckzh">出款账号</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult CKQR(string token, int workid, string ckrq, string ckzh, string taskname)
        {
            #region
            // Confirms a payout for workid with the given date and account, and reports 300 with
            // "操作失败" on failure.
            string remarkStr = string.Empty;
            #endregion

            int code = 0;

            Employee emp = new Employee();

            if (SettingController.isStop == "0")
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
                // Short-circuit order matters: CKOperation runs only when the employee holds the
                // "出款确认" permission for taskname, and a result of 0 or less is treated as failure.
                if (!CommonDAL.isHavePower(taskname, "出款确认", emp.EmplID, emp.data) || ProcessDAL.CKOperation(emp.EmplID, emp.EmplName, workid, ckrq, ckzh, emp.data,taskname) <= 0)
                {
                    remarkStr = "操作失败";
                    code = 300;
                }
            }

            return Json(PlatformApi.getReturnData(code, "", remarkStr));
        }

        /// <summary>
        /// 出款撤销
        /// </summary>
        /// <param name="token">token</param>
        /// <param name="workid">编号</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult CKCX(string token, int workid, string taskname)
        {
            #region
            // Revokes a payout for workid through the shorter CKOperation overload, and reports
            // 300 with "操作失败" on failure.
            string remarkStr = string.Empty;
            #endregion

            int code = 0;

            Employee emp = new Employee();

            if (SettingController.isStop == "0")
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
                // The "出款撤销" permission is checked first, so without it the revoke call is skipped
                // and the response is 300.
                if (!CommonDAL.isHavePower(taskname, "出款撤销", emp.EmplID, emp.data) || ProcessDAL.CKOperation(workid, emp.data,taskname) <= 0)
                {
                    remarkStr = "操作失败";
                    code = 300;
                }
            }

            return Json(PlatformApi.getReturnData(code, "", remarkStr));
        }


        /// <summary>
        /// 流程内容选择
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult getTaskProc(string token)
        {
            #region
            
            #endregion

                // Returns the process type choices for the employee's data context, or an empty
                // list when the token check fails.
                int code = 0;
            
            Employee emp = new Employee();
            IList<TaskProcmodel> myTaskProc = new List<TaskProcmodel>();

            if (SettingController.isStop == "0")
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
               myTaskProc= ProcessDAL.getTaskProcList(emp.data);
            }

            return Json(PlatformApi.getReturnData(code, myTaskProc, ""));
        }

        /// <summary>
        /// 流程审批选择
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult selProcess(string token , int taskProcID)
        {
            #region

            #endregion

            // Returns the approval steps from ProcessDAL.AddProcessList for taskProcID, or an
            // empty list when the token check fails.
            int code = 0;

            Employee emp = new Employee();
            IList<Processspmodel> myTaskProc = new List<Processspmodel>();

            if (SettingController.isStop == "0")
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
                myTaskProc = ProcessDAL.AddProcessList(taskProcID, emp.data);
            }

            return Json(PlatformApi.getReturnData(code, myTaskProc, ""));
        }

        /// <summary>
        /// 流程审批选择审批人
        /// </summary>
        /// <param name="token"></param>
        /// <param name="proceID">类型ID</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult selProcessEmp(string token, int proceID)
        {
            #region

            #endregion

            // Returns the approvers for proceID, or an empty list when the token check fails.
            int code = 0;

            Employee emp = new Employee();
            IList<SpEmpModel> approvers = new List<SpEmpModel>();

            if (SettingController.isStop == "0")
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
                approvers = ProcessDAL.selSp(proceID, emp.data);
            }

            return Json(PlatformApi.getReturnData(code, approvers, ""));
        }

        /// <summary>
        /// 选择请假类型
        /// </summary>
        /// <param name="token"></param>
        /// <param name="emplID">申请人编码</param>
        /// <param name="Qjlb">请假类别</param>
        /// <param name="Qjqsrq">请假起始日期</param>
        /// <param name="Qjqssj">请假起始时间</param>
        /// <param name="Qjjsrq">请假结束日期</param>
        /// <param name="Qjjssj">请假结束时间</param>
        /// <param name="Qjts">请假天数</param>
        /// <param name="Qjsy">请假事由</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult QjsqAdd(string token, int emplID, string Qjlb, string Qjqsrq, string Qjqssj, string Qjjsrq, string Qjjssj, double Qjts, string Qjsy,int spname)
        {

            #region
            // Saves a leave request for emplID with the current employee recorded as the creator;
            // unlike most actions, it answers through getReturnDataInfo with a message for each
            // code.
            int code = 0;
            Employee emp = new Employee();

            if (SettingController.isStop == "0")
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

            #endregion
            if (code == 0)
            {
                // Only a "战区总监" passes the chosen approver spname to QjsqAddList. Every other duty
                // passes 0 in its place.
                if (emp.DutyName=="战区总监")
                {
                    ProcessDAL.QjsqAddList( emplID,  Qjlb,  Qjqsrq,  Qjqssj,  Qjjsrq,  Qjjssj,  Qjts,  Qjsy,  "",  "",  0,  "",  emp.EmplID,  emp.EmplName, spname, emp.data );
                }
                else
                {
                    ProcessDAL.QjsqAddList(emplID, Qjlb, Qjqsrq, Qjqssj, Qjjsrq, Qjjssj, Qjts, Qjsy, "", "", 0, "", emp.EmplID, emp.EmplName, 0, emp.data);
                }

                // Success is reported right after the insert call, without checking any value from
                // QjsqAddList.
                return Json(PlatformApi.getReturnDataInfo(200, "请假流程保存成功！", ""));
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
        /// 查询请假列表
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult selQjList(string token)
        {
            #region

            #endregion
            // Returns the leave requests that ProcessDAL.selSpList gives for this employee, with
            // the 100-code messages on token failure.
            int code = 0;
            Employee emp = new Employee();

            if (SettingController.isStop == "0")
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

            IList<qjspList> leaveList = new List<qjspList>();
            if (code == 0)
            {
                leaveList = ProcessDAL.selSpList(emp.EmplID, emp.data);

              return  Json(PlatformApi.getReturnData(code, leaveList, ""));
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
        /// 查询请假详细
        /// </summary>
        /// <param name="token"></param>
        /// <param name="workid">工作编号</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult LeaveDetails(string token, int workid)
        {
            #region
            // Returns the leave details for workid as a list, with the same 100-code messages on
            // token failure.
            int code = 0;
            Employee emp = new Employee();

            if (SettingController.isStop == "0")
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
                IList<LeaveModel> leaveDetails = new List<LeaveModel>();
                leaveDetails = ProcessDAL.getleavedetails(workid, emp.data);

                return Json(PlatformApi.getReturnData(code, leaveDetails, ""));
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
            #endregion
        }

        /// <summary>
        /// 请假审批
        /// </summary>
        /// <param name="qjxxid">请假信息ID</param>
        /// <param name="spyj">审批意见</param>
        /// <param name="spjg">审批结果</param>
        /// <returns></returns>
        public ActionResult QJSP(string token, int qjxxid, string spyj, string spjg)
        {
            #region
            // Approves or rejects leave record qjxxid with the opinion spyj and result spjg, and
            // reports 300 with "操作失败" on failure.
            string remarkStr = string.Empty;
            //平台TOKEN解析
            int code = 0;
            Employee emp = new Employee();

            if (SettingController.isStop == "0")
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
                // The approval goes ahead only if qjxxid appears in this employee's own selSpList
                // result. Otherwise QjsP is never called and the response is 300, as it is when
                // QjsP returns 0 or less.
                if (!ProcessDAL.selSpList(emp.EmplID, emp.data).Any(q => q.ID == qjxxid) || ProcessDAL.QjsP(qjxxid, spyj, spjg, emp.data) <= 0)
                {
                    remarkStr = "操作失败";
                    code = 300;
                }
            }

            return Json(PlatformApi.getReturnData(code, "", remarkStr));
            #endregion
        }

        /// <summary>
        /// 外出报备
        /// </summary>
        /// <param name="token">用户名称</param>
        /// <param name="emplID">工号</param>
        /// <param name="bbrq">报备日期</param>
        /// <param name="bbsj">报备时间</param>
        /// <param name="bbdd">报备地点</param>
        /// <param name="bbsy">报备事由</param>
        /// <param name="lcidStr">流程人员ID</param>
        /// <param name="lcmcStr">流程名称</param>
        /// <param name="ygidStr">员工ID</param>
        /// <param name="czlxStr">流程人员操作类型</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult WcbbAdd(string token,int emplID, string bbrq, string bbsj, string bbdd, string bbsy, string lcidStr, string lcmcStr, string ygidStr, string czlxStr)
        {
            #region
            // Saves an outing report for emplID with the approval path strings as given, adding
            // the creator's ID and name plus the fixed values "" and "N".
            int code = 0;
            Employee emp = new Employee();

            if (SettingController.isStop == "0")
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

            string errorMsg = string.Empty;
            #endregion
            if (code == 0)
            {
                errorMsg = ProcessDAL.WcbbAddList(emplID, bbrq, bbsj, bbdd, bbsy, emp.EmplID, emp.EmplName,"", "N", lcidStr, lcmcStr, ygidStr, czlxStr, emp.data);

                // WcbbAddList signals success with an empty or null message. Any returned text is
                // replaced by a generic network error with code 100 rather than being passed to
                // the client.
                if (string.IsNullOrEmpty(errorMsg))
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "请假流程保存成功！", ""));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "当前网络环境差，请稍后再试！", ""));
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

        /// <summary>
        /// 查询请假列表，请假审批人
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult selqjspEmp(string token)
        {
            #region

            #endregion
            // Returns the leave approvers for the employee's data context; the lookup does not use
            // the employee ID.
            int code = 0;
            Employee emp = new Employee();

            if (SettingController.isStop == "0")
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

            IList<SpEmpModel> approvers = new List<SpEmpModel>();
            if (code == 0)
            {
                approvers = ProcessDAL.selqjsp(emp.data);
            }
            return Json(PlatformApi.getReturnData(code, approvers, ""));
        }

        #endregion  
    }
}
