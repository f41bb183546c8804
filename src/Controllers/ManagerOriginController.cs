/*
 * Returns department-tree and search results as JSON for the employee stored in the session under
 * "apiInfo".
 */
using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;
using System.Collections.Generic;
using System.Web.Mvc;


namespace EvneTix.Controllers
{
    public class ManagerOriginController : Controller
    {
        public ActionResult ajaxLoadDepTree(int loadkind, int deptId)
        {
            object rst = 0;


            Employee emp = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");

            IList<DepartmentTreeModel> deptTree;
            IList<EmployeeTreeModel> emplTree = DepartmentDAL.loadDepartmentTree(loadkind, emp.EmplID, deptId, out deptTree, emp.DutyName,emp.data);

            // loadDepartmentTree returns employees and fills departments through its out
            // parameter. loadkind 2 selects the employee list, and any other value selects the
            // department tree.
            if (loadkind == 2)
            {
                rst = emplTree;
            }
            else
            {
                rst = deptTree;
            }

            return Json(rst, JsonRequestBehavior.AllowGet);
        }
        public ActionResult ajaxSearchDepTree(string key)
        {
            Employee emp = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            IList<EmployeeSearchModel> list;
            // guishuSearch returns department matches and fills list with employee matches, and
            // both are sent back together.
            IList<DepartmentSearchModel> list1 = CommonDAL.guishuSearch(key, emp.EmplID, out list, emp.DutyName,emp.data);
            var rst = new
            {
                list = list,
                list1 = list1
            };
            return Json(rst, JsonRequestBehavior.AllowGet);
        }
    }
}
