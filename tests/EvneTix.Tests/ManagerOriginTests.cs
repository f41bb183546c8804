/*
 * Tests ManagerOriginController's department tree actions by reading JsonResult.Data directly,
 * without serializing it. Make returns a controller whose session already holds an Employee under
 * "apiInfo", so each action runs as the manager 李四. ajaxLoadDepTree(0, 0) gives the departments
 * and ajaxLoadDepTree(2, 2) gives the staff of department 2. ajaxSearchDepTree finds staff by
 * account and departments by name.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using EvneTix.Controllers;
using GJL.APP.Domain;
using Xunit;

namespace EvneTix.Tests
{
    public class ManagerOriginTests
    {
        static ManagerOriginController Make()
        {
            var controller = Site.Make<ManagerOriginController>();
            controller.Session["apiInfo"] = new Employee { EmplID = 2, EmplName = "李四", DutyName = "总经理", data = Site.City };
            return controller;
        }

        [Fact]
        public void AjaxLoadDepTreeGivesDepartmentsOrStaff()
        {
            var root = (IList<DepartmentTreeModel>)((JsonResult)Make().ajaxLoadDepTree(0, 0)).Data;
            Assert.Contains(root, d => d.DeptName == "总部");
            Assert.Contains(root, d => d.DeptName == "一分店");
            var staff = (IList<EmployeeTreeModel>)((JsonResult)Make().ajaxLoadDepTree(2, 2)).Data;
            Assert.Contains(staff, e => e.EmplName == "张三" && e.DeptID == 2);
        }

        [Fact]
        public void AjaxSearchDepTreeFindsStaffAndDepartments()
        {
            var data = ((JsonResult)Make().ajaxSearchDepTree("100001")).Data;
            // Data is an anonymous object, so reflection reads its "list" property, which holds
            // the staff matches. Department matches are in "list1".
            var list = (IList<EmployeeSearchModel>)data.GetType().GetProperty("list").GetValue(data, null);
            Assert.Contains(list, e => e.EmplName == "张三" && e.DeptName == "一分店");
            data = ((JsonResult)Make().ajaxSearchDepTree("总部")).Data;
            Assert.Contains((IList<DepartmentSearchModel>)data.GetType().GetProperty("list1").GetValue(data, null), d => d.DeptName == "总部");
        }
    }
}
