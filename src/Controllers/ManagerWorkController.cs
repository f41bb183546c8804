/*
 * Serves the daily-report pages. Index renders the first page of personal or team reports plus a
 * department tree, and ajaxLoadDocList returns further pages as JSON. The employee comes from the
 * session, or from CommonDAL.getToken when emplid and data are both given (a shared link). In that
 * second case it is then stored in the session, so later ajax calls can find it.
 */
using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;
using System.Collections.Generic;
using System.Web.Mvc;

namespace EvneTix.Controllers
{
    public class ManagerWorkController : Controller
    {
        /// <summary>
        /// 进入个人日报首页
        /// </summary>
        /// <param name="kind">2 团队日报。 其他默认个人日报</param>
        /// <returns></returns>
        public ActionResult Index(string kind, string emplid, string data)
        {
            Employee emp = new Employee();

            //这3个参数判断是否是页面重定向，（分享页面进来的）
            if (string.IsNullOrEmpty(emplid) || string.IsNullOrEmpty(data))
            {
                emp = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            }
            else
            {
                emp = CommonDAL.getToken(System.Convert.ToInt32(emplid), data);
            }

            string rstr = string.Empty;
            // Redirects to the error page with a message when the service is stopped or the
            // resolved employee has no EmplName. The current path is passed along as url.
            if (SettingController.isStop != "0")
            {
                rstr = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(emp.EmplName))
            {
                rstr = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(rstr))
            {
                return Redirect("/error/index?str=" + rstr + "&url=" + Request.Url.AbsolutePath);
            }
            if (!string.IsNullOrEmpty(emplid) && !string.IsNullOrEmpty(data))
            {
                PlatformApi.storeLoginInfo<Employee>((int)PlatformApi.PlantFormType.手机版, emp, Response, Session, "apiInfo");
            }

            int sumPages;
            IList<TeamDOCModel> list;
            // For kind "2", the team list comes from the out parameter and goes into selflist. For
            // any other kind, kind is normalised to "1" and selflist takes the return value for
            // the caller's own id. Both load page index 1.
            if (kind == "2")
            {
                DOCDAL.loadDocList(2, 0, "", "", emp.DeptID, emp.EmplID, 1, 20, 1, out sumPages, out list,emp.data);
                ViewBag.selflist = list;
            }
            else
            {
                kind = "1";
                ViewBag.selflist = DOCDAL.loadDocList(1, emp.EmplID, "", "", emp.DeptID, emp.EmplID, 0, 20, 1, out sumPages, out list,emp.data);

            }
            ViewBag.kind = kind;
            ViewBag.sumPages = sumPages;
            ViewBag.positionName = emp.pname;

            //部门列表
            IList<DepartmentTreeModel> deptTree;
            // Only the department tree from the out parameter is used; the returned employee list
            // is discarded.
            DepartmentDAL.loadDepartmentTree(0, emp.EmplID, 0, out deptTree, emp.DutyName,emp.data);

            ViewBag.list = deptTree;
            ViewBag.deptId = emp.DeptID;

            return View();
        }

        /// <summary>
        /// 加载日报
        /// </summary>
        /// <param name="seeKind"></param>
        /// <param name="emplID"></param>
        /// <param name="deptId"></param>
        /// <param name="beginTime"></param>
        /// <param name="endTime"></param>
        /// <param name="pageIndex"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public ActionResult ajaxLoadDocList(int seeKind, int emplID, int deptId, string beginTime, string endTime, int pageIndex, int limit)//查看下级日报的类型 员工列表  店的成交记录
        {
            Employee emp = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");//添加 emp会报null 第一就是安卓刷新页面时 
            // seeKind 1 always reads the caller's own reports, whatever emplID was sent.
            if (seeKind == 1)
            {
                emplID = emp.EmplID;
            }
            int sumPage;
            IList<TeamDOCModel> list;//往list里给值 deptid,creatorID,
            object rst = DOCDAL.loadDocList(seeKind, emplID, beginTime, endTime, deptId, emp.EmplID, limit, 20, pageIndex, out sumPage, out list,emp.data);
            // seeKind 2 returns the team list from the out parameter instead of the return value.
            // sumPages is sent alongside in either case.
            if (seeKind == 2)
            {
                rst = list;
            }
            return Json(new { data = rst, sumPages = sumPage }, JsonRequestBehavior.AllowGet);
        }

    }

}
