/*
 * Helpers for the dual-call service: settings read from appSettings, a signature over account, key
 * and time, a generic HTTP call and a trace writer. GenerateDGT hands back through ts the
 * timestamp its signature was built from, so both must go into the same request.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 双拨（号盾）：接口地址、账号、签名、HTTP 请求与调试日志
    /// </summary>
    public partial class CommonTool
    {
        /// <summary>
        /// These static fields load when CommonTool is first used; a missing key leaves the field
        /// null.
        /// </summary>
        public static string callhaodunurl = ConfigurationManager.AppSettings["callhaodunurl"];

        public static string haodunId = ConfigurationManager.AppSettings["haodunId"];

        public static string haodunKey = ConfigurationManager.AppSettings["haodunKey"];

        /// <summary>号盾签名：MD5(账号 + 密钥 + 时间戳)，小写十六进制；ts 带回所用的时间戳（毫秒）</summary>
        public static string GenerateDGT(ref string ts)
        {
            // Milliseconds since the Unix epoch in UTC; 1.5 seconds after the epoch gives "1500".
            ts = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
            return Common.pwdMd5(haodunId + haodunKey + ts).ToLower();
        }

        /// <summary>发送 HTTP 请求，返回应答正文</summary>
        public static string SendRequest(string contentType, string method, string url, string body, Dictionary<string, string> headers)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method.ToUpper();
            request.ContentType = contentType;
            foreach (var h in headers)
            {
                // Accept has to be set through the property because HttpWebRequest rejects it in
                // Headers; other names are set directly.
                if (h.Key == "Accept") request.Accept = h.Value;
                else request.Headers[h.Key] = h.Value;
            }
            // A null or empty body opens no request stream, as for a GET.
            if (!string.IsNullOrEmpty(body))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                using (Stream s = request.GetRequestStream())
                {
                    s.Write(bytes, 0, bytes.Length);
                }
            }
            // GetResponse throws WebException on error status codes, so failed replies come back
            // as exceptions rather than text.
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>调试日志</summary>
        public static void Debug(string title, string message)
        {
            // Title and message are joined with no separator.
            Trace.WriteLine(title + message);
        }
    }
}
