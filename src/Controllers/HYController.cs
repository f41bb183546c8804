/*
 * Serves the pages and AJAX endpoints of an application-and-award workflow: quota applications
 * with time windows, receivables confirmation, statistics, and a separate 等额奖 award flow. Nearly
 * every action starts by reading the signed-in Employee from the session with
 * PlatformApi.getLoginInfo under the "apiInfo" key. Index can also build that login from emplid
 * and data query values and store it there. Page actions then check the static
 * SettingController.isStop switch and the employee name, and redirect to /error/index when either
 * fails. Otherwise they call CommonDAL, DepartmentDAL or DfdjDAL, passing the employee's data
 * value on each call, and hand the results to views through ViewBag. The JSON endpoints skip the
 * stop and name checks and return DAL results directly.
 */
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
    /// Declares no fields; the state its actions share is the "apiInfo" session entry, the static
    /// SettingController.isStop and whatever the DAL calls store.
    /// </summary>
    public class HYController : Controller
    {
        /// <summary>
        /// Entry page. When emplid and data are both present, the employee comes from
        /// CommonDAL.getToken with emplid parsed by Convert.ToInt32, which throws FormatException
        /// on a non-numeric value. Otherwise the employee comes from the session. The view model is
        /// the permission model from getPKPower, and time is only echoed to the view.
        /// </summary>
        public ActionResult Index(string emplid, string data, string time)
        {
            Employee employee = new Employee();
            if (string.IsNullOrEmpty(emplid) || string.IsNullOrEmpty(data))
            {
                employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            }
            else
            {
                employee = CommonDAL.getToken(Convert.ToInt32(emplid), data);
            }
            string msg = string.Empty;
            // isStop is compared with the string "0", so any other value, null included, means
            // maintenance. That check wins over the identity check.
            if (SettingController.isStop != "0")
            {
                msg = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(employee.EmplName))
            {
                msg = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(msg))
            {
                // Only this redirect also passes the current path as url; the other actions send
                // just the message.
                return Redirect("/error/index?str=" + msg + "&url=" + this.Request.Url.AbsolutePath);
            }
            // The login is stored only on the token path and only after both checks passed. A
            // rejected token never reaches this point, and a plain session visit does not rewrite
            // the stored login.
            if (!string.IsNullOrEmpty(emplid) && !string.IsNullOrEmpty(data))
            {
                // Stored under the same "apiInfo" key that every other action reads, tagged with
                // the 手机版 platform type.
                PlatformApi.storeLoginInfo<Employee>((int)PlatformApi.PlantFormType.手机版, employee, Response, Session, "apiInfo");
            }
            ViewBag.time = time;
            HYPowerModel power = CommonDAL.getPKPower(employee.EmplID, employee.data);
            return View(power);
        }
        #region 申请
        /// <summary>
        /// Application page for one category id. Ids outside 1..13 are coerced to 1, so id 0 or 20
        /// shows category 1 and ViewBag.id reports the coerced value.
        /// </summary>
        public ActionResult ApplyShow(int id)
        {
            if (id < 1 || id > 13)
                id = 1;
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string msg = string.Empty;
            if (SettingController.isStop != "0")
            {
                msg = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(employee.EmplName))
            {
                msg = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(msg))
            {
                return Redirect("/error/index?str=" + msg);
            }
            int kind = 0;
            ApplyTimeModel thisMonthTime = new ApplyTimeModel();
            ApplyTimeModel halfYearTime = new ApplyTimeModel();
            ApplyTimeModel yearTime = new ApplyTimeModel();
            ApplyTimeModel championTime = new ApplyTimeModel();
            IList<HasApplyModel> hasApplyList = new List<HasApplyModel>();
            IList<CanApplyDept> canApplyDeptList;
            IList<UpdateHasApplyModel> updateHasList;
            // Mode 1 of getApplyShow. Besides the detail list, the out parameters return the
            // month, half-year, year and champion window times, the employee's past applications
            // and the departments that can still apply. Only the month window is used below.
            IList<ApplyShowDetail> list = CommonDAL.getApplyShow(employee.EmplID, employee.DeptID, out kind, 1, out thisMonthTime, out halfYearTime, out yearTime, out championTime, out hasApplyList, employee.DutyName, id, out canApplyDeptList, 0, out updateHasList, employee.data);
            ViewBag.list = list;
            ViewBag.kind = kind;
            ViewBag.deptId = employee.DeptID;
            ViewBag.deptName = employee.DeptName;
            int flag = 0;
            int isIn = 0;
            List<int> LimitMainList = new List<int>();
            // With no month start or end, flag and isIn both stay 0 and LimitMainList stays empty.
            if (!string.IsNullOrEmpty(thisMonthTime.StartTime) && !string.IsNullOrEmpty(thisMonthTime.EndTime))
            {
                DateTime dt = DateTime.Now;
                // Flag 4 (past applications exist and no department is left to apply for) is
                // tested before the time window. For example, one prior application with IsActive
                // 1 and an empty canApplyDeptList gives flag 4 and puts its MainID in
                // LimitMainList, whatever the current time.
                if (hasApplyList.Count > 0 && canApplyDeptList.Count == 0)
                {
                    foreach (HasApplyModel ham in hasApplyList)
                    {
                        // Only active or paid-for applications are collected, and only in the
                        // flag-4 case; on every other path LimitMainList reaches the view empty.
                        if (ham.IsActive == 1 || ham.IsPayFor == 1)
                        {
                            LimitMainList.Add(ham.MainID);
                        }
                    }
                    flag = 4;
                }
                else if (dt >= Convert.ToDateTime(thisMonthTime.StartTime) && dt <= Convert.ToDateTime(thisMonthTime.EndTime))
                {
                    flag = 1;
                }
                else if (dt > Convert.ToDateTime(thisMonthTime.EndTime))
                {
                    flag = 2;
                }
                else
                {
                    flag = 3;
                }
                // isIn repeats the window test apart from flag. In the flag-4 case the view still
                // learns whether the window is open.
                if (dt >= Convert.ToDateTime(thisMonthTime.StartTime) && dt <= Convert.ToDateTime(thisMonthTime.EndTime))
                {
                    isIn = 1;
                }
                else
                {
                    isIn = 0;
                }
            }
            ViewBag.hasApplyList = hasApplyList;
            ViewBag.canApplyDeptList = canApplyDeptList;
            ViewBag.flag = flag;
            ViewBag.isIn = isIn;
            ViewBag.time = thisMonthTime;
            ViewBag.id = id;
            ViewBag.LimitMainList = LimitMainList;
            return View();
        }
        //setTime
        public ActionResult SetTime()
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string msg = string.Empty;
            if (SettingController.isStop != "0")
            {
                msg = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(employee.EmplName))
            {
                msg = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(msg))
            {
                return Redirect("/error/index?str=" + msg);
            }
            int kind = 0;
            ApplyTimeModel thisMonthTime = new ApplyTimeModel();
            ApplyTimeModel halfYearTime = new ApplyTimeModel();
            ApplyTimeModel yearTime = new ApplyTimeModel();
            ApplyTimeModel championTime = new ApplyTimeModel();
            IList<HasApplyModel> hasApplyList = new List<HasApplyModel>();
            IList<CanApplyDept> canApplyDeptList;
            IList<UpdateHasApplyModel> updateHasList;
            IList<ApplyShowDetail> list = CommonDAL.getApplyShow(employee.EmplID, employee.DeptID, out kind, 3, out thisMonthTime, out halfYearTime, out yearTime, out championTime, out hasApplyList, employee.DutyName, 0, out canApplyDeptList, 0, out updateHasList, employee.data);
            ViewBag.monthTime = thisMonthTime;
            int monthFlag = 0;
            int yearFlag = 0;
            int championFlag = 0;
            int halfayearFlag = 0;
            DateTime dt = DateTime.Now;
            if (!string.IsNullOrEmpty(thisMonthTime.StartTime) && !string.IsNullOrEmpty(thisMonthTime.EndTime))
            {
                // A window is open when start ≤ now ≤ end after ":00" is appended to each bound.
                // For example, a stored end ending in "18:30" becomes "18:30:00", so a request at
                // 18:30:30 is already outside. A missing start or end leaves the flag at 0.
                if (Convert.ToDateTime(thisMonthTime.StartTime + ":00") <= dt && dt <= Convert.ToDateTime(thisMonthTime.EndTime + ":00"))
                {
                    monthFlag = 1;
                }
            }
            ViewBag.monthFlag = monthFlag;
            // The year, champion and half-year windows repeat the same inclusive test, each with
            // its own model and flag.
            if (!string.IsNullOrEmpty(yearTime.StartTime) && !string.IsNullOrEmpty(yearTime.EndTime))
            {
                if (Convert.ToDateTime(yearTime.StartTime + ":00") <= dt && dt <= Convert.ToDateTime(yearTime.EndTime + ":00"))
                {
                    yearFlag = 1;
                }
            }
            if (!string.IsNullOrEmpty(championTime.StartTime) && !string.IsNullOrEmpty(championTime.EndTime))
            {
                if (Convert.ToDateTime(championTime.StartTime + ":00") <= dt && dt <= Convert.ToDateTime(championTime.EndTime + ":00"))
                {
                    championFlag = 1;
                }
            }
            if (!string.IsNullOrEmpty(halfYearTime.StartTime) && !string.IsNullOrEmpty(halfYearTime.EndTime))
            {
                if (Convert.ToDateTime(halfYearTime.StartTime + ":00") <= dt && dt <= Convert.ToDateTime(halfYearTime.EndTime + ":00"))
                {
                    halfayearFlag = 1;
                }
            }
            ViewBag.yearFlag = yearFlag;
            ViewBag.yearTime = yearTime;
            ViewBag.kind = kind;
            ViewBag.championFlag = championFlag;
            ViewBag.halfayearFlag = halfayearFlag;
            ViewBag.championTime = championTime;
            ViewBag.halfayearTime = halfYearTime;
            return View();
        }
        /// <summary>
        /// Saves a window for categoryId through addApplyTime. It then returns 1 when the submitted
        /// window contains the server's current time, else 0, using the same ":00" suffix rule as
        /// SetTime. The answer comes from the submitted strings, not from a re-read of stored data.
        /// </summary>
        public ActionResult setApplyTime(int categoryId, string startTime, string endTime)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            CommonDAL.addApplyTime(categoryId, startTime, endTime, employee.EmplID, employee.data);
            DateTime dt = DateTime.Now;
            int flag = 0;
            if (!string.IsNullOrEmpty(startTime) && !string.IsNullOrEmpty(endTime))
            {
                if (Convert.ToDateTime(startTime + ":00") <= dt && dt <= Convert.ToDateTime(endTime + ":00"))
                {
                    flag = 1;
                }
            }
            return Json(flag, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Closes the window for categoryId through CommonDAL and always answers 1; nothing from
        /// the DAL call is passed back.
        /// </summary>
        public ActionResult closeApplyTime(int categoryId)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            CommonDAL.closeApplyTime(categoryId, employee.EmplID, employee.data);
            return Json(1, JsonRequestBehavior.AllowGet);
        }
        //update
        public ActionResult Update(int id, int mid)
        {
            if (id < 1 || id > 13)
                id = 1;
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string msg = string.Empty;
            if (SettingController.isStop != "0")
            {
                msg = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(employee.EmplName))
            {
                msg = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(msg))
            {
                return Redirect("/error/index?str=" + msg);
            }
            int kind = 0;
            ApplyTimeModel thisMonthTime = new ApplyTimeModel();
            ApplyTimeModel halfYearTime = new ApplyTimeModel();
            ApplyTimeModel yearTime = new ApplyTimeModel();
            ApplyTimeModel championTime = new ApplyTimeModel();
            IList<HasApplyModel> hasApplyList = new List<HasApplyModel>();
            IList<CanApplyDept> canApplyDeptList;
            IList<UpdateHasApplyModel> updateHasList;
            CommonDAL.getApplyShow(employee.EmplID, employee.DeptID, out kind, 1, out thisMonthTime, out halfYearTime, out yearTime, out championTime, out hasApplyList, employee.DutyName, id, out canApplyDeptList, mid, out updateHasList, employee.data);
            ViewBag.list = updateHasList;
            // The first entry with a nonzero DeptId supplies the department and IsSq for the form.
            // With no such entry an empty model is used, so bmdeptId is 0 and bmdeptName and IsSq
            // keep their type defaults.
            UpdateHasApplyModel um = updateHasList.Where(item => item.DeptId != 0).FirstOrDefault() ?? new UpdateHasApplyModel();
            int bmdeptId = um.DeptId;
            string bmdeptName = um.DeptName;
            ViewBag.bmdeptId = bmdeptId;
            ViewBag.bmdeptName = bmdeptName;
            ViewBag.IsSq = um.IsSq;

            ViewBag.kind = kind;
            ViewBag.deptId = employee.DeptID;
            ViewBag.deptName = employee.DeptName;
            int flag = 0;
            // flag is 1 only inside the month window, parsed without the ":00" suffix. There are
            // no after or before codes here, unlike ApplyShow.
            if (!string.IsNullOrEmpty(thisMonthTime.StartTime) && !string.IsNullOrEmpty(thisMonthTime.EndTime))
            {
                DateTime dt = DateTime.Now;
                if (dt >= Convert.ToDateTime(thisMonthTime.StartTime) && dt <= Convert.ToDateTime(thisMonthTime.EndTime))
                {
                    flag = 1;
                }
            }
            ViewBag.flag = flag;
            ViewBag.time = thisMonthTime;
            ViewBag.id = id;
            ViewBag.mid = mid;
            return View();
        }
        /// <summary>
        /// Forwards the posted form values to CommonDAL.SubmitApply. deptId and deptName come from
        /// the request, while the employee id and name come from the session. The DAL's int result
        /// is returned as JSON.
        /// </summary>
        public ActionResult submitApply(int applyNum, int zuApplyNum, int zuEncourageID, int categoryId, int encourageID, int kind, int deptId, string deptName, int mainId, int IsSq)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            int flag = CommonDAL.SubmitApply(employee.EmplID, deptId, applyNum, zuApplyNum, zuEncourageID, categoryId, encourageID, kind, employee.EmplName, deptName, mainId, IsSq, employee.data);
            return Json(flag, JsonRequestBehavior.AllowGet);
        }
        #endregion
        #region 回款
        /// <summary>
        /// Receivables page. Any exception inside the try is caught and its message reaches the
        /// view as ViewBag.msg, and the view still renders. ViewBag entries set before the failure
        /// remain, and later ones are missing.
        /// </summary>
        public ActionResult Receivables()
        {
            string zs = "";
            try
            {
                Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
                string msg = string.Empty;
                if (SettingController.isStop != "0")
                {
                    msg = "系统升级中，请稍后重试";
                }
                else if (string.IsNullOrEmpty(employee.EmplName))
                {
                    msg = "身份验证失效";
                }
                if (!string.IsNullOrEmpty(msg))
                {
                    return Redirect("/error/index?str=" + msg);
                }
                ViewBag.positionName = employee.pname;
                ViewBag.emplId = employee.EmplID;
                ViewBag.deptId = employee.DeptID;
                IList<DepartmentTreeModel> departmentTreeList;
                // Load kind 0 from root 0, limited by the fixed "商务" scope. Only the department
                // tree from the out parameter is used; the employee list this call returns is
                // dropped.
                DepartmentDAL.loadDepartmentTree(0, employee.EmplID, 0, out departmentTreeList, "商务", employee.data);
                ViewBag.list = departmentTreeList;
                int hasEmplFlag = 0;
                string emptMsg;
                int pageCount;
                // First page (index 1) with employee and department filters at 0. LoadWaitList
                // later narrows these filters. hasEmplFlag goes to the view as kind, and pageCount
                // drives paging.
                IList<WaitReceivablesModel> waitReceivablesList = CommonDAL.getWaitReceivablesList(employee.EmplID, 0, 0, out hasEmplFlag, out emptMsg, 1, out pageCount, employee.data);
                ViewBag.kind = hasEmplFlag;
                ViewBag.msgShow = emptMsg;
                ViewBag.waitList = waitReceivablesList;
                ViewBag.pageCount = pageCount;
            }
            catch (Exception ex)
            {
                zs = ex.Message;
            }
            ViewBag.msg = zs;
            return View();
        }
        /// <summary>
        /// AJAX paging and filtering of the waiting receivables by department, employee and page.
        /// It returns the same list, kind, message and page count the Receivables page first
        /// received, in one object.
        /// </summary>
        public ActionResult LoadWaitList(int deptId, int emplId, int pageIndex)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            int hasEmplFlag = 0;
            string emptMsg;
            int pageCount;
            IList<WaitReceivablesModel> waitReceivablesList = CommonDAL.getWaitReceivablesList(employee.EmplID, emplId, deptId, out hasEmplFlag, out emptMsg, pageIndex, out pageCount, employee.data);
            return Json(new { list = waitReceivablesList, kind = hasEmplFlag, msg = emptMsg, pageCount = pageCount }, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Confirms application applyId on behalf of the signed-in employee and returns the DAL's
        /// flag.
        /// </summary>
        public ActionResult sureApplyed(int applyId)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            int flag = CommonDAL.sureApplyed(employee.EmplID, applyId, employee.data);
            return Json(flag, JsonRequestBehavior.AllowGet);
        }
        //加载部门树
        public ActionResult ajaxLoadDepTree(int loadkind, int deptId)
        {
            object res = 0;
            Employee loginInfo = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            IList<DepartmentTreeModel> dptList = null;
            IList<EmployeeTreeModel> emplList = DepartmentDAL.loadDepartmentTree(loadkind, loginInfo.EmplID, deptId, out dptList, "商务", loginInfo.data);
            if (loadkind == 2)
            {
                res = emplList;
            }
            else
            {
                res = dptList;
            }
            return Json(res, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Searches departments and employees by key in the same "商务" scope and returns both lists
        /// together.
        /// </summary>
        public ActionResult ajaxSearchDepTree(string key)
        {
            Employee loginInfo = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            IList<EmployeeSearchModel> emplList = new List<EmployeeSearchModel>();
            IList<DepartmentSearchModel> list = CommonDAL.guishuSearch(key, loginInfo.EmplID, out emplList, "商务", loginInfo.data);
            var result = new { emplList = emplList, list = list };
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        #endregion
        #region 统计

        /// <summary>
        /// Mode 1 of getStatisticalList with an empty lastTime. dyStatistical and lastTime are
        /// ignored here. The main list goes to ViewBag.list, and qyList is exposed as ndList.
        /// </summary>
        public ActionResult Statistical()
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string msg = string.Empty;
            if (SettingController.isStop != "0")
            {
                msg = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(employee.EmplName))
            {
                msg = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(msg))
            {
                return Redirect("/error/index?str=" + msg);
            }
            IList<StatisticalListModel> qyList;
            int kindFlag;
            IList<EncourageListModel> ydencourageList;
            IList<EncourageListModel> ndencourageList;
            IList<DyStatisticalModel> dyStatistical;
            string lastTime;
            IList<StatisticalListModel> list = CommonDAL.getStatisticalList(employee.EmplID, out qyList, out kindFlag, out ydencourageList, out ndencourageList, 1, string.Empty, out dyStatistical, out lastTime, employee.data);
            ViewBag.kind = kindFlag;
            ViewBag.list = list;
            ViewBag.ndList = qyList;
            ViewBag.ydencourageList = ydencourageList;
            ViewBag.ndencourageList = ndencourageList;
            return View();
        }

        /// <summary>
        /// Mode 2 of the same call, used here for the dynamic statistics and the lastTime that
        /// getDyStatistical takes back later.
        /// </summary>
        public ActionResult DyStatistical()
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string msg = string.Empty;
            if (SettingController.isStop != "0")
            {
                msg = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(employee.EmplName))
            {
                msg = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(msg))
            {
                return Redirect("/error/index?str=" + msg);
            }
            IList<StatisticalListModel> qyList;
            int kindFlag;
            IList<EncourageListModel> ydencourageList;
            IList<EncourageListModel> ndencourageList;
            IList<DyStatisticalModel> dyStatistical;
            string lastTime;
            CommonDAL.getStatisticalList(employee.EmplID, out qyList, out kindFlag, out ydencourageList, out ndencourageList, 2, string.Empty, out dyStatistical, out lastTime, employee.data);
            ViewBag.kind = kindFlag;
            // The view gets the dynamic statistics as a JSON string, not as the list itself.
            System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
            ViewBag.list = jss.Serialize(dyStatistical);
            ViewBag.lastTime = lastTime;
            ViewBag.ydencourageList = ydencourageList;
            ViewBag.ndencourageList = ndencourageList;
            return View();
        }

        /// <summary>
        /// Runs mode 2 with the client's lastTime and returns the dynamic statistics as msg,
        /// together with the new lastTime from the DAL. The client passes the lastTime from
        /// DyStatistical first and each answer's lastTime on the next call.
        /// </summary>
        public ActionResult getDyStatistical(string lastTime)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            IList<StatisticalListModel> qyList;
            int kindFlag;
            IList<EncourageListModel> ydencourageList;
            IList<EncourageListModel> ndencourageList;
            IList<DyStatisticalModel> dyStatistical;
            string lastTime1;
            CommonDAL.getStatisticalList(employee.EmplID, out qyList, out kindFlag, out ydencourageList, out ndencourageList, 2, lastTime, out dyStatistical, out lastTime1, employee.data);
            // JsonRequestBehavior.AllowGet is not given, so MVC refuses this result on GET
            // requests and the client has to POST.
            return Json(new { msg = dyStatistical, lastTime = lastTime1 });
        }
        #endregion
        #region 等额奖
        /// <summary>
        /// id 1 means personal and 2 means store, as the trailing comment says. ViewBag.flag
        /// receives one of these codes: -7 when the department type is neither 新房 nor 二手房; -1 for
        /// no category or blank window times; -8 for store mode with a duty outside the role list;
        /// -6 when the data-change check returns 0; -2 after the window; -3 before it; -5 for any
        /// exception in the window branch; 0 when open.
        /// </summary>
        public ActionResult DfdjIndex(int id)//id=1个人 id=2门店
        {

            int kind = 0;
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string msg = string.Empty;
            if (SettingController.isStop != "0")
            {
                msg = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(employee.EmplName))
            {
                msg = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(msg))
            {
                return Redirect("/error/index?str=" + msg);
            }
            // Only category[0] is used from here on, in whatever order Get_Category returns the
            // categories.
            IList<HY_Category> category = DfdjDAL.Get_Category(employee.data);

            // The department type is tested before the category count, so a wrong type gives -7
            // even when no category exists.
            if (employee.DeptType != "新房" && employee.DeptType != "二手房")
            {
                kind = -7;
            }
            else if (category.Count < 1)
            {
                kind = -1;
            }
            else
            {
                ViewBag.CategoryName = category[0].CategoryName;
                IList<Employeer_Model> dz_empList;
                IList<DepartMent_Model> dz_depList;
                DfdjDAL.Get_DzMessage(category[0].CategoryName, employee.DeptID, out dz_depList, out dz_empList, employee.data);
                // Get_Zq_DeptType must return at least two items. The first is the department type
                // and the second the zone department id, and this read sits outside the try.
                string[] odmc = DfdjDAL.Get_Zq_DeptType(employee.DeptID, employee.data);
                ViewBag.deptType = odmc[0];
                ViewBag.Zq_DeptID = odmc[1];
                ViewBag.dz_empList = dz_empList;
                ViewBag.dz_depList = dz_depList;

                // Store mode (id 2) is allowed only for these five duty names; personal mode makes
                // no role check.
                string[] roleList = "总监|战区总监|大区经理|区域经理|店长".Split('|');
                if (id == 2 && !roleList.Contains(employee.DutyName))
                    kind = -8;
                else
                {
                    try
                    {
                        DateTime nowTime = DateTime.Now;
                        string byStartTimeStr = category[0].DfdjbmStartTime;
                        string byEndTimeStr = category[0].DfdjbmEndTime;
                        // An empty start or end gives -1, the same code as having no category at
                        // all.
                        if (byStartTimeStr == "" || byEndTimeStr == "")
                        {
                            kind = -1;
                        }
                        else if (nowTime >= Convert.ToDateTime(byStartTimeStr) && nowTime <= Convert.ToDateTime(byEndTimeStr))
                        {
                            // The one category name written here as a literal skips the
                            // Get_P_C_DataChange check. For any other category, a result of 0
                            // gives -6.
                            if (category[0].CategoryName != "2017财年5月" && DfdjDAL.Get_P_C_DataChange(id == 1 ? "个人" : "门店", category[0].CategoryName, employee.data) == 0)
                            {
                                kind = -6;
                            }
                            else
                            {
                                kind = 0;
                                ViewBag.bm_StartTime = byStartTimeStr;
                                ViewBag.bm_EndTime = byEndTimeStr;
                                // Details are filtered by type and by the signed-in employee's id,
                                // passed as a string.
                                IList<Dfdj_Detail> dfdj_detail = DfdjDAL.Get_Dfdj_Detail(category[0].CategoryName, id == 1 ? "个人" : "门店", employee.EmplID.ToString(), employee.data);
                                ViewBag.dfdj_detail = dfdj_detail;
                                ViewBag.dfdj_detailCount = dfdj_detail.Count;
                            }
                        }
                        else if (nowTime > Convert.ToDateTime(byEndTimeStr))
                        {
                            kind = -2;
                        }
                        else
                        {
                            kind = -3;
                        }
                    }
                    catch (Exception)
                    {
                        kind = -5;
                    }

                }



            }
            // These are set on every path, including -7 and -1, so the view can read them in all
            // cases.
            ViewBag.DutyName = employee.DutyName;
            ViewBag.flag = kind;
            ViewBag.id = id;
            ViewBag.HY_Category = category;
            return View();
        }

        /// <summary>
        /// 加载智宝所在部门
        /// </summary>
        /// <param name="ParentID">上级部门ID</param>
        /// <param name="DeptType">智宝角色</param>
        /// <param name="CategoryName">财年</param>
        /// <returns></returns>
        public JsonResult Get_zb_DeptMent(int ParentID, string DeptType, string CategoryName)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            IList<DepartMent_Model> Dm = null;
            Dm = DfdjDAL.Get_DepartMent_zb(ParentID, CategoryName, employee.data);
            return Json(Dm, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// 加载智宝角色
        /// </summary>
        /// <param name="ParentID">上级部门ID</param>
        /// <param name="CategoryName">财年</param>
        /// <returns></returns>

        public JsonResult Get_DeptMent(int ParentID, string CategoryName)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            IList<DepartMent_Model> Dm = DfdjDAL.Get_DepartMent(ParentID, CategoryName, employee.data);
            return Json(Dm, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Most lookups from here down to Get_All_zdmc are thin AJAX wrappers. Each reads the
        /// session employee only for its data value, forwards its arguments to a DfdjDAL method and
        /// returns the result as JSON with GET allowed.
        /// </summary>
        public JsonResult Get_EmpList(int id)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            IList<Employeer_Model> Dm = DfdjDAL.Get_Employee(id, employee.data);
            return Json(Dm, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Get_PreMoth_yj(int id)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string Dfdj_yj = DfdjDAL.Get_Dfdj_yj(id, employee.data);
            return Json(Dfdj_yj, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Get_HaveDzID(string DzID, string Djlb, string CategoryName)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            // The DAL receives CategoryName before Djlb here, the reverse of the order used in
            // Get_HaveDjID.
            int dzID = DfdjDAL.Get_HaveDzID(DzID, CategoryName, Djlb, employee.data);
            return Json(dzID, JsonRequestBehavior.AllowGet);

        }
        /// <summary>
        /// Records an award entry. The employee's department id, employee id and name come from the
        /// session. The timestamp is the server's local time formatted as yyyy-MM-dd HH:mm:ss. The
        /// DAL's flag is returned as JSON.
        /// </summary>
        public ActionResult submitDjApply(string CategoryName, string Djlb, string Zq_DeptID, int DzID, string Zdmc, string DfdjID)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            int flag = DfdjDAL.submit_dfdj(CategoryName, Djlb, Zq_DeptID, DzID, Zdmc, employee.DeptID.ToString(), employee.EmplID.ToString(), employee.EmplName, time, DfdjID, employee.data);
            return Json(flag, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Get_HaveDjID(int DjID, string Djlb, string CategoryName)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            int DjID1 = DfdjDAL.Get_HaveDjID(DjID, Djlb, CategoryName, employee.data);
            return Json(DjID1, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Get_HaveZdmc(string Zdmc, string Djlb, string CategoryName)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            int count = DfdjDAL.Get_HaveZdmc(Zdmc, Djlb, CategoryName, employee.data);
            return Json(count, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Ge_HaveEmpl(int DeptID, string CategoryName)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            int haveempl = DfdjDAL.Ge_HaveEmpl(DeptID, CategoryName, employee.data);
            return Json(haveempl, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Get_Md_DeptID(int DzID, string CategoryName)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            int Md_DeptID = DfdjDAL.Get_Md_DeptID(DzID, CategoryName, employee.data);
            return Json(Md_DeptID, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetDz_Dian_ID(int DzID)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            int Dz_Dian_ID = DfdjDAL.GetDz_Dian_ID(DzID, employee.data);
            return Json(Dz_Dian_ID, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Get_All_zdmc(string CategoryName, string djlb)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            // Passes an empty employee filter, where DfdjIndex passes the signed-in employee's id.
            IList<Dfdj_Detail> Dfdj_detail = DfdjDAL.Get_Dfdj_Detail(CategoryName, djlb, "", employee.data);
            return Json(Dfdj_detail, JsonRequestBehavior.AllowGet);
        }

        #region 查询
        /// <summary>
        /// Query page for the current category, with codes -1 for no category, -5 when loading
        /// details fails and 0 otherwise. It uses the Get_Dfdj_Detail overload without an employee
        /// argument. Unlike DfdjIndex, it makes no department-type, role or time-window check.
        /// </summary>
        public ActionResult DfdjZd_Query(int id)//1查询个人 2查询门店
        {
            int kind = 0;
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string msg = string.Empty;
            if (SettingController.isStop != "0")
            {
                msg = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(employee.EmplName))
            {
                msg = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(msg))
            {
                return Redirect("/error/index?str=" + msg);
            }


            IList<HY_Category> category = DfdjDAL.Get_Category(employee.data);
            if (category.Count < 1)
            {
                kind = -1;
            }
            else
            {
                ViewBag.CategoryName = category[0].CategoryName;

                try
                {
                    IList<Dfdj_Detail> dfdj_detail = DfdjDAL.Get_Dfdj_Detail(category[0].CategoryName, id == 1 ? "个人" : "门店", employee.data);
                    ViewBag.dfdj_detail = dfdj_detail;
                }
                catch (Exception)
                {
                    kind = -5;
                }
            }
            ViewBag.flag = kind;
            ViewBag.id = id;



            return View();
        }
        #endregion
        #region 查询差欠
        /// <summary>
        /// Shortage query. kind is 0 when Get_CQ_Quanxian returns 1 for the employee, else -2.
        /// Blank CqStartTime or CqEndTime overrides either value with -4. flag, sent as
        /// Display_Animation, is 1 only when now lies inside the shortage window with inclusive
        /// bounds. For example, permission 1 with an empty CqEndTime gives kind -4 and animation 0.
        /// </summary>
        public ActionResult DfdjCQ_Query(int id)//1查询个人 2查询门店
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string msg = string.Empty;
            if (SettingController.isStop != "0")
            {
                msg = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(employee.EmplName))
            {
                msg = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(msg))
            {
                return Redirect("/error/index?str=" + msg);
            }
            IList<HY_Category> category = DfdjDAL.Get_Category(employee.data);
            int kind = 0;
            int flag = 0;
            string Djlb = "";
            if (id == 1)
                Djlb = "个人";
            else
                Djlb = "门店";
            IList<Dfdjcq_Modle> Modle = null;
            if (category.Count < 1)
            {
                kind = -1;
            }
            else
            {
                // The list is loaded before the permission check, so it reaches the view as DjList
                // even when kind is -2.
                Modle = DfdjDAL.Ge_GetDfdjCQ(category[0].CategoryName, Djlb, employee.data);
                if (DfdjDAL.Get_CQ_Quanxian(employee.EmplID, Djlb, category[0].CategoryName, employee.data) == 1)
                {
                    kind = 0;
                }
                else
                {
                    kind = -2;
                }
                DateTime dt = DateTime.Now;
                if (category[0].CqStartTime != "" && category[0].CqEndTime != "")
                {
                    if (dt >= Convert.ToDateTime(category[0].CqStartTime) && dt <= Convert.ToDateTime(category[0].CqEndTime))
                    {
                        flag = 1;
                    }
                    else
                    {
                        flag = 0;
                    }
                }
                else
                    kind = -4;
            }
            // These reads test category.Count because the no-category path reaches here with Modle
            // null and flag 0.
            ViewBag.CategoryName = category.Count > 0 ? category[0].CategoryName : string.Empty;
            ViewBag.Djlb = Djlb;
            ViewBag.Display_Animation = flag;
            ViewBag.Animation_TimeNum = category.Count > 0 ? category[0].TimeNum : 0;
            ViewBag.flag = kind;
            ViewBag.id = id;
            ViewBag.DjList = Modle;
            return View();
        }
        #endregion
        #region 制作奖金审批表
        /// <summary>
        /// Builds the award approval list through MakeYj for the current category. Its permission
        /// check and codes match DfdjCQ_Query, but without a time window, so both animation values
        /// are fixed at 0 and no -4 code occurs.
        /// </summary>
        public ActionResult DfdjYj_Query(int id)
        {
            Employee employee = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string msg = string.Empty;
            if (SettingController.isStop != "0")
            {
                msg = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(employee.EmplName))
            {
                msg = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(msg))
            {
                return Redirect("/error/index?str=" + msg);
            }
            IList<HY_Category> category = DfdjDAL.Get_Category(employee.data);
            int kind = 0;
            IList<Dfdjcq_Modle> Modle = null;
            if (category.Count < 1)
            {
                kind = -1;
            }
            else
            {
                string Djlb = "";
                if (id == 1)
                    Djlb = "个人";
                else
                    Djlb = "门店";
                Modle = DfdjDAL.MakeYj(category[0].CategoryName, Djlb, employee.data);
                if (DfdjDAL.Get_CQ_Quanxian(employee.EmplID, Djlb, category[0].CategoryName, employee.data) == 1)
                {
                    kind = 0;
                }
                else
                {
                    kind = -2;
                }
            }
            ViewBag.Display_Animation = 0;
            ViewBag.Animation_TimeNum = 0;
            ViewBag.id = id;
            ViewBag.flag = kind;
            ViewBag.DjList = Modle;
            return View();
        }
        #endregion
        #endregion
    }
}
