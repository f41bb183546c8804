/*
 * Exercises CustomerController's JSON actions against the shared database. Each test seeds rows
 * with raw SQL, mostly through Customer, and then calls an action with a login token. It unpacks
 * the reply, a nested dictionary holding "code", "info" and "data", with Data, Rows and Names.
 * Lists arrive as an ArrayList of row dictionaries keyed by field names such as CustomerName.
 * Because other tests and earlier runs leave rows behind, names carry the suffix "06" and most
 * checks use Contains or a name search rather than exact totals.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    public class CustomerTests
    {
        /// <summary>
        /// Casts the reply's "data" member, so it throws a KeyNotFoundException or an
        /// InvalidCastException when the reply has no data dictionary.
        /// </summary>
        static Dictionary<string, object> Data(Dictionary<string, object> r) { return (Dictionary<string, object>)r["data"]; }
        /// <summary>
        /// Lists are deserialized as an ArrayList, and Cast throws as soon as an element is not a
        /// row dictionary.
        /// </summary>
        static IEnumerable<Dictionary<string, object>> Rows(object list) { return ((ArrayList)list).Cast<Dictionary<string, object>>(); }
        /// <summary>
        /// Projects each row's CustomerName; a null value passes through the string cast as null.
        /// </summary>
        static IEnumerable<string> Names(object list) { return Rows(list).Select(c => (string)c["CustomerName"]); }

        /// <summary>A customer of employee 1 (张三, dept 2) unless told otherwise.</summary>
        static int Customer(string name, string custtype = "私客", int emplid = 1, string phone = "")
        {
            // The fixed demand fields are what the manager filters are tested against. They are
            // dept 2, dealtype '求购', fang 3, price 1,200,000, area 90 and floor 8. The range
            // 1,000,000–1,500,000 with area 80–100 includes the row, while a minimum of 2,000,000
            // excludes it. Returns the new custid.
            return (int)Site.Scalar(@"INSERT INTO customer (custname, phone, emplid, deptid, custtype, dealtype, fang, price, area, floor, birth)
                VALUES (@name, @phone, @emplid, 2, @custtype, '求购', 3, 1200000, 90, 8, '1990-01-01') RETURNING custid", new { name, phone, emplid, custtype });
        }

        /// <summary>
        /// Creates the trainee account on first use. ON CONFLICT DO NOTHING lets every later call
        /// reuse the same row, and the password is stored as upper-case MD5 hex.
        /// </summary>
        static string Trainee()
        {
            Site.Sql("INSERT INTO employee (emplacco, emplname, pwd, deptid, dutyname, statu) VALUES ('100061', '实习甲', upper(md5('abc123')), 2, '实习生', '见习') ON CONFLICT DO NOTHING");
            // The token for the trainee's account, whose dutyname '实习生' and statu '见习' trigger the
            // trainee refusals below.
            return Site.Token("100061");
        }

        [Fact]
        public void PersonalListsShowOwnPrivateAndOnRequestPublicCustomers()
        {
            string token = Site.Token();
            // One private customer of the caller, plus one '公客' customer of employee 2 that
            // getList must leave out.
            Customer("私客甲06");
            Customer("公客乙06", "公客", 2);
            // getList with '求购' and '有效' lists the caller's own customers only, so the other
            // employee's public customer is absent.
            var mine = Site.Json(Site.Make<CustomerController>().getList(token, "求购", "有效"));
            Assert.Contains("私客甲06", Names(Data(mine)["list"]));
            Assert.DoesNotContain("公客乙06", Names(Data(mine)["list"]));

            // getList1 with a last argument of 1 lists public customers. recordCount is only
            // checked as at least 1 because other rows may exist.
            var pub = Data(Site.Json(Site.Make<CustomerController>().getList1(token, "", "有效", 1)));
            Assert.Contains("公客乙06", Names(pub["list"]));
            Assert.DoesNotContain("私客甲06", Names(pub["list"]));
            Assert.True((int)pub["recordCount"] >= 1);

            // A bad token gives code -1 from getList, and getList1 answers with the login error
            // text.
            Assert.Equal(-1, Site.Json(Site.Make<CustomerController>().getList("bad", "", ""))["code"]);
            Assert.Equal("登录数据有误", Site.Json(Site.Make<CustomerController>().getList1("bad", "", "", 0))["info"]);
            // The trainee asking getList1 for list 3 is refused with a message instead of data.
            Assert.Equal("亲，实习身份，只能看自己的私客哟！", Site.Json(Site.Make<CustomerController>().getList1(Trainee(), "", "有效", 3))["info"]);
        }

        [Fact]
        public void ManagerListsFilterByDeptSearchAndDemand()
        {
            // The account 100002 token is used for the manager lists.
            string token = Site.Token("100002");
            Customer("经理看丙06", phone: "13906060001");
            // The seeded phone serves as the search key, which narrows the result to exactly one
            // row. The price and area bounds surround the seeded 1,200,000 and 90.
            var all = Data(Site.Json(Site.Make<CustomerController>().getManagerList(token, "求购", "3", 1000000, 1500000, 80, 100, "13906060001", -1, 0, 5, 10)));
            Assert.Equal(new[] { "经理看丙06" }, Names(all["list"]));
            // A minimum price of 2,000,000 lies above the seeded 1,200,000, so the name search
            // finds nothing.
            var tooDear = Data(Site.Json(Site.Make<CustomerController>().getManagerList(token, "求购", "", 2000000, 0, 0, 0, "经理看丙06", 0, 0, 0, 0)));
            Assert.Empty(Names(tooDear["list"]));

            var priv = Data(Site.Json(Site.Make<CustomerController>().getManagerList1(token, "", "", 0, 0, 0, 0, "经理看丙06", 2, 1, 0, 0, 0)));
            Assert.Equal(1, priv["recordCount"]);
            var pub = Data(Site.Json(Site.Make<CustomerController>().getManagerList1(token, "", "", 0, 0, 0, 0, "经理看丙06", 2, 1, 0, 0, 1)));
            Assert.Equal(0, pub["recordCount"]);
            // The trainee gets code 100 from the manager list rather than data.
            Assert.Equal(100, Site.Json(Site.Make<CustomerController>().getManagerList1(Trainee(), "", "", 0, 0, 0, 0, "", 0, 0, 0, 0, 1))["code"]);
            Assert.Equal("登录数据有误", Site.Json(Site.Make<CustomerController>().getManagerList1("bad", "", "", 0, 0, 0, 0, "", 0, 0, 0, 0, 0))["info"]);
        }

        [Fact]
        public void DetailCarriesAgeFollowUpsAndHousesAndRelationsCanBeDropped()
        {
            string token = Site.Token();
            int id = Customer("详细丁06");
            Site.Sql("INSERT INTO genjin (kind, objid, emplid, gjid, gjtype, mode, content, houseids) VALUES ('客源', @id, 1, 5, '带看', '电话', '看了一套', '1,-1')", new { id });
            // Links the customer to house 1, so the detail's chrList carries that house's building
            // name.
            int chr = (int)Site.Scalar("INSERT INTO chr (custid, houseid, emplid) VALUES (@id, 1, 1) RETURNING chrid", new { id });

            var own = Data(Site.Json(Site.Make<CustomerController>().getDetail(token, id, 0)));
            var info = (Dictionary<string, object>)own["custinfo"];
            Assert.Equal("详细丁06", info["CustomerName"]);
            // Birth is reported as the current year minus the birth year, as a string, and takes
            // no account of whether the birthday has passed.
            Assert.Equal("" + (System.DateTime.Now.Year - 1990), info["Birth"]);
            // With flag 0 the owner's own view leaves EmplName empty.
            Assert.Equal("", info["EmplName"]);
            // The follow-up list sits under "custInfo", which differs only in case from the
            // customer record "custinfo".
            var gj = Rows(own["custInfo"]).Single();
            // gjInfo joins gjtype and content with a full-width colon.
            Assert.Equal("带看：看了一套", gj["gjInfo"]);
            Assert.Equal(new ArrayList { "1" }, gj["HouseID"]);
            Assert.Equal("示例花园", Rows(own["chrList"]).Single()["BuildName"]);

            string boss = Site.Token("100002");
            Assert.Equal("", ((Dictionary<string, object>)Data(Site.Json(Site.Make<CustomerController>().getDetail(boss, id, 0)))["custinfo"])["CustomerName"]);
            var managed = (Dictionary<string, object>)Data(Site.Json(Site.Make<CustomerController>().getDetail(boss, id, 1)))["custinfo"];
            Assert.Equal("张三", managed["EmplName"]);

            Assert.Equal(0, Site.Json(Site.Make<CustomerController>().delRelation(boss, chr, 0))["code"]);
            Assert.Equal(1L, Site.Scalar("SELECT count(*) FROM chr WHERE chrid = @chr", new { chr }));
            // Only the owner's call removes the chr row.
            Site.Make<CustomerController>().delRelation(token, chr, 0);
            Assert.Equal(0L, Site.Scalar("SELECT count(*) FROM chr WHERE chrid = @chr", new { chr }));
        }

        [Fact]
        public void AreasDistrictsAndSourcesForTheForm()
        {
            string token = Site.Token();
            // The area, district and source lists come from reference data already in the
            // database; the first area is expected to be '锦江区'.
            var areas = Rows(Site.Json(Site.Make<CustomerController>().getAreas(token))["data"]).ToList();
            Assert.Equal("锦江区", areas[0]["AreaName"]);
            var districts = Rows(Site.Json(Site.Make<CustomerController>().getDistrict(token, (int)areas[0]["AreaID"]))["data"]);
            Assert.Contains("春熙路", districts.Select(d => (string)d["DistrictName"]));
            var sources = Site.Json(Site.Make<CustomerController>().customerSource(token));
            // customerSource reports success as code 200, not 0.
            Assert.Equal(200, sources["code"]);
            Assert.Contains("网络", Rows(sources["data"]).Select(s => (string)s["SourceName"]));
            // The bad-token replies are code -1 from getAreas and the login error text from
            // customerSource.
            Assert.Equal(-1, Site.Json(Site.Make<CustomerController>().getAreas("bad"))["code"]);
            Assert.Equal("登录数据有误", Site.Json(Site.Make<CustomerController>().customerSource("bad"))["info"]);
        }

        [Fact]
        public void OnlyTheOwnerTurnsAPrivateCustomerPublic()
        {
            int id = Customer("转公戊06");
            // A non-owner gets code 300, and the customer stays private.
            Assert.Equal(300, Site.Json(Site.Make<CustomerController>().updCusto(Site.Token("100002"), id))["code"]);
            string token = Site.Token();
            // The owner's call returns 0, sets custtype to '公客' and writes a genjin row of type
            // '私转公'.
            Assert.Equal(0, Site.Json(Site.Make<CustomerController>().updCusto(token, id))["code"]);
            Assert.Equal("公客", Site.Scalar("SELECT custtype FROM customer WHERE custid = @id", new { id }));
            Assert.Equal("私转公", Site.Scalar("SELECT gjtype FROM genjin WHERE kind = '客源' AND objid = @id", new { id }));
            // A second call on the now-public customer gets code 400.
            Assert.Equal(400, Site.Json(Site.Make<CustomerController>().updCusto(token, id))["code"]);
        }

        [Fact]
        public void PublicSearchByPhoneNumberOrName()
        {
            string token = Site.Token();
            // The same phone is given to three customers: a public one, the caller's private one
            // and another employee's private one.
            int pub = Customer("公客己06", "公客", 2, "13906060002");
            Customer("私客庚06", "私客", 1, "13906060002");
            Customer("别人私客06", "私客", 2, "13906060002");
            // selcusgkOld matches the phone even when it is typed with spaces, and returns only
            // the public customer.
            var old = Site.Json(Site.Make<CustomerController>().selcusgkOld(token, "139 0606 0002"));
            Assert.Equal(new[] { "公客己06" }, Names(old["data"]));
            // selcusgk returns the caller's private customer first, then the public one, and
            // leaves out the other employee's private customer.
            var now = Names(Site.Json(Site.Make<CustomerController>().selcusgk(token, "13906060002"))["data"]).ToList();
            Assert.Equal(new[] { "私客庚06", "公客己06" }, now);
            // A numeric keyword also matches the customer id.
            Assert.Equal(new[] { "公客己06" }, Names(Site.Json(Site.Make<CustomerController>().selcusgk(token, "" + pub))["data"]));
            // selcusgkOld also matches a fragment of the name.
            Assert.Equal(new[] { "公客己06" }, Names(Site.Json(Site.Make<CustomerController>().selcusgkOld(token, "客己"))["data"]));
            Assert.Equal("亲，请输入你要查询的公客关键信息哟，比如姓名，电话！", Site.Json(Site.Make<CustomerController>().selcusgk(token))["info"]);
            Assert.Equal("亲，实习身份只能查询自己的私客哟！", Site.Json(Site.Make<CustomerController>().selcusgk(Trainee(), "x"))["info"]);
        }
    }
}
