/*
 * Drives HYController through its emplid login and its apply-window, application, receivables,
 * statistics and dfdj actions against the database. Make builds a controller whose
 * Session["apiInfo"] holds an Employee with a chosen department, duty, id and department type;
 * this is how each test varies permissions. D unwraps a JsonResult's Data, and P reads a property
 * of an anonymous result by reflection. Dept inserts a department only when its name is new. Apply
 * adds one application row per call. Category rewrites the time windows of every hy_category row
 * relative to now, which sets the state that later dfdj actions check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using EvneTix.Controllers;
using GJL.APP.Domain;
using Xunit;

namespace EvneTix.Tests
{
    public class HYTests
    {
        /// <summary>
        /// The defaults give employee 2 in department 2 with the manager duty and the 二手房 type.
        /// Callers override deptId to act as another store, duty or emplId to change the role being
        /// checked, and deptType for the department-type rules.
        /// </summary>
        static HYController Make(int deptId = 2, string duty = "店经理", int emplId = 2, string deptType = "二手房")
        {
            var c = Site.Make<HYController>();
            c.Session["apiInfo"] = new Employee { EmplID = emplId, EmplName = "李四", DeptID = deptId, DeptName = "部门" + deptId, DeptType = deptType, DutyName = duty, data = Site.City };
            return c;
        }
        static object D(ActionResult r) { return ((JsonResult)r).Data; }
        /// <summary>
        /// Reads a named property through reflection, for anonymous Json payloads such as { list }
        /// or { kind, msg }. If the name is absent, GetProperty returns null and the call throws
        /// NullReferenceException.
        /// </summary>
        static object P(object o, string name) { return o.GetType().GetProperty(name).GetValue(o, null); }
        /// <summary>
        /// Gives now shifted by the given hours at minute precision. T(-1) and T(1) bracket the
        /// present, which opens a window; T(1) and T(2) give a window lying wholly in the future.
        /// </summary>
        static string T(int hours) { return DateTime.Now.AddHours(hours).ToString("yyyy-MM-dd HH:mm"); }
        /// <summary>
        /// Reads the id back by name, so a rerun reuses the same department. The type and parent
        /// only take effect on the first insert.
        /// </summary>
        static int Dept(string name, string type = "门店", int parent = 0)
        {
            Site.Sql("INSERT INTO department (deptname, depttype, parentid) SELECT @name, @type, @parent WHERE NOT EXISTS (SELECT 1 FROM department WHERE deptname = @name)", new { name, type, parent });
            return Convert.ToInt32(Site.Scalar("SELECT deptid FROM department WHERE deptname = @name", new { name }));
        }

        [Fact]
        public void IndexLogsInByEmplidAndShowsThePower()
        {
            // The returned token is discarded. The call only has to run before Index logs in by
            // emplid 2, which is expected to put that employee into the session.
            Site.Token("100002");
            var c = Site.Make<HYController>();
            var power = (HYPowerModel)((ViewResult)c.Index("2", Site.City, "t")).Model;
            Assert.Equal(1, power.IsSetTime);
            Assert.Equal("李四", ((Employee)c.Session["apiInfo"]).EmplName);
            // An unknown emplid 999 with a null token redirects to a URL carrying the
            // authentication-failure message.
            var r = (RedirectResult)Site.Make<HYController>().Index("999", Site.City, null);
            Assert.Contains("身份验证失效", r.Url);
        }

        [Fact]
        public void ApplyTimeIsSetAndClosed()
        {
            // Opening category 1 from an hour ago to an hour ahead returns 1, and SetTime then
            // reports kind 1 and monthFlag 1.
            Assert.Equal(1, D(Make().setApplyTime(1, T(-1), T(1))));
            var c = Make();
            c.SetTime();
            Assert.Equal(1, c.ViewBag.kind);
            Assert.Equal(1, c.ViewBag.monthFlag);
            // After closing, a fresh controller's SetTime shows monthFlag 0. A window for category
            // 2 that starts in the future returns 0.
            Assert.Equal(1, D(Make().closeApplyTime(1)));
            c = Make();
            c.SetTime();
            Assert.Equal(0, c.ViewBag.monthFlag);
            Assert.Equal(0, D(Make().setApplyTime(2, T(1), T(2))));
        }

        [Fact]
        public void ApplyIsShownSubmittedUpdatedOnlyInTheWindow()
        {
            // Deleting this store's earlier applications lets the first submitApply succeed on
            // reruns, because a second identical submission is expected to return -1.
            int dept = Dept("PK申请店");
            Site.Sql("DELETE FROM hy_apply WHERE deptid = @dept", new { dept });
            // Opens category 1's window, with the result unchecked, so that ApplyShow reports flag
            // 1 and the submissions are accepted.
            Make().setApplyTime(1, T(-1), T(1));
            var c = Make(dept);
            c.ApplyShow(1);
            Assert.Equal(1, c.ViewBag.flag);
            Assert.Equal(3, ((IList<ApplyShowDetail>)c.ViewBag.list).Count);
            Assert.Contains((IList<CanApplyDept>)c.ViewBag.canApplyDeptList, d => d.DeptID == dept);
            // The first argument is the count: Update later shows ApplyNum 2 for EncourageID 1.
            // The trailing main id is 0 for a new application.
            Assert.Equal(1, D(Make(dept).submitApply(2, 1, 3, 1, 1, 2, dept, "PK申请店", 0, 0)));
            Assert.Equal(-1, D(Make(dept).submitApply(2, 1, 3, 1, 1, 2, dept, "PK申请店", 0, 0)));
            c = Make(dept);
            c.ApplyShow(1);
            // With an application on file, ApplyShow moves to flag 4 and lists exactly one
            // HasApplyModel. Its MainID feeds Update and the resubmission.
            Assert.Equal(4, c.ViewBag.flag);
            int mid = ((IList<HasApplyModel>)c.ViewBag.hasApplyList).Single().MainID;
            c = Make(dept);
            c.Update(1, mid);
            Assert.Equal(dept, c.ViewBag.bmdeptId);
            Assert.Equal(2, ((IList<UpdateHasApplyModel>)c.ViewBag.list).Single(u => u.EncourageID == 1).ApplyNum);
            // Passing mid as the main id rewrites that hy_apply row instead of adding one, and
            // applynum 5 is read back from it.
            Assert.Equal(1, D(Make(dept).submitApply(5, 1, 3, 1, 2, 2, dept, "PK申请店", mid, 0)));
            Assert.Equal(5, Site.Scalar("SELECT applynum FROM hy_apply WHERE applyid = @mid", new { mid }));
            // Closing the window makes the same update return 0, so writes depend on the window
            // being open when they are submitted.
            Make().closeApplyTime(1);
            Assert.Equal(0, D(Make(dept).submitApply(6, 1, 3, 1, 2, 2, dept, "PK申请店", mid, 0)));
        }

        /// <summary>
        /// Adds one application for the named store: encourageid 2 with count 2 and zuencourageid 3
        /// with count 1. It returns the new applyid. Receivables and statistics expect this row to
        /// be worth 4000.
        /// </summary>
        static int Apply(string deptName)
        {
            int dept = Dept(deptName);
            return Convert.ToInt32(Site.Scalar(@"INSERT INTO hy_apply (categoryid, emplid, emplname, deptid, deptname, encourageid, applynum, zuencourageid, zuapplynum)
                VALUES (1, 1, '张三', @dept, @deptName, 2, 2, 3, 1) RETURNING applyid", new { dept, deptName }));
        }

        [Fact]
        public void ReceivablesListWaitingAppliesAndConfirmThem()
        {
            // Apply already called Dept with the same name, so this Dept call only looks up that
            // id.
            int id = Apply("PK回款店");
            int dept = Dept("PK回款店");
            var c = Make();
            c.Receivables();
            Assert.Equal(1, c.ViewBag.kind);
            Assert.Contains((IList<DepartmentTreeModel>)c.ViewBag.list, d => d.DeptID == dept);
            // LoadWaitList returns an anonymous object. P pulls out its list, where the seeded
            // application must appear at 4000.
            var list = (IList<WaitReceivablesModel>)P(D(Make().LoadWaitList(dept, 0, 1)), "list");
            Assert.Equal(4000m, list.Single(w => w.ApplyID == id).Money);
            // Confirming returns 1 once. A repeat returns 0, and the application then leaves the
            // waiting list.
            Assert.Equal(1, D(Make().sureApplyed(id)));
            Assert.Equal(0, D(Make().sureApplyed(id)));
            Assert.Empty((IList<WaitReceivablesModel>)P(D(Make().LoadWaitList(dept, 0, 1)), "list"));
            // 没有回款权限
            var none = D(Make(2, "员工", 1).LoadWaitList(0, 0, 1));
            Assert.Equal(0, P(none, "kind"));
            Assert.Equal("您没有确认回款的权限", P(none, "msg"));
        }

        [Fact]
        public void DepartmentTreeAndSearch()
        {
            // The same action returns DepartmentTreeModel items for (0, 0) and EmployeeTreeModel
            // items for (2, 2).
            Assert.Contains((IList<DepartmentTreeModel>)D(Make().ajaxLoadDepTree(0, 0)), d => d.DeptName == "总部");
            Assert.Contains((IList<EmployeeTreeModel>)D(Make().ajaxLoadDepTree(2, 2)), e => e.EmplName == "张三");
            // The search result holds departments under list and employees under emplList. A
            // department name matches in the first and an employee name in the second.
            var found = D(Make().ajaxSearchDepTree("一分店"));
            Assert.Contains((IList<DepartmentSearchModel>)P(found, "list"), d => d.DeptID == 2);
            Assert.Contains((IList<EmployeeSearchModel>)P(D(Make().ajaxSearchDepTree("张三")), "emplList"), e => e.EmplID == 1);
        }

        [Fact]
        public void StatisticsByDepartmentAndTheNewApplies()
        {
            int id = Apply("PK统计店");
            var c = Make();
            c.Statistical();
            // The store's money is expected at 4000, the same value receivables shows for one
            // Apply row. The store also appears in ndList, and encouragement 3 appears in
            // ydencourageList.
            Assert.Equal(4000m, ((IList<StatisticalListModel>)c.ViewBag.list).Single(s => s.DeptName == "PK统计店").Money);
            Assert.Contains((IList<StatisticalListModel>)c.ViewBag.ndList, s => s.DeptName == "PK统计店");
            Assert.Contains((IList<EncourageListModel>)c.ViewBag.ydencourageList, e => e.EncourageID == 3);
            c = Make();
            c.DyStatistical();
            Assert.Contains("PK统计店", (string)c.ViewBag.list);
            // An empty lastTime returns the new applications. Passing back the lastTime it returns
            // is expected to give an empty msg list, because nothing newer has been added.
            var dy = D(Make().getDyStatistical(""));
            Assert.Contains((IList<DyStatisticalModel>)P(dy, "msg"), d => d.ApplyID == id);
            Assert.Empty((IList<DyStatisticalModel>)P(D(Make().getDyStatistical((string)P(dy, "lastTime"))), "msg"));
            // Employee 1 with an ordinary duty sees kind 0 and an empty list.
            c = Make(2, "员工", 1);
            c.Statistical();
            Assert.Equal(0, c.ViewBag.kind);
            Assert.Empty((IList<StatisticalListModel>)c.ViewBag.list);
        }

        /// <summary>
        /// Updates every hy_category row. The sign-up window is set to bmStart..bmEnd, pdata and
        /// cdata are both set to pdata, the cq window runs an hour either side of now, and timenum
        /// is 5. It returns the name of the highest categoryid.
        /// </summary>
        static string Category(string bmStart, string bmEnd, int pdata = 1)
        {
            Site.Sql(@"UPDATE hy_category SET dfdjbmstarttime = @bmStart, dfdjbmendtime = @bmEnd, pdata = @pdata, cdata = @pdata,
                cqstarttime = @cqStart, cqendtime = @cqEnd, timenum = 5", new { bmStart, bmEnd, pdata, cqStart = T(-1), cqEnd = T(1) });
            return (string)Site.Scalar("SELECT categoryname FROM hy_category ORDER BY categoryid DESC LIMIT 1");
        }

        [Fact]
        public void DfdjIndexOpensInTheSignUpWindowOnly()
        {
            // Sign-up is open and pdata is 1. The store sits under a 战区 department, so
            // ViewBag.Zq_DeptID resolves to that parent's id.
            string cat = Category(T(-1), T(1));
            int zq = Dept("等额一战区", "战区");
            int store = Dept("等额一店", "二手房", zq);
            var c = Make(store, "店长");
            c.DfdjIndex(2);
            Assert.Equal(0, c.ViewBag.flag);
            Assert.Equal(zq.ToString(), c.ViewBag.Zq_DeptID);
            Assert.Equal(cat, c.ViewBag.CategoryName);
            Assert.NotNull(c.ViewBag.dfdj_detail);
            // Each tuple is controller, argument and expected flag. An ordinary employee calling
            // with 2 gets -8, and a manager in a 行政 type department calling with 1 gets -7.
            var rules = new[] {
                Tuple.Create(Make(store, "员工"), 2, -8), Tuple.Create(Make(store, "店长", 2, "行政"), 1, -7) };
            foreach (var r in rules) { r.Item1.DfdjIndex(r.Item2); Assert.Equal(r.Item3, r.Item1.ViewBag.flag); }
            // pdata 0 gives -6 while the window is still open.
            Category(T(-1), T(1), 0);
            c = Make(store);
            c.DfdjIndex(1);
            Assert.Equal(-6, c.ViewBag.flag);
            // A sign-up window that ended two hours ago gives -2.
            Category(T(-3), T(-2));
            c = Make(store);
            c.DfdjIndex(1);
            Assert.Equal(-2, c.ViewBag.flag);
        }

        [Fact]
        public void DfdjLookupsAndSubmission()
        {
            string cat = Category(T(-1), T(1));
            int zq = Dept("等额二战区", "战区");
            int store = Dept("等额二店", "二手房", zq);
            // The protocol is dated three days before the current month starts, so it falls in the
            // previous month. Get_PreMoth_yj(1) is expected to format its 1234.5 as "1234.50".
            Site.Sql("INSERT INTO protocol (emplid, distr, signdate) VALUES (1, 1234.5, date_trunc('month', now()) - interval '3 days')");
            // An empty last argument creates a team. Passing an entry's ID as a string instead
            // renames that hy_dfdj row, as the check on zdmc shows.
            Assert.Equal(1, D(Make(store).submitDjApply(cat, "门店", zq.ToString(), 1, "猛虎队", "")));
            Assert.Equal(1, D(Make(store).Get_HaveZdmc("猛虎队", "门店", cat)));
            Assert.Equal(1, D(Make(store).Get_HaveDzID("1", "门店", cat)));
            Assert.Equal(1, D(Make(store).Get_HaveDjID(store, "门店", cat)));
            Assert.Equal(0, D(Make(store).Ge_HaveEmpl(store, cat)));
            Assert.Equal(store, D(Make(store).Get_Md_DeptID(1, cat)));
            Assert.Equal(2, D(Make(store).GetDz_Dian_ID(1)));
            // Num counts entries per department: one team under the zone at top level, and one
            // under the store within the zone.
            Assert.Equal(1, ((IList<DepartMent_Model>)D(Make(store).Get_zb_DeptMent(0, "战区", cat))).Single(d => d.DeptID == zq).Num);
            Assert.Equal(1, ((IList<DepartMent_Model>)D(Make(store).Get_DeptMent(zq, cat))).Single(d => d.DeptID == store).Num);
            Assert.Contains((IList<Employeer_Model>)D(Make(store).Get_EmpList(2)), e => e.EmplName == "张三");
            Assert.Equal("1234.50", D(Make(store).Get_PreMoth_yj(1)));
            var entry = ((IList<Dfdj_Detail>)D(Make(store).Get_All_zdmc(cat, "门店"))).Single(d => d.Zdmc == "猛虎队");
            Assert.Equal("张三", entry.DzName);
            Assert.Equal(1, D(Make(store).submitDjApply(cat, "门店", zq.ToString(), 2, "猛虎二队", entry.ID.ToString())));
            Assert.Equal("猛虎二队", Site.Scalar("SELECT zdmc FROM hy_dfdj WHERE id = @id", new { id = entry.ID }));
            // After these submissions, the manager's DfdjIndex(2) sees one team and has employee 2
            // in dz_empList.
            var c = Make(store, "店长");
            c.DfdjIndex(2);
            Assert.Equal(1, c.ViewBag.dfdj_detailCount);
            Assert.Contains((IList<Employeer_Model>)c.ViewBag.dz_empList, e => e.EmplID == 2);
        }

        [Fact]
        public void DfdjQueriesShowTeamsShortfallAndBonus()
        {
            string cat = Category(T(-1), T(1));
            int zq = Dept("等额三战区", "战区");
            // Two personal teams in one zone, with yj 100 and 300 for employee 2, are the numbers
            // the later queries are checked against.
            foreach (var t in new[] { Tuple.Create("雄鹰队", 100), Tuple.Create("飞豹队", 300) })
                Site.Sql("INSERT INTO hy_dfdj (categoryname, djlb, zq_deptid, dzid, zdmc, emplid, yj) VALUES (@cat, '个人', @zq, 1, @name, 2, @yj)", new { cat, zq, name = t.Item1, yj = t.Item2 });
            var c = Make();
            c.DfdjZd_Query(1);
            Assert.Contains((IList<Dfdj_Detail>)c.ViewBag.dfdj_detail, d => d.Zdmc == "雄鹰队");
            c = Make();
            // With the cq window open, the 100 team's Cq is expected at 200, flag at 0 and
            // Display_Animation at 1.
            c.DfdjCQ_Query(1);
            Assert.Equal(0, c.ViewBag.flag);
            Assert.Equal(1, c.ViewBag.Display_Animation);
            Assert.Equal(200m, ((IList<Dfdjcq_Modle>)c.ViewBag.DjList).Single(d => d.Zdmc == "雄鹰队").Cq);
            c = Make();
            // The one row for this zone is the 300 team, with Jj 2000.
            c.DfdjYj_Query(1);
            var win = ((IList<Dfdjcq_Modle>)c.ViewBag.DjList).Single(d => d.Zq_DeptID == zq);
            Assert.Equal("飞豹队", win.Zdmc);
            Assert.Equal(2000m, win.Jj);
            // Employee 99 with an ordinary duty gets flag -2.
            c = Make(2, "员工", 99);
            c.DfdjYj_Query(1);
            Assert.Equal(-2, c.ViewBag.flag);
        }
    }
}
