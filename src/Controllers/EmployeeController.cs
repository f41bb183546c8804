/*
 * Hosts an employee view page and a keyword employee lookup that reads the login from the session
 * instead of a token.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;

namespace EvneTix.Controllers
{
    public class EmployeeController : Controller
    {
        // GET: /Employee/
        public ActionResult Index()
        {
            return View();
        }

        //员工查询
        public ActionResult ajaxLoadEmployee(string key)
        {
            Employee empmodel = new Employee();

            // The login comes from the "apiInfo" entry via getLoginInfo; AllowGet lets GET
            // requests receive the JSON list.
            empmodel = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            IList<EmployeeListModel> empList = EmployeeDAL.getEmployeeList(key, empmodel.data);
            return Json(empList, JsonRequestBehavior.AllowGet);
        }
    }

}
