/*
 * Finds the employee for an in-app web page from either a token or a city-type argument. The
 * decoded Employee is returned only when its id matches emplid and its token is the one stored by
 * addToken.
 */
using System;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>
        /// H5 页由 App 打开时的登录。第二个参数是 token 时，须是该员工最近一次登录所得；是城市参数时，
        /// 取该员工登录时保存的 token（见 addToken）。都不成立时为空的 Employee
        /// </summary>
        public static Employee getToken(int emplid, string data)
        {
            try
            {
                // A value starting with { or its URL-encoded form %7b is taken as the city
                // argument.
                bool isCity = data.StartsWith("{") || data.StartsWith("%7b", StringComparison.OrdinalIgnoreCase);
                string token = isCity ? (string)tool.Scalar(data, "SELECT token FROM apptoken WHERE emplid = @emplid", new { emplid }) : data;
                Employee emp = tool.deSerializerModel(token);
                // The check runs against emp.data from the decoded token. Any failure in the
                // lookup or the decoding falls to the catch, which returns an empty Employee.
                object n = tool.Scalar(emp.data, "SELECT count(*) FROM apptoken WHERE emplid = @emplid AND token = @token", new { emplid, token });
                return emp.EmplID == emplid && Convert.ToInt32(n) > 0 ? emp : new Employee();
            }
            catch (Exception)
            {
                return new Employee();
            }
        }
    }
}
