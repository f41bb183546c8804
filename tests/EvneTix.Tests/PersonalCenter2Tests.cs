/*
 * Checks the PersonalCenter2_ZC actions for an employee's repair requests (service rows with
 * service_process steps) and house surveys (housekc rows). Each action is called with a token from
 * Site.Token. Rows are inserted with SQL, and the JSON replies are read back as dictionaries. The
 * Survey helper back-dates pictime so the submission time rule can be tested on both sides.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    /// <summary>My repairs and house surveys.</summary>
    public class PersonalCenter2Tests
    {
        static PersonalCenter2_ZCController C() { return Site.Make<PersonalCenter2_ZCController>(); }
        static Dictionary<string, object> J(ActionResult r) { return Site.Json(r); }

        [Fact]
        public void MyRepairsListAndDetail()
        {
            string token = Site.Token();
            int id = (int)Site.Scalar("INSERT INTO service (emplid, deptid, address, content) VALUES (1, 2, '示例花园2-202', '水管漏水') RETURNING fuwuid");
            Site.Sql("INSERT INTO service_process (fuwuid, emplid, content) VALUES (@id, 2, '已派师傅')", new { id });
            var page = (Dictionary<string, object>)J(C().Manager("1", "2", token))["data"];
            // Manager pages the list: its data holds rows and total, and the new request appears
            // among the rows.
            Assert.Contains(((ArrayList)page["rows"]).Cast<Dictionary<string, object>>(), r => (int)r["FuwuID"] == id);
            Assert.True((int)page["total"] >= 1);

            var d = (Dictionary<string, object>)J(C().Detail(id.ToString(), "1", token))["data"];
            Assert.Equal("水管漏水", ((Dictionary<string, object>)d["detail"])["Content"]);
            // The first process step names the employee who added it, here emplid 2.
            Assert.Equal("李四", ((Dictionary<string, object>)((ArrayList)d["list"])[0])["EmplName"]);
            // A token that cannot be read is answered with the login-data error and no data.
            Assert.Equal("登录数据有误", J(C().Manager("1", "2", "bad"))["info"]);
        }

        static int Survey(string picAge)
        {
            // picAge is cast to a PostgreSQL interval, so "1 hour" makes the picture an hour old.
            // The new kcid is returned.
            return (int)Site.Scalar("INSERT INTO housekc (houseid, emplid, pictime) VALUES (1, 1, now() - @age::interval) RETURNING kcid", new { age = picAge });
        }

        [Fact]
        public void SurveyListAndDetail()
        {
            string token = Site.Token();
            int kc = Survey("1 hour");
            var list = (ArrayList)J(C().HouseKcList(token))["data"];
            Assert.Contains(list.Cast<Dictionary<string, object>>(), r => (int)r["HouseKcID"] == kc && (string)r["BuildName"] == "示例花园");
            var d = (Dictionary<string, object>)J(C().KcDetail(kc.ToString(), token))["data"];
            // The picture URL is built from the survey id, with 1.png as the file name.
            Assert.Equal("/img/HouseKC/" + kc + "/1.png", d["url"]);
            Assert.Equal("张三", ((Dictionary<string, object>)d["detail"])["EmplName"]);
            // Id 0 matches no survey and yields an empty string as data.
            Assert.Equal("", J(C().KcDetail("0", token))["data"]);
        }

        [Fact]
        public void PerfectingASurveyFollowsItsRules()
        {
            string token = Site.Token();
            string text = "客厅朝南采光很好，厨房卫生间已翻新，小区绿化不错";
            int fresh = Survey("1 minute");
            Assert.Equal("照片保存10分钟后才能提交勘察", J(C().Perfect(token, "1", fresh.ToString(), text))["info"]);
            // The same fresh survey with short text reports the length rule, not the ten-minute
            // rule, so the length is checked before the picture's age.
            Assert.Equal("勘察内容不低于20个字", J(C().Perfect(token, "1", fresh.ToString(), "太短"))["info"]);
            int kc = Survey("1 hour");
            // An hour-old picture with text of at least 20 characters passes, and the text is
            // stored in content.
            Assert.Equal(200, J(C().Perfect(token, "1", kc.ToString(), text))["code"]);
            Assert.Equal(text, Site.Scalar("SELECT content FROM housekc WHERE kcid = @kc", new { kc }));
            // A second submission for the same survey is refused.
            Assert.Equal("提交失败，可能已经提交过了", J(C().Perfect(token, "1", kc.ToString(), text))["info"]);
        }

        [Fact]
        public void DeletingASurveyOnlyOnce()
        {
            string token = Site.Token();
            int kc = Survey("1 hour");
            Assert.Equal("删除成功", J(C().DelHouseKc(token, "1", kc.ToString()))["info"]);
            // Deleting the same id again reports bad parameters, so a survey can be deleted only
            // once.
            Assert.Equal("参数传入有误", J(C().DelHouseKc(token, "1", kc.ToString()))["info"]);
        }
    }
}
