/*
 * Runs two publishing actions against a fake portal and expects code 100 even when the reply's
 * message is text or an empty object. A listener on port 8091 is set as the default web proxy, so
 * outgoing requests reach it and get the canned replies in order.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Mvc;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    /// <summary>Listings sent to the Anjuke / 58 portals.</summary>
    public class Yijianfabu_BELVITOTests
    {
        /// <summary>
        /// Calls the named public action with a null for every parameter and reads its result
        /// through Site.Json.
        /// </summary>
        static Dictionary<string, object> Publish(string action)
        {
            var m = typeof(Yijianfabu_BELVITOController).GetMethod(action);
            return Site.Json((ActionResult)m.Invoke(Site.Make<Yijianfabu_BELVITOController>(), new object[m.GetParameters().Length]));
        }

        [Fact]
        public void APortalReplyWithoutTheMessagesNumberIsAnswered()
        {
            // a portal reached as the portals are, through the proxy, whose message is text or lacks the number
            var portal = new HttpListener();
            portal.Prefixes.Add("http://*:8091/");
            portal.Start();
            new Thread(() =>
            {
                try
                {
                    // One reply per request: Yijian_Add gets the text message, Yijian_58 the empty
                    // object; exceptions, including any after the listener closes, are swallowed.
                    foreach (string reply in new[] { "{\"message\":\"房源已提交\"}", "{\"message\":{}}" })
                    {
                        var c = portal.GetContext();
                        byte[] b = Encoding.UTF8.GetBytes(reply);
                        c.Response.OutputStream.Write(b, 0, b.Length);
                        c.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            // The default proxy is static, so it is saved here and restored in finally.
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:8091/");
            try
            {
                Assert.Equal(100, Publish("Yijian_Add")["code"]);
                Assert.Equal(100, Publish("Yijian_58")["code"]);
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
                portal.Close();
            }
        }
    }
}
