/*
 * Checks that EmployeeController.Index returns a view, and that ajaxLoadEmployee finds active
 * employees by a name fragment or a phone number. The caller comes from the Employee in
 * Session["apiInfo"] rather than from a token.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using EvneTix.Controllers;
using GJL.APP.Domain;
using Xunit;

namespace EvneTix.Tests
{
    public class EmployeeTests
    {
        [Fact]
        public void IndexRendersItsView()
        {
            Assert.IsType<ViewResult>(Site.Make<EmployeeController>().Index());
        }

        [Fact]
        public void AjaxLoadEmployeeFindsActiveStaffByNameOrPhone()
        {
            Site.Sql("INSERT INTO employee (emplacco, emplname, pwd, deptid, accostatu) VALUES ('100052', '李停用', '', 2, '停用') ON CONFLICT DO NOTHING");
            var controller = Site.Make<EmployeeController>();
            // The session entry must be set before the call, since ajaxLoadEmployee reads the
            // caller and city data from it.
            controller.Session["apiInfo"] = new Employee { EmplID = 1, EmplName = "张三", data = Site.City };
            var list = (IList<EmployeeListModel>)((JsonResult)controller.ajaxLoadEmployee("李")).Data;
            Assert.Contains(list, e => e.EmplName == "李四" && e.DeptName == "一分店" && e.DutyName == "店经理");
            Assert.DoesNotContain(list, e => e.EmplName == "李停用");
            // A full phone number matches exactly one employee.
            list = (IList<EmployeeListModel>)((JsonResult)controller.ajaxLoadEmployee("13800000001")).Data;
            Assert.Equal("张三", list.Single().EmplName);
        }
    }
}
