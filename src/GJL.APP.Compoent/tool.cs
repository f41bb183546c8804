/*
 * Adds service-layer helpers to the data-access base class: turning a token back into the
 * logged-in Employee, lenient integer parsing, age and month-start dates, and posting a string
 * dictionary as JSON. deSerializerModel reverses serializerModel in the base class by decoding the
 * Base64 text as UTF-8 and then parsing it as Employee JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 业务层工具：token 还原、日期、HTTP 推送；编码与数据库访问继承自 DBUtility.tool
    /// </summary>
    public partial class tool : GJL.APP.DBUtility.tool
    {
        /// <summary>由 token 还原登录员工；token 无效时抛出异常</summary>
        public static Employee deSerializerModel(string token)
        {
            // A malformed Base64 token throws FormatException before any JSON is read.
            string json = Encoding.UTF8.GetString(Convert.FromBase64String(token));
            Employee emp = new JavaScriptSerializer().Deserialize<Employee>(json);
            // The JSON text "null" and an object without a nonzero EmplID are both rejected, so
            // every Employee returned here has a nonzero EmplID.
            if (emp == null || emp.EmplID == 0)
            {
                throw new ArgumentException("token");
            }
            return emp;
        }

        /// <summary>转为整数；不是整数时为 0</summary>
        public static int ToInt(string s)
        {
            int i;
            // TryParse leaves i at 0 on failure, so null, "", "12.5" and values outside the int
            // range all return 0.
            int.TryParse(s, out i);
            return i;
        }

        /// <summary>按生日算的周岁：今年生日未到时少一岁</summary>
        public static int GetAge(string birth)
        {
            DateTime b = Convert.ToDateTime(birth);
            int age = DateTime.Now.Year - b.Year;
            // Example: a June birthday, checked in March thirty years later, starts at age 30;
            // that birthday is still ahead, so the method returns 29. AddYears moves a leap-day
            // birthday to the last day of February in other years.
            return b.AddYears(age) > DateTime.Now ? age - 1 : age;
        }

        /// <summary>本月 1 号</summary>
        public static DateTime getLastMonthDay()
        {
            // The time of day is midnight.
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        }

        /// <summary>以 JSON POST 参数，返回应答正文</summary>
        public static string GetPostJson(string url, Dictionary<string, string> parms)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json; charset=utf-8";
            // The dictionary becomes a flat JSON object with string keys and string values.
            byte[] body = Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(parms));
            using (Stream s = request.GetRequestStream())
            {
                s.Write(body, 0, body.Length);
            }
            // GetResponse throws WebException on error status codes. The body is decoded as UTF-8
            // whatever charset the server declares.
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
