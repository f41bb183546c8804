/*
 * Tests MineController: profile info with powers and QR code, the caller's process applications
 * and their details, approval records, process choices, attendance registration with its customer,
 * payout confirm and revoke, leave requests, and outing reports. Rows are seeded with Site.Sql and
 * Site.Scalar. Actions are called with tokens from Site.Token: the default one is 张三, employee 1,
 * and "100002" is the manager 李四. D and L cast the JSON to a dictionary or a list of dictionaries.
 * Powers are added to emplpower with ON CONFLICT DO NOTHING, so they persist across tests and
 * reruns.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    public class MineTests
    {
        static Dictionary<string, object> D(object o) { return (Dictionary<string, object>)o; }
        static List<Dictionary<string, object>> L(object o) { return ((ArrayList)o).Cast<Dictionary<string, object>>().ToList(); }
        static MineController Mine() { return Site.Make<MineController>(); }
        /// <summary>
        /// Inserts a process for employee 1 and returns its generated workid; proceid defaults to
        /// 1.
        /// </summary>
        static int NewProcess(string task, string content, int proceid = 1)
        {
            return (int)Site.Scalar("INSERT INTO process (taskname, proceid, emplid, content) VALUES (@task, @proceid, 1, @content) RETURNING workid", new { task, proceid, content });
        }

        [Fact]
        public void InfoShowsPowersAndCounts()
        {
            Site.Sql("INSERT INTO emplpower VALUES (1, 'APP', '巡店') ON CONFLICT DO NOTHING");
            var r = Site.Json(Mine().Info(Site.Token()));
            Assert.Equal(0, r["code"]);
            Assert.Equal(0, D(D(r["data"])["power"])["XunDian"]);
            // Info also writes the QR image named after employee id 1 under Site.Img/RCode, and
            // the next assert checks that the file exists on disk.
            Assert.Equal("/img/RCode/1.jpg", D(r["data"])["qrcode"]);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Site.Img, "RCode/1.jpg")));
            Assert.Equal(-1, Site.Json(Mine().Info("bad"))["code"]);
        }

        [Fact]
        public void ProcessListHoldsMyApplications()
        {
            int id = NewProcess("请款", "我的申请 0801");
            var r = Site.Json(Mine().getProcessList(Site.Token()));
            Assert.Contains(L(D(r["data"])["missnum"]), p => (int)p["WorkID"] == id && (string)p["Content"] == "我的申请 0801");
        }

        [Fact]
        public void ProcessDetailGivesPaymentsFilesPathAndPayoutPower()
        {
            int id = NewProcess("其它请款", "请款详细");
            // One 收款 row and one 扣款 row; getProcessDetail returns them separately as mySKL and
            // deductSKL.
            Site.Sql("INSERT INTO process_sk (workid, kind, money) VALUES (@id, '收款', 100), (@id, '扣款', 5)", new { id });
            Site.Sql("INSERT INTO process_fj (workid, fjmc, bbxx, xtwjm) VALUES (@id, '发票', 'v', 'a.jpg')", new { id });
            string token = Site.Token();
            var d = D(Site.Json(Mine().getProcessDetail(id, 1, 0, "其它请款", "qtqk", 0, token))["data"]);
            Assert.Equal(0, D(d["info"])["Kind"]);   // no payout power yet
            // The attachment URL joins the folder argument "qtqk", the bbxx value followed by the
            // workid, and the stored file name.
            Assert.Equal("/img/qtqk/v" + id + "/a.jpg", L(d["fjL"])[0]["FjUrl"]);
            Assert.Single(L(d["mySKL"]));
            Assert.Single(L(d["deductSKL"]));
            Assert.Equal("李四", L(d["pp"])[0]["EmplName"]);
            // After 出款确认 is granted for this process name, info.Kind becomes 1 and info.CKZH
            // carries two payout accounts.
            Site.Sql("INSERT INTO emplpower VALUES (1, '其它请款', '出款确认') ON CONFLICT DO NOTHING");
            d = D(Site.Json(Mine().getProcessDetail(id, 1, 0, "其它请款", "qtqk", 0, token))["data"]);
            Assert.Equal(1, D(d["info"])["Kind"]);
            Assert.Equal(2, ((ArrayList)D(d["info"])["CKZH"]).Count);
        }

        [Fact]
        public void ApprovalListShowsWhatTheManagerApproved()
        {
            int id = NewProcess("印章外借申请", "审批记录");
            Site.Sql("INSERT INTO processjl (workid, emplid, emplname, result, spyj) VALUES (@id, 2, '李四', '通过', '同意 0802')", new { id });
            string token = Site.Token("100002");
            var d = D(Site.Json(Mine().getProcessJLList(token, "印章外借申请", "", "", "", "", 1, false))["data"]);
            Assert.Contains(L(d["mySPJL"]), j => (int)j["WorkID"] == id && (string)j["Spyj"] == "同意 0802");
            Assert.Equal(-1, d["pageIndex"]);
            // When the last argument is true and the filters are empty, namelist holds process
            // names, including 请假.
            d = D(Site.Json(Mine().getProcessJLList(token, "", "", "", "", "", 1, true))["data"]);
            Assert.Contains("请假", ((ArrayList)d["namelist"]).Cast<string>());
        }

        [Fact]
        public void ProcessChoicesComeFromTheDefinitions()
        {
            string token = Site.Token();
            Assert.Contains(L(Site.Json(Mine().getTaskProc(token))["data"]), t => (string)t["Name"] == "请款");
            Assert.Equal("门店请款", L(Site.Json(Mine().selProcess(token, 1))["data"])[0]["ProceName"]);
            Assert.Equal("李四", L(Site.Json(Mine().selProcessEmp(token, 1))["data"])[0]["EmplName"]);
        }

        [Fact]
        public void AttendanceApprovalAndItsCustomer()
        {
            // Builds a chain for one attendance approval: a customer, a gsr visit for that
            // customer, and a procenews task on that gsr addressed to employee 2.
            int cust = (int)Site.Scalar("INSERT INTO customer (custname, phone, emplid, birth) VALUES ('赵客', '13900000801', 1, '1990-01-01') RETURNING custid");
            int gsr = (int)Site.Scalar("INSERT INTO gsr (custid, emplid, content) VALUES (@cust, 1, '带看') RETURNING id", new { cust });
            int news = (int)Site.Scalar("INSERT INTO procenews (workid, taskname, emplid) VALUES (@gsr, '出勤登记', 2) RETURNING id", new { gsr });
            Site.Sql("INSERT INTO genjin (kind, objid, emplid, content, gjtype, houseids) VALUES ('客源', @cust, 1, '看房', '带看', '1,2'), ('客源', @cust, 1, 'x', '误操作', '')", new { cust });
            // The second follow-up gets gjid 113 and autoid 1. getGsrDetail then shows it with the
            // phone-error text and a masked tail instead of its content.
            Site.Sql("UPDATE genjin SET gjid = 113, autoid = 1 WHERE objid = @cust AND content = 'x'", new { cust });
            string token = Site.Token();
            var info = D(Site.Json(Mine().getProcessDetail(gsr, 1, news, "出勤登记", "zjgsr", 0, token))["data"]);
            Assert.Equal("赵客", info["CustomerName"]);
            Assert.Equal(1, info["isInsert"]);
            // GsrOperate with result 2 marks the gsr row 通过.
            Assert.Equal(0, Site.Json(Mine().GsrOperate(gsr, 1, 2, token))["code"]);
            Assert.Equal("通过", Site.Scalar("SELECT statu FROM gsr WHERE id = @gsr", new { gsr }));
            var d = D(Site.Json(Mine().getGsrDetail(token, cust))["data"]);
            // Birth comes back as an age in years: the current year minus 1990.
            Assert.Equal((System.DateTime.Now.Year - 1990).ToString(), D(d["cusinfo"])["Birth"]);
            var gj = L(d["gjlist"]);
            // gjInfo joins the follow-up type and content with a full-width colon, and HouseID
            // splits "1,2" into two entries.
            Assert.Contains(gj, g => (string)g["gjInfo"] == "带看：看房" && ((ArrayList)g["HouseID"]).Count == 2);
            Assert.Contains(gj, g => (string)g["gjInfo"] == "误操作：电话号码错误，**********");
        }

        [Fact]
        public void PayoutIsConfirmedOnceAndRevokedOnce()
        {
            int id = NewProcess("新房请款", "出款");
            string token = Site.Token();
            Site.Sql("INSERT INTO emplpower VALUES (1, '新房请款', '出款确认'), (1, '新房请款', '出款撤销') ON CONFLICT DO NOTHING");
            Assert.Equal(0, Site.Json(Mine().CKQR(token, id, "2024-05-06", "工商银行 6222000000000001", "新房请款"))["code"]);
            Assert.Equal("工商银行 6222000000000001", Site.Scalar("SELECT payaccount FROM process WHERE workid = @id", new { id }));
            // Once the process is paid, a second confirmation is refused with code 300.
            Assert.Equal(300, Site.Json(Mine().CKQR(token, id, "2024-05-07", "x", "新房请款"))["code"]);
            Assert.Equal(0, Site.Json(Mine().CKCX(token, id, "新房请款"))["code"]);
            // The first revoke succeeds and a second one is refused; a bad token gives -1.
            Assert.Equal(300, Site.Json(Mine().CKCX(token, id, "新房请款"))["code"]);
            Assert.Equal(-1, Site.Json(Mine().CKCX("bad", id, "新房请款"))["code"]);
        }

        [Fact]
        public void PayoutNeedsItsPower()
        {
            int id = NewProcess("新房请款", "无权出款");
            string token = Site.Token("100002");
            Assert.Equal(300, Site.Json(Mine().CKQR(token, id, "2024-05-06", "x", "新房请款"))["code"]);
            // Marks the process as paid directly, so the refused revoke below has something to
            // undo; payaccount must stay 'y'.
            Site.Sql("UPDATE process SET paydate = '2024-05-06', payaccount = 'y' WHERE workid = @id", new { id });
            Assert.Equal(300, Site.Json(Mine().CKCX(token, id, "新房请款"))["code"]);
            Assert.Equal("y", Site.Scalar("SELECT payaccount FROM process WHERE workid = @id", new { id }));
        }

        [Fact]
        public void LeaveGoesToTheDepartmentManagerWhoApprovesItOnce()
        {
            string token = Site.Token();
            // Employee 1 files a leave request that goes to their department manager. A bad token
            // is answered with the 登录数据有误 message.
            Assert.Equal(200, Site.Json(Mine().QjsqAdd(token, 1, "事假", "2024-06-01", "09:00", "2024-06-02", "18:00", 2, "请假 0803", 0))["code"]);
            Assert.Equal("登录数据有误", Site.Json(Mine().QjsqAdd("bad", 1, "事假", "", "", "", "", 1, "", 0))["info"]);
            string manager = Site.Token("100002");
            var list = L(Site.Json(Mine().selQjList(manager))["data"]);
            // The row is picked by applicant and start date, because the list can also hold leave
            // rows from other runs.
            int id = (int)list.First(q => (string)q["EmplName"] == "张三" && (string)q["Qjqsrq"] == "2024-06-01")["ID"];
            var detail = L(Site.Json(Mine().LeaveDetails(manager, id))["data"])[0];
            Assert.Equal("请假 0803", detail["Qjsy"]);
            Assert.Equal("李四", detail["SpName"]);
            // The applicant cannot approve their own leave. The manager's first decision returns
            // 0, and a second decision is refused with 300.
            Assert.Equal(300, Site.Json(Mine().QJSP(token, id, "自己批", "同意"))["code"]);   // only the approver
            Assert.Equal(0, Site.Json(Mine().QJSP(manager, id, "同意", "同意"))["code"]);
            Assert.Equal(300, Site.Json(Mine().QJSP(manager, id, "再改", "拒绝"))["code"]);
            // The approver choices include the manager 李四 but not the caller 张三.
            var approvers = L(Site.Json(Mine().selqjspEmp(token))["data"]);
            Assert.Contains(approvers, e => (string)e["EmplName"] == "李四");
            Assert.DoesNotContain(approvers, e => (string)e["EmplName"] == "张三");
        }

        [Fact]
        public void OutingReportSendsItsTasks()
        {
            var r = Site.Json(Mine().WcbbAdd(Site.Token(), 1, "2024-06-03", "14:00", "示例花园 0804", "带看", "1", "外出审批", "2", "审批"));
            Assert.Equal(200, r["code"]);
            // The report creates a 外出报备 task for employee 2 tied to this wcbb row. count(*)
            // returns a bigint, hence 1L.
            Assert.Equal(1L, Site.Scalar(@"SELECT count(*) FROM procenews n JOIN wcbb w ON w.id = n.workid
                WHERE n.taskname = '外出报备' AND n.emplid = 2 AND w.bbdd = '示例花园 0804'"));
        }
    }
}
