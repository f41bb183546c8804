/*
 * Tests DepartmentController's tree loading and searching on store department 2, which has a
 * seeded child group. LoadDeptTree(token, level, id) returns businessType, a dtree of
 * sub-departments and an etree of staff. SearchDeptTree and SearchDeptTree2 return matching
 * departments in dsList and employees in esList. The first search is kept to the caller's own
 * department, while the second spans every department.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    public class DepartmentTests
    {
        static Dictionary<string, object> Data(Dictionary<string, object> r) { return (Dictionary<string, object>)r["data"]; }
        /// <summary>
        /// Pulls one string field from each row of the named list; it throws if the list is missing
        /// or a row lacks the field.
        /// </summary>
        static List<string> Names(Dictionary<string, object> data, string list, string name)
        {
            return ((ArrayList)data[list]).Cast<Dictionary<string, object>>().Select(x => (string)x[name]).ToList();
        }

        [Fact]
        public void LoadDeptTreeGivesTheRootThenChildrenAndStaff()
        {
            string token = Site.Token();
            Site.Sql("INSERT INTO department (deptname, depttype, parentid) SELECT '一分店一组', '门店', 2 WHERE NOT EXISTS (SELECT 1 FROM department WHERE deptname = '一分店一组')");
            // 员工 sees only his own department at the root
            var root = Data(Site.Json(Site.Make<DepartmentController>().LoadDeptTree(token, 0, 0)));
            Assert.Equal(1, root["businessType"]);
            Assert.Equal(new[] { "一分店" }, Names(root, "dtree", "DeptName"));
            // Level 1 with department 2 gives its child group in dtree and its staff in etree.
            var store = Data(Site.Json(Site.Make<DepartmentController>().LoadDeptTree(token, 1, 2)));
            Assert.Equal(new[] { "一分店一组" }, Names(store, "dtree", "DeptName"));
            Assert.Contains("张三", Names(store, "etree", "EmplName"));
            // At level 2 businessType becomes 2 and dtree is empty, so only staff are listed.
            var staff = Data(Site.Json(Site.Make<DepartmentController>().LoadDeptTree(token, 2, 2)));
            Assert.Equal(2, staff["businessType"]);
            Assert.Empty((ArrayList)staff["dtree"]);
            Assert.Contains("李四", Names(staff, "etree", "EmplName"));
        }

        [Fact]
        public void SearchDeptTreeStaysInTheOwnDepartment()
        {
            // This employee sits in department 1, outside the caller's department. SearchDeptTree
            // must skip him, whereas SearchDeptTree2 finds him.
            Site.Sql("INSERT INTO employee (emplacco, emplname, pwd, deptid) VALUES ('100051', '张总部', '', 1) ON CONFLICT DO NOTHING");
            var data = Data(Site.Json(Site.Make<DepartmentController>().SearchDeptTree(Site.Token(), "张")));
            Assert.Contains("张三", Names(data, "esList", "EmplName"));
            Assert.DoesNotContain("张总部", Names(data, "esList", "EmplName"));
            Assert.Equal(new[] { "一分店" }, Names(Data(Site.Json(Site.Make<DepartmentController>().SearchDeptTree(Site.Token(), "分店"))), "dsList", "DeptName"));
        }

        [Fact]
        public void SearchDeptTree2SearchesTheWholeCompany()
        {
            Site.Sql("INSERT INTO employee (emplacco, emplname, pwd, deptid) VALUES ('100051', '张总部', '', 1) ON CONFLICT DO NOTHING");
            var data = Data(Site.Json(Site.Make<DepartmentController>().SearchDeptTree2(Site.Token(), "张")));
            Assert.Contains("张总部", Names(data, "esList", "EmplName"));
            Assert.Contains("总部", Names(Data(Site.Json(Site.Make<DepartmentController>().SearchDeptTree2(Site.Token(), "总部"))), "dsList", "DeptName"));
        }

        [Fact]
        public void BadTokenGivesMinusOne()
        {
            // A bad token gives code -1 from all three actions.
            Assert.Equal(-1, Site.Json(Site.Make<DepartmentController>().LoadDeptTree("bad", 0, 0))["code"]);
            Assert.Equal(-1, Site.Json(Site.Make<DepartmentController>().SearchDeptTree("bad", "张"))["code"]);
            Assert.Equal(-1, Site.Json(Site.Make<DepartmentController>().SearchDeptTree2("bad", "张"))["code"]);
        }
    }
}
