/*
 * Tests SettingController's version check, city list, login, password change and login checks. It
 * also tests MainController's home page and its read and called marks, and how RotateController
 * builds a file name. Each action runs on a new controller from Site.Make, its JSON is read as a
 * dictionary, and Data picks out the data field. SQL sets up the rows a check depends on, and some
 * tests restore an employee row right after changing it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    public class SettingTests
    {
        static Dictionary<string, object> Data(Dictionary<string, object> r) { return (Dictionary<string, object>)r["data"]; }

        [Fact]
        public void VersionComparesTheAppsVersion()
        {
            // Version 1 reports 2.1.0|2.0.9: 1.0.0 gets 300 and 2.1.0 gets 0.
            Assert.Equal(300, Site.Json(Site.Make<SettingController>().Version(1, "1.0.0"))["code"]);
            Assert.Equal(0, Site.Json(Site.Make<SettingController>().Version(1, "2.1.0"))["code"]);
            Assert.Equal("2.1.0|2.0.9", Data(Site.Json(Site.Make<SettingController>().Version(1)))["version"]);
            // Version 2 reports 2.1.0: 2.0.0 gets 300 and 2.2.0 gets 200.
            Assert.Equal(300, Site.Json(Site.Make<SettingController>().Version(2, "2.0.0"))["code"]);
            Assert.Equal(200, Site.Json(Site.Make<SettingController>().Version(2, "2.2.0"))["code"]);
            Assert.Equal("2.1.0", Data(Site.Json(Site.Make<SettingController>().Version(2)))["version"]);
        }

        [Fact]
        public void VersionsCompareAsNumbers()
        {
            // 10.0.0 is above 2.1.0 as a number although it sorts below it as text. So version 2
            // returns 200 and version 1 returns 0.
            Assert.Equal(200, Site.Json(Site.Make<SettingController>().Version(2, "10.0.0"))["code"]);
            Assert.Equal(0, Site.Json(Site.Make<SettingController>().Version(1, "10.0.0"))["code"]);
        }

        [Fact]
        public void CityListCarriesEachCityAsAnEncodedCity()
        {
            var list = (ArrayList)Site.Json(Site.Make<SettingController>().getCityList())["data"];
            var first = (Dictionary<string, object>)list[0];
            // Each city's DBName is in the same encoded form as Site.City.
            Assert.Equal(Site.City, first["DBName"]);
        }

        [Fact]
        public void LoginGivesATokenOrTheRefusal()
        {
            Assert.False(string.IsNullOrEmpty(Site.Token()));
            // A wrong password gives code 0 with the wrong-credentials message.
            var bad = Site.Json(Site.Make<SettingController>().Login("100001", "wrong", "", Site.City, Site.Img, "img"));
            Assert.Equal(0, bad["code"]);
            Assert.Equal("用户名或者密码错误", bad["info"]);
        }

        [Fact]
        public void LoginWithoutACityReportsTheError()
        {
            // A null city gives code 100.
            Assert.Equal(100, Site.Json(Site.Make<SettingController>().Login("100001", "abc123", "", null, Site.Img, "img"))["code"]);
        }

        [Fact]
        public void LoginWithoutAttendanceIsKeptToNewHouses()
        {
            // Without kaoqin rows for emplid 2, login still succeeds, but Iskq and ESF come back
            // as "0" and 0.
            Site.Sql("DELETE FROM kaoqin WHERE emplid = 2");
            var r = Site.Json(Site.Make<SettingController>().Login("100002", "abc123", "", Site.City, Site.Img, "img"));
            Assert.Equal(200, r["code"]);
            string token = (string)Data(r)["Token"];
            var power = (Dictionary<string, object>)Data(Site.Json(Site.Make<MainController>().Info(token)))["Power"];
            Assert.Equal("0", power["Iskq"]);
            Assert.Equal(0, power["ESF"]);
        }

        [Fact]
        public void UpdPwdChecksTheOldPassword()
        {
            // The password is stored as the upper-case MD5 hex of the plain text.
            Site.Sql("INSERT INTO employee (emplacco, emplname, pwd, deptid) VALUES ('100009', '王五', upper(md5('abc123')), 2) ON CONFLICT DO NOTHING");
            string token = Site.Token("100009");
            Assert.Equal(300, Site.Json(Site.Make<SettingController>().UpdPwd(token, "wrong", "abc456"))["code"]);
            // The new password 123456 is refused with 300 as well, while abc456 is accepted.
            Assert.Equal(300, Site.Json(Site.Make<SettingController>().UpdPwd(token, "abc123", "123456"))["code"]);
            Assert.Equal(200, Site.Json(Site.Make<SettingController>().UpdPwd(token, "abc123", "abc456"))["code"]);
            // After the change, the old password no longer logs in.
            Assert.Equal(0, Site.Json(Site.Make<SettingController>().Login("100009", "abc123", "", Site.City, Site.Img, "img"))["code"]);
        }

        [Fact]
        public void LoginChecks()
        {
            string token = Site.Token();
            Assert.Equal(200, Site.Json(Site.Make<SettingController>().CheckLogin("100001", "", token))["code"]);
            Site.Sql("UPDATE employee SET isblack = 1 WHERE emplacco = '100002'");
            // Blacklisting 100002 gives -2, and the flag is cleared straight after.
            Assert.Equal(-2, Site.Json(Site.Make<SettingController>().CheckLogin("100002", "", token))["code"]);
            Site.Sql("UPDATE employee SET isblack = 0 WHERE emplacco = '100002'");
            // A token that cannot be parsed gives code 0, with data whose EmplAcco is null.
            var broken = Site.Json(Site.Make<SettingController>().CheckLogin("100001", "", "not a token"));
            Assert.Equal(0, broken["code"]);
            Assert.Null(((Dictionary<string, object>)broken["data"])["EmplAcco"]);

            // The code 1478 passes twice in a row, so a check does not use it up, and 1236 gives
            // 300.
            Assert.Equal(200, Site.Json(Site.Make<SettingController>().CheckHand("1", "1478", Site.City))["code"]);
            Assert.Equal(200, Site.Json(Site.Make<SettingController>().CheckHand("1", "1478", Site.City))["code"]);
            Assert.Equal(300, Site.Json(Site.Make<SettingController>().CheckHand("1", "1236", Site.City))["code"]);

            Assert.Equal(200, Site.Json(Site.Make<SettingController>().CheckToken(token))["code"]);
            Site.Sql("UPDATE employee SET phone = '13900000000' WHERE emplid = 1");
            // Once the phone of emplid 1 changes, its token fails with 100, so the token check
            // depends on the phone. The phone is then restored.
            Assert.Equal(100, Site.Json(Site.Make<SettingController>().CheckToken(token))["code"]);
            Site.Sql("UPDATE employee SET phone = '13800000001' WHERE emplid = 1");
            Assert.Equal(100, Site.Json(Site.Make<SettingController>().CheckToken("bad"))["code"]);

            var exam = Data(Site.Json(Site.Make<SettingController>().CheckIsPassExam("100001", "张三")));
            Assert.Equal("0", exam["result"]);
            // Inserts through tool.Execute with a null first argument.
            GJL.APP.DBUtility.tool.Execute(null, "INSERT INTO exampass (emplacco, emplname) VALUES ('100001', '张三')");
            Assert.Equal("1", Data(Site.Json(Site.Make<SettingController>().CheckIsPassExam("100001", "张三")))["result"]);
        }

        [Fact]
        public void StartUpNoticesAndCounts()
        {
            string token = Site.Token();
            Site.Sql("INSERT INTO notice (title, emplid, isstart) VALUES ('启动通知', 1, 1)");
            Site.Sql("INSERT INTO xf_baobei (emplid) VALUES (1), (1)");
            var notices = (ArrayList)Site.Json(Site.Make<SettingController>().GetNotice(token))["data"];
            Assert.Contains(notices.ToArray(), n => (string)((Dictionary<string, object>)n)["Title"] == "启动通知");
            // num counts the xf_baobei rows of emplid 1, at least the two just added.
            Assert.True((int)Data(Site.Json(Site.Make<SettingController>().GetBBNum("1", token)))["num"] >= 2);
            Assert.Equal(100, Site.Json(Site.Make<SettingController>().GetBBNum("1", "bad"))["code"]);
        }

        [Fact]
        public void HomePageAndItsMarks()
        {
            string token = Site.Token();
            Site.Sql("INSERT INTO entrust (emplid, name, phone) VALUES (1, '客户甲', '13700000000')");
            Site.Sql("INSERT INTO notice (title, url, emplid) VALUES ('主页通知', '/notice/show/1', 1)");
            Site.Sql("INSERT INTO protocol (emplid, deptid, distr) VALUES (1, 2, 1200)");
            Site.Sql("INSERT INTO yuyue (emplid, sprid) VALUES (1, 2)");
            var main = Data(Site.Json(Site.Make<MainController>().Info(token)));
            var entrust = (Dictionary<string, object>)main["Entrust"];
            Assert.Equal("客户甲", entrust["Name"]);
            // Achievement is this month's sum of distr for emplid 1, formatted with 0.##.
            Assert.Equal(((decimal)Site.Scalar("SELECT sum(distr) FROM protocol WHERE emplid = 1 AND signdate >= date_trunc('month', now())")).ToString("0.##"), ((Dictionary<string, object>)main["Show"])["Achievement"]);
            // YYGL is the count of unhandled yuyue rows. count(*) is a long, so the int from the
            // JSON is widened to compare.
            Assert.Equal(Site.Scalar("SELECT count(*) FROM yuyue WHERE emplid = 1 AND statu = '未处理'"), (long)(int)((Dictionary<string, object>)main["Bubble"])["YYGL"]);
            var notice = (Dictionary<string, object>)main["Notice"];
            Assert.Equal("/notice/show/1", notice["NoticeUrl"]);

            // HasCall marks the entrust as called, after which no row of emplid 1 has hascall 0.
            Assert.Equal(0, Site.Json(Site.Make<MainController>().HasCall(token, (int)entrust["ID"]))["code"]);
            Assert.Equal(0L, System.Convert.ToInt64(Site.Scalar("SELECT count(*) FROM entrust WHERE emplid = 1 AND hascall = 0")));
            // HasShow sets isshow to 1 on the notice it is given.
            Assert.Equal(0, Site.Json(Site.Make<MainController>().HasShow(notice["ID"].ToString(), token))["code"]);
            Assert.Equal(1, Site.Scalar("SELECT isshow FROM notice WHERE id = @id", new { id = (int)notice["ID"] }));
            // A bad token gives -1 from both HasShow and Info.
            Assert.Equal(-1, Site.Json(Site.Make<MainController>().HasShow("1", "bad"))["code"]);
            Assert.Equal(-1, Site.Json(Site.Make<MainController>().Info("bad"))["code"]);
        }

        [Fact]
        public void RotatedPicture()
        {
            var controller = Site.Make<RotateController>();
            Assert.IsType<ViewResult>(controller.Index("img!a_b$png", 90));
            // In the name given to Index, ! becomes / and $ becomes ., so img!a_b$png turns into
            // img/a_b.png.
            Assert.Equal("img/a_b.png", (string)controller.ViewBag.filename);
        }
    }
}
