/*
 * Tests the managers' achievement list, adding a customer from the app, and unlocking a customer's
 * phone. Each test calls an action on Achievement_ZCController, unpacks its JSON through Site.Json
 * and checks the database with Site.Scalar. Shared rows that a test changes (companyinfo values,
 * an employee's pool size, the daily view limit) are changed inside try and put back in finally.
 * This keeps the later tests on the seeded values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    /// <summary>Managers' list, completing a customer (with its SMS), unlocking a customer's phone.</summary>
    public class AchievementTests
    {
        /// <summary>
        /// Site.Json gives nested objects as Dictionary&lt;string, object&gt;, and Row only casts
        /// one of them.
        /// </summary>
        static Dictionary<string, object> Row(object o) { return (Dictionary<string, object>)o; }

        [Fact]
        public void MyManagerListSumsTheMonthAndPages()
        {
            string token = Site.Token();
            // A brand-new employee means the list holds only the protocols inserted next, so the
            // sums and counts are exact.
            int emp = (int)Site.Scalar("INSERT INTO employee (emplacco, emplname, pwd) VALUES ('150001', '业绩人', '') RETURNING emplid");
            // This makes 21 rows with distr 100, so the month sum is 21 × 100 = 2100. With 20 rows
            // on the first page, page 2 holds the single remaining row.
            Site.Sql("INSERT INTO protocol (emplid, deptid, distr) SELECT @emp, 2, 100 FROM generate_series(1, 21)", new { emp });
            var first = Row(Site.Json(Site.Make<Achievement_ZCController>().MyManagerList("1", "1", "0", emp.ToString(), token))["data"]);
            Assert.Equal("2100", Row(first["summary"])["DistrSum"]);
            Assert.Equal(21, first["rows"]);
            Assert.Equal(20, ((ArrayList)first["data"]).Count);
            var second = Row(Site.Json(Site.Make<Achievement_ZCController>().MyManagerList("2", "1", "0", emp.ToString(), token))["data"]);
            Assert.Single((ArrayList)second["data"]);
            // The summary comes only with the first page. On later pages it is an empty string.
            Assert.Equal("", second["summary"]);
        }

        [Fact]
        public void PerfectListsTheNewCustomerParameters()
        {
            var list = (ArrayList)Site.Json(Site.Make<Achievement_ZCController>().Perfect(Site.Token()))["data"];
            Assert.Contains(list.Cast<object>(), p => (string)Row(p)["Pname"] == "客户来源" && (string)Row(p)["Pvalue"] == "开发");
        }

        [Fact]
        public void PerfectCustomerAddsChecksTheSurnameAndDuplicatesAndTexts()
        {
            Site.Standin();
            string token = Site.Token();
            // The name is sent as surname and given name split by a comma. A surname the system
            // does not know is refused before anything is written.
            Assert.Equal("亲，你输入的姓氏在公司系统里面不存在，请联系系统管理员新增！",
                Site.Json(Site.Make<Achievement_ZCController>().PerfectCustomer(token, "{\"CustomerName\":\"欧,阳\",\"CustomerTel1\":\"13755550001\"}"))["info"]);
            try
            {
                // The company name and version values are switched for this call only. The finally
                // block restores the seeded values even when the assert fails.
                Site.Sql("UPDATE companyinfo SET value = CASE name WHEN '公司名称' THEN '到家了' ELSE 'zalrovel' END WHERE name IN ('公司名称', '版本')");
                var r = Site.Json(Site.Make<Achievement_ZCController>().PerfectCustomer(token, "{\"CustomerName\":\"王,小明\",\"CustomerTel1\":\"13755550002\",\"Cclass\":\"二手房\"}"));
                Assert.Equal("新增成功", r["info"]);
            }
            finally
            {
                Site.Sql("UPDATE companyinfo SET value = CASE name WHEN '公司名称' THEN '示例地产' ELSE '' END WHERE name IN ('公司名称', '版本')");
            }
            // The stored customer has the comma removed from the name, the surname in lastname,
            // employee 1 as owner and isnewinto set to 1.
            Assert.Equal(1, Site.Scalar("SELECT isnewinto FROM customer WHERE phone = '13755550002' AND custname = '王小明' AND lastname = '王' AND emplid = 1"));
            // The text can arrive after the action returns, so the test polls for up to 50 × 100
            // ms = 5 seconds before the real assert.
            for (int i = 0; i < 50 && !Site.Sent("/sendsms").Any(s => (string)Row(s["fields"])["phone"] == "13755550002"); i++) System.Threading.Thread.Sleep(100);
            Assert.Contains(Site.Sent("/sendsms"), s => (string)Row(s["fields"])["phone"] == "13755550002");

            string again = "{\"CustomerName\":\"王,小明\",\"CustomerTel1\":\"13755550002\"}";
            // A second employee adding the same phone is refused as a duplicate.
            Assert.Equal("亲，系统里面已经存在此客户信息，无法再次新增", Site.Json(Site.Make<Achievement_ZCController>().PerfectCustomer(Site.Token("100002"), again))["info"]);
        }

        [Fact]
        public void PerfectCustomerTakesOverAPublicCustomerUnlessThePoolIsFull()
        {
            string token = Site.Token();
            // Owner 0 makes this a public customer, which the next calls can claim.
            Site.Sql("INSERT INTO customer (custname, phone, emplid) VALUES ('公客', '13755550003', 0)");
            string json = "{\"CustomerName\":\"张,公客\",\"CustomerTel1\":\"13755550003\"}";
            try
            {
                // A pool size of 0 makes employee 1's private pool full, so the take-over is
                // refused. The finally block sets it back to 50.
                Site.Sql("UPDATE employee SET customertop = 0 WHERE emplid = 1");
                Assert.StartsWith("亲，您的私客池数量已经满了", (string)Site.Json(Site.Make<Achievement_ZCController>().PerfectCustomer(Site.Token(), json))["info"]);
            }
            finally
            {
                Site.Sql("UPDATE employee SET customertop = 50 WHERE emplid = 1");
            }
            Assert.StartsWith("该客户已从公客转成了您的私客", (string)Site.Json(Site.Make<Achievement_ZCController>().PerfectCustomer(Site.Token(), json))["info"]);
            // After the take-over the customer belongs to employee 1.
            Assert.Equal(1, Site.Scalar("SELECT emplid FROM customer WHERE phone = '13755550003'"));
        }

        [Fact]
        public void UnLockPhoneLogsTheCustomerViewAndKeepsTheLimit()
        {
            string token = Site.Token("100002");
            // The customer belongs to employee 1 and is viewed by employee 2, the account behind
            // token 100002.
            int cust = (int)Site.Scalar("INSERT INTO customer (custname, emplid) VALUES ('看电话客', 1) RETURNING custid");
            Assert.Equal("查看成功", Site.Json(Site.Make<Achievement_ZCController>().unLockPhone(token, cust.ToString()))["info"]);
            // A customer view is logged with kind 0 and the customer id as objid.
            Assert.Equal(1L, Site.Scalar("SELECT count(*) FROM seephonelog WHERE emplid = 2 AND kind = 0 AND objid = @cust", new { cust }));
            try
            {
                // A limit of 0 means the next view is already over the day's limit.
                Site.Sql("UPDATE companyinfo SET value = '0' WHERE name = '每日查看电话上限'");
                // over the limit the view is refused and nothing is logged
                Assert.Equal("查看次数已达今日上限", Site.Json(Site.Make<Achievement_ZCController>().unLockPhone(token, cust.ToString()))["info"]);
                Assert.Equal(1L, Site.Scalar("SELECT count(*) FROM seephonelog WHERE emplid = 2 AND kind = 0 AND objid = @cust", new { cust }));
            }
            finally
            {
                Site.Sql("UPDATE companyinfo SET value = '30' WHERE name = '每日查看电话上限'");
            }
            // A token that cannot be read is answered with the login-data error.
            Assert.Equal("登录数据有误", Site.Json(Site.Make<Achievement_ZCController>().unLockPhone("bad", "1"))["info"]);
        }
    }
}
