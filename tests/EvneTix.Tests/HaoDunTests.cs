/*
 * Tests DoubleCall, which sends a call request to the URL in CommonTool.callhaodunurl and logs the
 * call in talk_detail. It also tests CheckIsHf, whose data.data is 1 while a task still needs a
 * call. DoubleCall is expected to answer code 200 only with a proce_news row for the task and work
 * id, a full login Employee JSON and an accepting provider; otherwise it answers 300. CheckIsHf
 * clears once talk_detail holds a call to the relevant phone, and also clears for an unlisted task
 * name or a new customer followed up twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    /// <summary>Double calls through the call provider's stand-in, and the check whether a call is needed.</summary>
    public class HaoDunTests
    {
        // DoubleCall reads its token with JsonConvert: the phone app sends the login's Employee as JSON.
        static string EmployeeJson() { return Encoding.UTF8.GetString(Convert.FromBase64String(Site.Token())); }

        /// <summary>
        /// Inserts a customer in department 2 with the given phone and returns custid. Each test
        /// uses its own phone, so talk_detail checks by called_num stay apart.
        /// </summary>
        static int NewCustomer(string phone)
        {
            return (int)Site.Scalar("INSERT INTO customer (custname, phone, deptid) VALUES ('赵六', @phone, 2) RETURNING custid", new { phone });
        }

        /// <summary>
        /// Passes the work id as a string and parses the JSON result. code is the outer status and
        /// data.data the need-a-call flag.
        /// </summary>
        static Dictionary<string, object> Check(string taskname, int workid, string token)
        {
            return Site.Json(Site.Make<HaoDunController>().CheckIsHf(workid.ToString(), taskname, token));
        }

        [Fact]
        public void DoubleCallRingsTheCustomerAndRecordsTheCall()
        {
            // Site.Standin runs before the call. Site.Sent("/haodun/call") later returns what
            // reached that path, each entry with a fields dictionary.
            Site.Standin();
            int cust = NewCustomer("13700000011");
            // taskid 25 with workid equal to the customer is the approval row that 新增客源 looks up.
            // Without it the call is refused, as a later test shows.
            Site.Sql("INSERT INTO proce_news (taskid, workid, emplid, sprid) VALUES (25, @cust, 2, 1)", new { cust });
            var r = Site.Json(Site.Make<HaoDunController>().DoubleCall("新增客源", EmployeeJson(), cust.ToString()));
            Assert.Equal(200, r["code"]);
            // Last is used instead of Single because other sends to the path may exist; filtering
            // on callee picks this customer.
            var sent = Site.Sent("/haodun/call").Select(x => (Dictionary<string, object>)x["fields"]).Last(f => (string)f["callee"] == "13700000011");
            Assert.Equal("sub-0001", sent["subid"]);
            // The logged call has workid set to the customer and emplid 1 from the login JSON.
            Assert.Equal("02160000001", Site.Scalar("SELECT calling_display FROM talk_detail WHERE called_num = '13700000011' AND workid = @cust AND emplid = 1", new { cust }));
        }

        [Fact]
        public void DoubleCallRingsTheOwnerForAHouseExploration()
        {
            Site.Standin();
            // For 房源探索 the work id is a genjin row on house 1, and the approval uses taskid 11.
            // The call is logged against the owner phone under that genjin id.
            int gj = (int)Site.Scalar("INSERT INTO genjin (kind, objid, emplid) VALUES ('房源', 1, 1) RETURNING id");
            Site.Sql("INSERT INTO proce_news (taskid, workid, emplid, sprid) VALUES (11, @gj, 2, 1)", new { gj });
            Assert.Equal(200, Site.Json(Site.Make<HaoDunController>().DoubleCall("房源探索", EmployeeJson(), gj.ToString()))["code"]);
            Assert.Equal(1, Convert.ToInt32(Site.Scalar("SELECT count(*) FROM talk_detail WHERE called_num = '13900000001' AND workid = @gj", new { gj })));
        }

        [Fact]
        public void DoubleCallWithoutAnApprovalMessageIsRefused()
        {
            int cust = NewCustomer("13700000012");
            var r = Site.Json(Site.Make<HaoDunController>().DoubleCall("新增客源", EmployeeJson(), cust.ToString()));
            Assert.Equal(300, r["code"]);
            Assert.Equal("审批消息不存在", r["info"]);
        }

        [Fact]
        public void DoubleCallTakesOnlyTheLoginsOwnEmployee()
        {
            Site.Standin();
            int cust = NewCustomer("13700000014");
            Site.Sql("INSERT INTO proce_news (taskid, workid, emplid, sprid) VALUES (25, @cust, 2, 1)", new { cust });
            // An Employee JSON holding only EmplID and data is refused with 300, and no call is
            // logged.
            var r = Site.Json(Site.Make<HaoDunController>().DoubleCall("新增客源", "{\"EmplID\":1,\"data\":\"" + Site.City + "\"}", cust.ToString()));
            Assert.Equal(300, r["code"]);
            Assert.Equal(0, Convert.ToInt32(Site.Scalar("SELECT count(*) FROM talk_detail WHERE called_num = '13700000014'")));
        }

        [Fact]
        public void DoubleCallReportsACallThatWasNotPlaced()
        {
            int cust = NewCustomer("13700000015");
            Site.Sql("INSERT INTO proce_news (taskid, workid, emplid, sprid) VALUES (25, @cust, 2, 1)", new { cust });
            // a call provider that refuses the call (a code other than 0); then none (nothing listens on port 1)
            var provider = new HttpListener();
            provider.Prefixes.Add("http://127.0.0.1:8091/");
            provider.Start();
            new Thread(() =>
            {
                try
                {
                    var c = provider.GetContext();
                    byte[] b = Encoding.UTF8.GetBytes("{\"code\":1001,\"msg\":\"余额不足\"}");
                    c.Response.OutputStream.Write(b, 0, b.Length);
                    c.Response.Close();
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            // The provider URL is a static field, so it is saved here and restored in finally;
            // otherwise later tests in the process would call the dead port.
            string url = GJL.APP.Compoent.CommonTool.callhaodunurl;
            try
            {
                foreach (string u in new[] { "http://127.0.0.1:8091/haodun/call", "http://127.0.0.1:1/haodun/call" })
                {
                    GJL.APP.Compoent.CommonTool.callhaodunurl = u;
                    // The refusing reply (code 1001) and the failed connection must both surface
                    // as code 300.
                    Assert.Equal(300, Site.Json(Site.Make<HaoDunController>().DoubleCall("新增客源", EmployeeJson(), cust.ToString()))["code"]);
                }
            }
            finally
            {
                GJL.APP.Compoent.CommonTool.callhaodunurl = url;
                provider.Close();
            }
        }

        [Fact]
        public void CheckIsHfAsksForACallUntilTheCustomerWasCalled()
        {
            string token = Site.Token();
            int cust = NewCustomer("13700000013");
            var r = Check("新增客源", cust, token);
            Assert.Equal(200, r["code"]);
            // A new customer with no logged call needs one: data is 1, and info holds a phone
            // number in brackets.
            Assert.Equal(1, ((Dictionary<string, object>)r["data"])["data"]);
            Assert.Contains("[13800000001]", (string)r["info"]);

            // 客源销售: workid is a big-customer follow-up of that customer, numbered unlike the customer
            int gj = (int)Site.Scalar(@"WITH g AS (INSERT INTO genjin (kind, objid, emplid, gjid) SELECT '客源', @cust, 1, 14 FROM generate_series(1, 2) RETURNING id)
                SELECT id FROM g WHERE id <> @cust LIMIT 1", new { cust });
            // The follow-up's id differs from any custid used here, yet the task still asks for a
            // call for it.
            Assert.Equal(1, ((Dictionary<string, object>)Check("客源销售", gj, token)["data"])["data"]);

            // A 30-second call by employee 1 to the customer's phone clears both tasks, so both
            // check that phone.
            Site.Sql("INSERT INTO talk_detail (callid, called_num, emplid, talk_time) VALUES ('t-1', '13700000013', 1, 30)");
            Assert.Equal(0, ((Dictionary<string, object>)Check("新增客源", cust, token)["data"])["data"]);
            Assert.Equal(0, ((Dictionary<string, object>)Check("客源销售", gj, token)["data"])["data"]);

            // a new customer already followed up twice needs no call
            int followed = NewCustomer("13700000016");
            Site.Sql("INSERT INTO genjin (kind, objid, emplid) VALUES ('客源', @followed, 1), ('客源', @followed, 1)", new { followed });
            Assert.Equal(0, ((Dictionary<string, object>)Check("新增客源", followed, token)["data"])["data"]);
        }

        [Fact]
        public void CheckIsHfReadsTheOwnerOfTheNewHouseOrOfTheExploredOne()
        {
            string token = Site.Token("100002");   // 李四 has made no other call today
            int house = (int)Site.Scalar("INSERT INTO house (buildid, ownertel1) VALUES (1, '13900000021') RETURNING houseid");
            // 房源探索: workid is a big-customer follow-up of that house, numbered unlike the house
            int gj = (int)Site.Scalar(@"WITH g AS (INSERT INTO genjin (kind, objid, emplid, gjid) SELECT '房源', @house, 2, 14 FROM generate_series(1, 2) RETURNING id)
                SELECT id FROM g WHERE id <> @house LIMIT 1", new { house });
            // A call is needed while the owner's ownertel1 has no talk_detail row.
            Assert.Equal(1, ((Dictionary<string, object>)Check("新增房源", house, token)["data"])["data"]);
            Site.Sql("INSERT INTO talk_detail (callid, called_num, emplid, talk_time) VALUES ('t-2', '13900000021', 2, 25)");
            var r = Check("新增房源", house, token);
            Assert.Equal(0, ((Dictionary<string, object>)r["data"])["data"]);
            // Once satisfied, info is an empty string instead of a phone list.
            Assert.Equal("", r["info"]);
            // The 房源探索 check on the follow-up is also cleared by the call logged to the owner
            // above.
            Assert.Equal(0, ((Dictionary<string, object>)Check("房源探索", gj, token)["data"])["data"]);
        }

        [Fact]
        public void CheckIsHfPassesOtherTasksAndRefusesABadToken()
        {
            // An unlisted task name such as -1 gives data 0. A token that cannot be read gives
            // code -1.
            Assert.Equal(0, ((Dictionary<string, object>)Check("-1", 1, Site.Token())["data"])["data"]);
            Assert.Equal(-1, Check("新增客源", 1, "bad")["code"]);
        }
    }
}
