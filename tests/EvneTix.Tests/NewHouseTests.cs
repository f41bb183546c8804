/*
 * Tests NewHouseController's new-house report actions: the report lists, the step buttons that
 * move a report and push to agents, the all-in-one (aio) click, the visit image upload and the
 * push lists. Reports come from XinfangBaobeiTests.Report with a distinct customer name, so each
 * list can be filtered down to one row. Tests that read pushes call Site.Standin first and then
 * look them up through Site.Sent. The nested FileContext, FileRequest, Files and PostedFile
 * classes fake a request that carries one posted file, so uploadImage can read an image without a
 * web server.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    /// <summary>Report lists, step buttons with their push, visit image, push lists.</summary>
    public class NewHouseTests
    {
        /// <summary>
        /// The default employee's token, taken once and shared by every test in the class.
        /// </summary>
        static readonly string Token = Site.Token();

        static Dictionary<string, object> Data(ActionResult r) { return (Dictionary<string, object>)Site.Json(r)["data"]; }
        static IEnumerable<Dictionary<string, object>> Rows(ActionResult r) { return ((ArrayList)Data(r)["List"]).Cast<Dictionary<string, object>>(); }

        [Fact]
        public void ReportListsShowTheAgentsAndTheResidentsReports()
        {
            int id = XinfangBaobeiTests.Report("列表甲");
            var mine = Rows(Site.Make<NewHouseController>().getReportList2(0, Token, null, null, "列表甲")).Single();
            Assert.Equal(id, mine["ReportID"]);
            // A fresh report carries the button codes 2, 4 and 15.
            Assert.Equal("2,4,15", mine["Button"]);
            // the old getReportList shows the agent, and the resident, the same reports
            Assert.Equal(id, Rows(Site.Make<NewHouseController>().getReportList(0, Token, null, null, "列表甲")).Single()["ReportID"]);
            Assert.Equal(id, Rows(Site.Make<NewHouseController>().getReportList(0, Site.Token("100901"), null, null, "列表甲")).Single()["ReportID"]);
            // A report with zcid 2 at step 3, which getReportList type 2 shows with EmplID 1 and
            // an Extras text that holds the customer's name and phone.
            Site.Sql("INSERT INTO xf_baobei (emplid, buildid, buildname, cusname1, custel1, emplids, zcid, step) VALUES (1, 1, '示例花园', '列表乙', '13700000951', '1', 2, 3)");
            var seen = Rows(Site.Make<NewHouseController>().getReportList(2, Token, null, null, "列表乙")).Single();
            Assert.Equal(1, seen["EmplID"]);
            Assert.Contains("列表乙 13700000951", (string)seen["Extras"]);
            Assert.Equal(-1, Site.Json(Site.Make<NewHouseController>().getReportList2(0, "bad", null, null, null))["code"]);
        }

        [Fact]
        public void ClickMovesTheStepAndPushesToTheAgents()
        {
            Site.Standin();
            // TickCount makes the customer name unique, so the push message matched below comes
            // from this run.
            string cus = "点击" + System.Environment.TickCount;
            int id = XinfangBaobeiTests.Report(cus);
            // Button 2 moves the report to step 2 and pushes the 已接待 message to agent alias "1".
            Assert.Equal(0, Site.Json(Site.Make<NewHouseController>().clickInfo(1, 2, id, "示例花园", cus, "1", "2", null, "门口", Token))["code"]);
            Assert.Equal(2, Site.Scalar("SELECT step FROM xf_baobei WHERE id = @id", new { id }));
            Assert.Contains(Site.Sent("/jpush/push").Select(s => (Dictionary<string, object>)s["fields"]),
                f => (string)f["alias"] == "1" && (string)f["reportId"] == id.ToString() && (string)f["message"] == "您在【示例花园】报备的客户【" + cus + "】已接待");
            // the same click again finds the report moved on; a dispute needs its content; unknown buttons are refused
            Assert.Equal(300, Site.Json(Site.Make<NewHouseController>().clickInfo(1, 2, id, "示例花园", "点击甲", "1", "2", null, "", Token))["code"]);
            // Button 4 needs non-empty dispute content, and an unknown button code such as 99 is
            // refused.
            Assert.Equal("争议内容不能为空", Site.Json(Site.Make<NewHouseController>().clickInfo(2, 4, id, "示例花园", "点击甲", "1", "2", "", "", Token))["info"]);
            Assert.Equal("按钮Code传入错误", Site.Json(Site.Make<NewHouseController>().clickInfo(2, 99, id, "示例花园", "点击甲", "1", "2", null, "", Token))["info"]);
        }

        [Fact]
        public void AioClickMovesABookedReportToVisited()
        {
            Site.Standin();
            string cus = "一体机" + System.Environment.TickCount;
            int id = XinfangBaobeiTests.Report(cus);
            // The aio click is refused with -1 when there is no token, or when employee 2 李四 is
            // given with 张三's token. Either way the report stays at step 1.
            Assert.Equal(-1, Site.Json(Site.Make<NewHouseController>().clickInfo_aio(2, id, 1, 1, "张三", null))["code"]);
            Assert.Equal(-1, Site.Json(Site.Make<NewHouseController>().clickInfo_aio(2, id, 1, 2, "李四", Site.Token()))["code"]);
            Assert.Equal(1, Site.Scalar("SELECT step FROM xf_baobei WHERE id = @id", new { id }));
            // A matching aio click moves the report from step 1 to 3 and pushes the 已带看 message
            // with step "1".
            Assert.Equal(0, Site.Json(Site.Make<NewHouseController>().clickInfo_aio(2, id, 1, 1, "张三", Site.Token()))["code"]);
            Assert.Equal(3, Site.Scalar("SELECT step FROM xf_baobei WHERE id = @id", new { id }));
            Assert.Contains(Site.Sent("/jpush/push").Select(s => (Dictionary<string, object>)s["fields"]), f => (string)f["message"] == "您在【示例花园】报备的客户【" + cus + "】已带看" && (string)f["step"] == "1");
            Assert.Equal("报备ID传入错误", Site.Json(Site.Make<NewHouseController>().clickInfo_aio(2, 0, 1, 1, "张三", Site.Token()))["info"]);
        }

        [Fact]
        public void UploadImageSavesTheVisitPicture()
        {
            // deSerializerModel turns the token back into the login employee, whose LocalPath is
            // the allowed picture folder.
            var emp = GJL.APP.Compoent.tool.deSerializerModel(Token);
            string dir = emp.LocalPath, other = Path.Combine(Path.GetTempPath(), "nh" + System.Guid.NewGuid().ToString("N"));
            var png = new MemoryStream();
            // A 2x2 PNG made in memory serves as the posted file.
            new System.Drawing.Bitmap(2, 2).Save(png, System.Drawing.Imaging.ImageFormat.Png);
            var c = new NewHouseController();
            // Each upload gets a new ControllerContext and a new stream over the same PNG bytes.
            c.ControllerContext = new ControllerContext(new FileContext(new MemoryStream(png.ToArray())), new RouteData(), c);
            c.Session["apiInfo"] = emp;
            Assert.Equal(0, Site.Json(c.uploadImage(7, dir))["code"]);
            // The picture is saved as NewHouseBill/<report id>/1.png under dir. The folder is then
            // deleted, so later checks can tell that refused uploads create nothing.
            Assert.True(File.Exists(Path.Combine(dir, "NewHouseBill/7/1.png")));
            Directory.Delete(Path.Combine(dir, "NewHouseBill"), true);
            // only into the login's picture folder, and only with a login
            c.ControllerContext = new ControllerContext(new FileContext(new MemoryStream(png.ToArray())), new RouteData(), c);
            c.Session["apiInfo"] = emp;
            Assert.Equal(300, Site.Json(c.uploadImage(7, other))["code"]);
            // The refused upload must not create the target folder either.
            Assert.False(Directory.Exists(other));
            c.ControllerContext = new ControllerContext(new FileContext(new MemoryStream(png.ToArray())), new RouteData(), c);
            Assert.Equal(300, Site.Json(c.uploadImage(7, dir))["code"]);
            Assert.False(Directory.Exists(Path.Combine(dir, "NewHouseBill")));
            c = new NewHouseController();
            c.ControllerContext = new ControllerContext(new FileContext(new MemoryStream(png.ToArray())), new RouteData(), c);
            // Report id 0 is refused with its own message.
            Assert.Equal("报备订单ID必须大于0", Site.Json(c.uploadImage(0, dir))["info"]);
        }

        [Fact]
        public void PushListsShowTheStepsAndPushes()
        {
            Site.Standin();
            int id = XinfangBaobeiTests.Report("推送甲");
            Site.Make<NewHouseController>().clickInfo(1, 2, id, "示例花园", "推送甲", "1", "2", null, "", Token);
            Assert.Contains(Rows(Site.Make<NewHouseController>().getPushList(Token)), p => (int)p["ReportID"] == id && (string)p["Message"] == "您在【示例花园】报备的客户【推送甲】已接待");
            // After the click, the agent's report list shows this report, and the first StepList
            // entry is 报备→接待; the list with arguments 2, 2 also holds it.
            var mine = Rows(Site.Make<NewHouseController>().getJJRReportList(Token, 0, 0)).Single(r => (int)r["ReportID"] == id);
            Assert.Equal("报备→接待", ((Dictionary<string, object>)((ArrayList)mine["StepList"])[0])["Content"]);
            Assert.Contains(Rows(Site.Make<NewHouseController>().getJJRReportList(Token, 2, 2)), r => (int)r["ReportID"] == id);
        }

        /// <summary>
        /// Returns FileRequest as Request, on top of a FakeContext built with an empty
        /// NameValueCollection.
        /// </summary>
        class FileContext : FakeContext
        {
            readonly FileRequest request;
            public FileContext(Stream file) : base(new NameValueCollection()) { request = new FileRequest(file); }
            public override HttpRequestBase Request { get { return request; } }
        }

        class FileRequest : FakeRequest
        {
            readonly Files files;
            public FileRequest(Stream file) : base(new NameValueCollection()) { files = new Files(file); }
            public override HttpFileCollectionBase Files { get { return files; } }
        }

        /// <summary>
        /// Reports one file and returns the same file for any index.
        /// </summary>
        class Files : HttpFileCollectionBase
        {
            readonly PostedFile file;
            public Files(Stream s) { file = new PostedFile(s); }
            public override int Count { get { return 1; } }
            public override HttpPostedFileBase this[int index] { get { return file; } }
        }

        /// <summary>
        /// Overrides only InputStream; all other HttpPostedFileBase members are left as the base
        /// class has them.
        /// </summary>
        class PostedFile : HttpPostedFileBase
        {
            readonly Stream s;
            public PostedFile(Stream s) { this.s = s; }
            public override Stream InputStream { get { return s; } }
        }
    }
}
