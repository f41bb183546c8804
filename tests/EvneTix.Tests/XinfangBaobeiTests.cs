/*
 * Covers XinfangBaobeiController's new-house report flow against the seeded database. One token
 * serves the whole class. Report inserts a report row directly for building 1, with the employee
 * of account 100901 as zcid, and returns its id. H5 builds a controller whose session holds the
 * deserialized token under apiInfo, for actions that take no token argument. Raw reads results as
 * JSON text; List and Field go through Site.Json and pick the data array or one row's field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    /// <summary>New-house reports: report, visit, subscription, contract, choices, attachments, edits.</summary>
    public class XinfangBaobeiTests
    {
        /// <summary>
        /// Runs when the class is first used, after Site's static constructor; every test here
        /// reuses this login.
        /// </summary>
        static readonly string Token = Site.Token();

        /// <summary>A fresh report by 张三 on 示例花园, resident 王驻场.</summary>
        internal static int Report(string cus = "客户甲", string tel = "13700000000")
        {
            // If no employee has account 100901, nothing is inserted and the (int) cast of the
            // null result throws NullReferenceException.
            return (int)Site.Scalar(@"INSERT INTO xf_baobei (emplid, buildid, buildname, cusname1, custel1, emplids, emplnames, deptid, deptname, zcid)
                SELECT 1, 1, '示例花园', @cus, @tel, '1', '张三', 2, '一分店', emplid FROM employee WHERE emplacco = '100901' RETURNING id", new { cus, tel });
        }

        static XinfangBaobeiController H5(NameValueCollection form = null)
        {
            var c = Site.Make<XinfangBaobeiController>(form);
            c.Session["apiInfo"] = GJL.APP.Compoent.tool.deSerializerModel(Token);
            return c;
        }

        /// <summary>
        /// Raw suits substring checks such as "code":200. List and Field fail on any response whose
        /// data is not an array.
        /// </summary>
        static string Raw(ActionResult r) { return new JavaScriptSerializer().Serialize(((JsonResult)r).Data); }
        static ArrayList List(ActionResult r) { return (ArrayList)Site.Json(r)["data"]; }
        static object Field(ActionResult r, int i, string name) { return ((Dictionary<string, object>)List(r)[i])[name]; }

        [Fact]
        public void AddBaobeiStoresTheReportAndTellsTheResident()
        {
            Site.Standin();
            // The name is built from TickCount's digits, each shifted by 49 code points, so '0'
            // becomes 'a' and '9' becomes 'j'. This makes it unique per run and free of digits,
            // which AddBaobei refuses.
            string cus = "报备" + string.Concat(Math.Abs(Environment.TickCount).ToString().Select(c => (char)(c + 49)));
            // The phone is sent with +86, spaces and dashes, yet the query below finds it stored
            // as 13700000901.
            var r = Site.Json(Site.Make<XinfangBaobeiController>().AddBaobei(Token, "1", "示例花园", cus, "+86 137-0000-0901", null, null, null, null, arrivetime: "明天"));
            Assert.Equal(200, r["code"]);
            Assert.Equal(1L, Site.Scalar("SELECT count(*) FROM xf_baobei WHERE cusname1 = @cus AND custel1 = '13700000901' AND statu = '待确认' AND emplid = 1", new { cus }));
            // The message recorded for /xfsms must carry 13800000901 in zcphone and the new
            // customer name in content.
            Assert.Contains(Site.Sent("/xfsms"), s => ((Dictionary<string, object>)s["fields"])["zcphone"].Equals("13800000901")
                && ((string)((Dictionary<string, object>)s["fields"])["content"]).Contains(cus));
        }

        [Fact]
        public void AddBaobeiRefusesNamesWithDigitsBuildsWithoutResidentAndBadTokens()
        {
            Assert.Equal("名字请不要输入数字", Site.Json(Site.Make<XinfangBaobeiController>().AddBaobei(Token, "1", "示例花园", "甲1", "13700000902", null, null, null, null))["info"]);
            // A new build row has no resident, so AddBaobei refuses it.
            int build = (int)Site.Scalar("INSERT INTO build (buildname) VALUES ('无驻场') RETURNING buildid");
            Assert.Equal("该楼盘没有可供报备的驻场！", Site.Json(Site.Make<XinfangBaobeiController>().AddBaobei(Token, build.ToString(), "无驻场", "乙", "13700000903", null, null, null, null))["info"]);
            Assert.Equal("登录数据有误", Site.Json(Site.Make<XinfangBaobeiController>().AddBaobei("bad", "1", "示例花园", "丙", "13700000904", null, null, null, null))["info"]);
        }

        [Fact]
        public void UpdateDaikanRecordsTheVisit()
        {
            int id = Report();
            Assert.Equal(200, Site.Json(Site.Make<XinfangBaobeiController>().UpdateDaikan(Token, id.ToString(), "带看甲", "13700000911", null, null, null, null, "示例花园", "1", "2"))["code"]);
            // Recording a visit moves the report to step 3 and sets dktime; id 0 matches no report
            // and gives the failure message.
            Assert.Equal(3, Site.Scalar("SELECT step FROM xf_baobei WHERE id = @id AND cusname1 = '带看甲' AND dktime IS NOT NULL", new { id }));
            Assert.Equal("操作失败！", Site.Json(Site.Make<XinfangBaobeiController>().UpdateDaikan(Token, "0", "x", "1", null, null, null, null, "", "1", "2"))["info"]);
        }

        [Fact]
        public void SubscriptionIsAddedShownOnItsPageAndListed()
        {
            int id = Report();
            // The room name is 3 followed by the next sequence value. Each run therefore gets an
            // unused room, and the first AddRengou is not refused.
            int fh = (int)Site.Scalar("INSERT INTO xf_fh (buildid, dzid, dyname, fhname) VALUES (1, 1, '3单元', '3' || nextval('xf_fh_fhid_seq')) RETURNING fhid");
            var r = Site.Json(Site.Make<XinfangBaobeiController>().AddRengou(Token, id.ToString(), "50000", "1", "1栋", "3单元", fh.ToString(), "301", "", "认购人", "13700000921",
                "", "", "示例花园", "1", "客户甲", "2", "{\"rgdate\":\"2024-01-01\"}", "[{\"emplid\":1,\"emplname\":\"张三\",\"deptid\":2,\"bili\":\"100\"}]"));
            Assert.Equal(200, r["code"]);
            // the same room cannot be subscribed twice
            Assert.Equal("该房号已认购", Site.Json(Site.Make<XinfangBaobeiController>().AddRengou(Token, Report().ToString(), "1", "1", "1栋", "3单元", fh.ToString(), "301", "", "x", "1",
                "", "", "", "1", "", "2", "{}", null))["info"]);

            // The report id is the second argument; the page fills ViewBag.nl, buildzc, zygw and
            // jbr.
            var page = (ViewResult)H5().XinfangRengou(null, id.ToString(), null);
            Assert.Equal("示例花园", page.ViewBag.nl.BuildName);
            Assert.Equal("1栋", page.ViewBag.buildzc[0].DzName);
            Assert.Equal("孙顾问", page.ViewBag.zygw[0].EmplName);
            Assert.Contains("王驻场", ((IEnumerable<GJL.APP.Domain.Japi_XfJbr>)page.ViewBag.jbr).Select(j => j.emplname));

            var list = Site.Make<XinfangBaobeiController>().SelectRengou(Token, id.ToString());
            Assert.Equal("50000", Field(list, 0, "Rgje"));
        }

        [Fact]
        public void ContractUpdatesTheSubscriptionAndIsListed()
        {
            int id = Report();
            // Inserted directly so Selectqy and Updateqy have an RgID to work on.
            Site.Sql("INSERT INTO xf_rengou (bbid, rgje, rgxm) VALUES (@id, '40000', '签约人')", new { id });
            int rgid = (int)Site.Scalar("SELECT id FROM xf_rengou WHERE bbid = @id", new { id });
            Assert.Equal(rgid, Field(Site.Make<XinfangBaobeiController>().Selectqy(Token, id), 0, "RgID"));
            var r = Site.Json(H5().Updateqy(null, id.ToString(), "13700000931", rgid.ToString(), "40000", "1", "1栋", "1单元", "0", "", "", "签约人", "", "", "900000", "示例花园", "1", "2", "客户甲", "{}", null));
            Assert.Equal(200, r["code"]);
            // Signing moves the report to step 12 and stores 900000, which the page and
            // SelectQianyue both return as Qyje.
            Assert.Equal(12, Site.Scalar("SELECT step FROM xf_baobei WHERE id = @id", new { id }));

            var page = (ViewResult)H5().XinfangQianYue(null, id.ToString(), null);
            Assert.Equal("900000", page.ViewBag.rginfo[0].Qyje);
            Assert.Equal("900000", Field(Site.Make<XinfangBaobeiController>().SelectQianyue(Token, id.ToString()), 0, "Qyje"));
        }

        [Fact]
        public void AttachmentIsSavedUnderImgAndDeliveryListsIt()
        {
            int id = Report();
            // A 2x2 PNG goes base64-encoded inside a JSON array, while bbid, taskname and imgname
            // come from the form.
            var bmp = new System.Drawing.Bitmap(2, 2);
            var ms = new MemoryStream();
            bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            var c = H5(new NameValueCollection { { "bbid", id.ToString() }, { "taskname", "报备新房送达" }, { "imgname", "回执" } });
            Assert.Contains("\"code\":200", Raw(c.AddFjInfo("[\"" + Convert.ToBase64String(ms.ToArray()) + "\"]")));
            string path = (string)Site.Scalar("SELECT imgpath FROM xf_fj WHERE bbid = @id", new { id });
            // The file is saved as the stored imgpath plus .jpg even though a PNG was sent. The
            // folder is deleted at the end so files don't pile up under src.
            Assert.True(File.Exists(Path.Combine(FakeServer.Root, "img/xfsd/" + id + "/" + path + ".jpg")));
            Assert.Equal("/img/xfsd/" + id + "/" + path + ".jpg", Field(Site.Make<XinfangBaobeiController>().SelectSongda(Token, id.ToString()), 0, "ImgUrl"));
            Directory.Delete(Path.Combine(FakeServer.Root, "img/xfsd/" + id), true);
        }

        [Fact]
        public void BuildingUnitAndRoomChoices()
        {
            Assert.Equal("1栋", Field(Site.Make<XinfangBaobeiController>().SelectDZ(Token, "1"), 0, "DzName"));
            Assert.Equal("1单元", Field(Site.Make<XinfangBaobeiController>().SelectDY(Token, "1", "1"), 0, "DyName"));
            Assert.Equal("101", Field(Site.Make<XinfangBaobeiController>().SelectFH(Token, "1单元", "1", "1"), 0, "FhName"));
            Assert.Contains("\"DyName\":\"2单元\"", Raw(H5().SelectDyData("1", "1")));
            Assert.Contains("\"FhName\":\"201\"", Raw(H5().SelectFhData("2单元", "1", "1")));
        }

        [Fact]
        public void DetailHistoryAndConfirmation()
        {
            int id = Report("详情甲");
            Assert.Equal("详情甲", Field(Site.Make<XinfangBaobeiController>().Baobeidetail(Token, id.ToString(), ""), 0, "CusName1"));
            // Confirming with "id,0" returns 1 and sets statu; afterwards the bare id gets the
            // no-data message.
            var r = Site.Json(Site.Make<XinfangBaobeiController>().NewBaobeiqueren(Token, id + ",0"));
            Assert.Equal(1, r["data"]);
            Assert.Equal("已确认", Site.Scalar("SELECT statu FROM xf_baobei WHERE id = @id", new { id }));
            Assert.Equal("没有数据！", Site.Json(Site.Make<XinfangBaobeiController>().NewBaobeiqueren(Token, id.ToString()))["info"]);
            var history = Site.Make<XinfangBaobeiController>().Baobeilishi_BELVITO(Token, "", new GJL.APP.Domain.BBHistoryInfo { cusname = "详情甲" });
            Assert.Equal("确认报备", Field(history, 0, "Content"));
        }

        [Fact]
        public void ChoosingPeopleWalksTheDepartmentTree()
        {
            // Arguments 0, 0 return the department level, and 2, 2 return department 2 with its
            // employees. GetDeptByID reads the same choice from the form fields id, te and name.
            var top = (Dictionary<string, object>)Site.Json(Site.Make<XinfangBaobeiController>().XinfangXuanren(Token, 0, 0))["data"];
            Assert.Contains("一分店", new JavaScriptSerializer().Serialize(top["deptdata"]));
            var dept = (Dictionary<string, object>)Site.Json(Site.Make<XinfangBaobeiController>().XinfangXuanren(Token, 2, 2))["data"];
            Assert.Contains("张三", new JavaScriptSerializer().Serialize(dept["empldata"]));
            Assert.Contains("一分店", Raw(H5(new NameValueCollection { { "id", "0" }, { "te", "1" } }).GetDeptByID()));
            Assert.Contains("李四", Raw(H5(new NameValueCollection { { "id", "2" }, { "te", "2" }, { "name", "李" } }).GetDeptByID()));
        }

        [Fact]
        public void DistributorsPlatformAndLegalStaff()
        {
            // Each lookup takes its filter from the form, e.g. gsmc or emplname; the platform
            // lookup takes no filter.
            Assert.Contains("示例分销公司", Raw(H5(new NameValueCollection { { "gsmc", "分销" } }).GetFx()));
            Assert.Contains("钱平台", Raw(H5(new NameValueCollection()).GetXfpt()));
            Assert.Contains("赵法务", Raw(H5(new NameValueCollection { { "emplname", "赵" } }).GetXffw()));
        }

        [Fact]
        public void EditingAReportItem()
        {
            int id = Report("改前");
            Assert.Equal(id.ToString(), ((ViewResult)H5().XinfangUpdate(id.ToString(), "0", "1")).ViewBag.bbid);
            Assert.Equal("\"改前\"", Raw(H5().GetUpdItem(id.ToString(), "0", "cusname1")));
            // The form gives bbid, column ce, new value ne and te; cusname1 can be edited, but
            // statu is refused.
            Assert.Equal("\"修改成功\"", Raw(H5(new NameValueCollection { { "bbid", id.ToString() }, { "ce", "cusname1" }, { "ne", "改后" }, { "te", "0" } }).UpdXinfangItem()));
            Assert.Equal("改后", Site.Scalar("SELECT cusname1 FROM xf_baobei WHERE id = @id", new { id }));
            Assert.Equal("\"该项不能修改\"", Raw(H5(new NameValueCollection { { "bbid", id.ToString() }, { "ce", "statu" }, { "ne", "x" }, { "te", "0" } }).UpdXinfangItem()));
        }

        [Fact]
        public void ReMakeCardGivesANewCardNumber()
        {
            int id = Report();
            Assert.Equal(200, Site.Json(Site.Make<XinfangBaobeiController>().ReMakeCard(id.ToString(), Token))["code"]);
            Assert.Equal(8, ((string)Site.Scalar("SELECT cardno FROM xf_baobei WHERE id = @id", new { id })).Length);
        }
    }
}
