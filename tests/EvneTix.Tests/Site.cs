/*
 * Runs controllers outside a web host and gives tests the database and the calls recorded by the
 * helper on port 8090. Make attaches a controller to a FakeContext whose request answers every
 * lookup from one form collection. Token logs in through SettingController and returns the token
 * the action tests pass on. Sql and Scalar run statements against the database described by the
 * URL-decoded City value. Standin starts the helper process when needed, and Sent reads back the
 * JSON lines it logs. All tests share one database, so the assembly attribute makes them run one
 * at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Script.Serialization;
using EvneTix.Controllers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvneTix.Tests
{
    /// <summary>
    /// Runs actions in-process as MVC would: a small fake HttpContext, the real database
    /// (prepared by test.sh) and the token from the real login path.
    /// </summary>
    public static class Site
    {
        static Site()
        {
            // System.Web, once it reads its own settings (HttpUtility.UrlEncode does), makes Mono
            // serve AppSettings from a hosted site's Web.config. Outside a host, keep the test's.
            var system = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            // Saved before the call below replaces it and restored right after. A static
            // constructor runs once per AppDomain, so this swap happens once for all tests.
            object own = system.GetValue(null);
            HttpUtility.UrlEncode(" ");
            system.SetValue(null, own);
        }

        /// <summary>The login's picture folder (local): the test's own, never /img at the root.</summary>
        public static readonly string Img = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "img");

        /// <summary>
        /// Login receives it URL-encoded, exactly as written here; Sql and Scalar decode it first.
        /// Other tests build a second city by replacing a substring of it.
        /// </summary>
        public const string City = "%7b%22dataSource%22%3a%22%22%2c%22uid%22%3a%22%22%2c%22pwd%22%3a%22%22%2c%22database%22%3a%22remy%22%7d";

        /// <summary>
        /// Each call builds a new FakeContext, so two controllers never share session, cookies or
        /// response text. The route value is the type name without Controller, e.g. HYController
        /// gives HY. A null form becomes an empty collection, so request lookups return null
        /// instead of throwing.
        /// </summary>
        public static T Make<T>(NameValueCollection form = null) where T : Controller, new()
        {
            var controller = new T();
            var routes = new RouteData();
            routes.Values["controller"] = typeof(T).Name.Replace("Controller", "");
            controller.ControllerContext = new ControllerContext(new FakeContext(form ?? new NameValueCollection()), routes, controller);
            return controller;
        }

        /// <summary>Logs in as the seeded employee (account 100001 unless given) and returns the token.</summary>
        public static string Token(string account = "100001")
        {
            // Runs on every call, before the login; it inserts nothing when no employee has that
            // account.
            Sql("INSERT INTO kaoqin (emplid) SELECT emplid FROM employee WHERE emplacco = @a", new { a = account });
            var r = Json(Make<SettingController>().Login(account, "abc123", "", City, Img, "img"));
            // A failed login fails the calling test here, before any test-specific assertion runs.
            Assert.Equal(200, r["code"]);
            return (string)((Dictionary<string, object>)r["data"])["Token"];
        }

        /// <summary>The JsonResult's data as the phone app reads it.</summary>
        public static Dictionary<string, object> Json(ActionResult result)
        {
            // The length limit is raised so large lists are not cut off by the serializer's
            // default maximum.
            var s = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
            // The JSON round trip turns anonymous objects and models into nested Dictionary and
            // ArrayList values with boxed numbers. That is why tests compare codes with the int
            // 200 and cast arrays to ArrayList.
            return s.Deserialize<Dictionary<string, object>>(s.Serialize(((JsonResult)result).Data));
        }

        /// <summary>
        /// The stand-in services (stubs/standin.py) on 127.0.0.1:8090, as Web.config names them;
        /// started here unless one runs already. Returns the lines it recorded for a path.
        /// </summary>
        public static List<Dictionary<string, object>> Sent(string path)
        {
            // The log sits in a stubs folder next to src; a missing file yields an empty list.
            string log = Path.Combine(FakeServer.Root, "../stubs/standin.log");
            var list = new List<Dictionary<string, object>>();
            if (!File.Exists(log)) return list;
            // FileShare.ReadWrite keeps the open from failing while another process has the file
            // open for writing.
            using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Each line must be one JSON object with a path key, or the lookup throws
                    // KeyNotFoundException. Only exact path matches are kept, in file order.
                    var record = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(line);
                    if ((string)record["path"] == path) list.Add(record);
                }
            }
            return list;
        }

        public static void Standin()
        {
            try
            {
                new System.Net.Sockets.TcpClient("127.0.0.1", 8090).Close();
                return;
            }
            catch (System.Net.Sockets.SocketException) { }
            // python3 is resolved from PATH; the started process is neither awaited nor stopped
            // here.
            var start = new System.Diagnostics.ProcessStartInfo("python3", "\"" + Path.Combine(FakeServer.Root, "../stubs/standin.py") + "\" 8090") { UseShellExecute = false };
            System.Diagnostics.Process.Start(start);
            for (int i = 0; i < 50; i++)
            {
                System.Threading.Thread.Sleep(100);
                try { new System.Net.Sockets.TcpClient("127.0.0.1", 8090).Close(); return; }
                catch (System.Net.Sockets.SocketException) { }
            }
        }

        public static int Sql(string sql, object paras = null)
        {
            return GJL.APP.DBUtility.tool.Execute(HttpUtility.UrlDecode(City), sql, paras);
        }

        /// <summary>
        /// The result comes back boxed, so callers cast to the column's type: int for RETURNING
        /// ids, long for count(*), string for text.
        /// </summary>
        public static object Scalar(string sql, object paras = null)
        {
            return GJL.APP.DBUtility.tool.Scalar(HttpUtility.UrlDecode(City), sql, paras);
        }
    }

    /// <summary>
    /// Each instance owns its own request, response, session, server and Items. Any other
    /// HttpContextBase member keeps the base behaviour, which throws NotImplementedException.
    /// </summary>
    public class FakeContext : HttpContextBase
    {
        readonly FakeRequest request;
        readonly FakeResponse response = new FakeResponse();
        readonly FakeSession session = new FakeSession();
        readonly FakeServer server = new FakeServer();
        readonly Hashtable items = new Hashtable();

        public FakeContext(NameValueCollection form) { request = new FakeRequest(form); }
        public override HttpRequestBase Request { get { return request; } }
        public override HttpResponseBase Response { get { return response; } }
        public override HttpSessionStateBase Session { get { return session; } }
        public override HttpServerUtilityBase Server { get { return server; } }
        public override IDictionary Items { get { return items; } }
    }

    /// <summary>
    /// The indexer, Form, QueryString and Params all read one collection, so a value passed to Make
    /// is found however the action asks for it. Every request looks like a local POST.
    /// </summary>
    public class FakeRequest : HttpRequestBase
    {
        readonly NameValueCollection form;
        readonly HttpCookieCollection cookies = new HttpCookieCollection();
        public FakeRequest(NameValueCollection form) { this.form = form; }
        public override string this[string key] { get { return form[key]; } }
        public override NameValueCollection Form { get { return form; } }
        public override NameValueCollection QueryString { get { return form; } }
        public override NameValueCollection Params { get { return form; } }
        public override HttpCookieCollection Cookies { get { return cookies; } }
        public override string UserHostAddress { get { return "127.0.0.1"; } }
        public override string HttpMethod { get { return "POST"; } }
        public override Uri Url { get { return new Uri("http://127.0.0.1:8080/"); } }
    }

    /// <summary>
    /// Write and Output both go to Written, so text an action writes directly can be read back from
    /// that field.
    /// </summary>
    public class FakeResponse : HttpResponseBase
    {
        readonly HttpCookieCollection cookies = new HttpCookieCollection();
        public readonly StringWriter Written = new StringWriter();
        public override HttpCookieCollection Cookies { get { return cookies; } }
        public override void Write(string s) { Written.Write(s); }
        public override TextWriter Output { get { return Written; } }
    }

    public class FakeSession : HttpSessionStateBase
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public override object this[string name]
        {
            // A key that was never set reads as null instead of throwing; setting a key overwrites
            // its value.
            get { object v; return values.TryGetValue(name, out v) ? v : null; }
            set { values[name] = value; }
        }
    }

    /// <summary>The site's files: MapPath resolves under src/.</summary>
    public class FakeServer : HttpServerUtilityBase
    {
        /// <summary>
        /// Resolved once by climbing five folders from the test binaries and entering src, so it
        /// depends on where the build puts the test assembly.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../src"));
        public override string MapPath(string path)
        {
            // Leading ~, / and \ are stripped and backslashes become slashes, e.g. ~/img/a.jpg
            // maps to Root/img/a.jpg.
            return Path.Combine(Root, path.TrimStart('~', '/', '\\').Replace('\\', '/'));
        }
    }
}
