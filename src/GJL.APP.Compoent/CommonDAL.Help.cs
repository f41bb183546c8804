/*
 * Account-maintenance writes and the forgot-password flow for an employee row found by account
 * name, each run through tool against the database chosen by city. The three single-column updates
 * clear or set one field and pass back what tool.Execute returns. GetForGetPwdSel shows whom an
 * account belongs to, and GetForGetPwd resets the password only when the supplied ID number
 * matches the stored one.
 */
using System;
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>解除账号绑定的设备</summary>
        public static int delAppBinding(string emplacco, string city)
        {
            return tool.Execute(city, "UPDATE employee SET bid = '' WHERE emplacco = @emplacco", new { emplacco });
        }

        /// <summary>列入黑名单</summary>
        public static int blackedAppBinding(string emplacco, string city)
        {
            return tool.Execute(city, "UPDATE employee SET isblack = 1 WHERE emplacco = @emplacco", new { emplacco });
        }

        /// <summary>清空账号的登录归属地</summary>
        public static int emptyBelongs7(string emplacco, string city)
        {
            return tool.Execute(city, "UPDATE employee SET lastaddr = '' WHERE emplacco = @emplacco", new { emplacco });
        }

        /// <summary>忘记密码：按账号查员工</summary>
        public static IList<EmployeePwd> GetForGetPwdSel(string emplacco, string city)
        {
            return tool.QueryList<EmployeePwd>(city, @"SELECT e.emplacco, e.emplname, d.deptname FROM employee e
                LEFT JOIN department d ON d.deptid = e.deptid WHERE e.emplacco = @emplacco", new { emplacco = emplacco ?? "" });
        }

        /// <summary>忘记密码：身份证号相符时把密码重置为身份证后六位，登录时须修改</summary>
        public static string GetForGetPwd(string emplacco, string idcard, string city)
        {
            idcard = idcard ?? "";
            // Keeps the last six characters, so an ID ending in 12345X yields 12345X; a value of
            // six characters or fewer is used whole.
            string pwd = idcard.Length > 6 ? idcard.Substring(idcard.Length - 6) : idcard;
            // The idcard <> '' condition stops an empty input from matching rows whose stored ID
            // number is empty. The value from Common.pwdMd5 is stored, not the plain six
            // characters.
            int rows = tool.Execute(city, "UPDATE employee SET pwd = @pwd, iscommon = 0, pwdtime = now() WHERE emplacco = @emplacco AND idcard = @idcard AND idcard <> ''",
                new { pwd = Common.pwdMd5(pwd), emplacco = emplacco ?? "", idcard });
            return rows > 0 ? "密码已重置为身份证号后六位" : "账号或身份证号不正确";
        }
    }
}
