/*
 * Sends an app push message by posting form fields to a URL read from application settings.
 */
using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Text;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 极光推送：按别名（员工编号）推送报备消息
    /// </summary>
    public class JPushSend
    {
        /// <summary>
        /// The value is read once when the type initializes, and it is null when the setting is
        /// absent.
        /// </summary>
        public static string jpushUrl = ConfigurationManager.AppSettings["jpushUrl"];

        /// <summary>推送 message 给 alias；reportId、step、type 随消息带给 App</summary>
        public static string SendMsg(string message, string alias, int reportId, string data, string step, string type)
        {
            using (var client = new WebClient())
            {
                var form = new NameValueCollection
                {
                    { "message", message }, { "alias", alias }, { "reportId", reportId.ToString() },
                    { "data", data }, { "step", step }, { "type", type }
                };
                // UploadValues posts the fields form-encoded and throws WebException on failure;
                // the response bytes are decoded as UTF-8 and returned.
                return Encoding.UTF8.GetString(client.UploadValues(jpushUrl, form));
            }
        }
    }
}
