/*
 * Handles account login, device binding, the gesture password, password change and a few lookups
 * for the client app. Passwords and gesture passwords are stored as the uppercase hex MD5 produced
 * by pwdMd5, and every comparison hashes the input the same way. Login and CheckLogin read the raw
 * employee row through getEmployeeRow to run their checks, then return the mapped employee from
 * GetToken, which reads the row again by account with the shared EmployeeSql projection.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ApiModel;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 登录、密码、版本等公共业务
    /// </summary>
    public partial class Common
    {
        /// <summary>
        /// This is read once, when the type is initialised; ConfigurationManager yields null if the
        /// key is missing.
        /// </summary>
        public static string examurl = ConfigurationManager.AppSettings["innerDomain"];

        /// <summary>
        /// The trailing space lets callers append a WHERE clause directly; positionname is selected
        /// twice so the model can also fill pname.
        /// </summary>
        const string EmployeeSql = @"SELECT e.emplid, e.emplacco, e.emplname, e.deptid, d.deptname, d.depttype, e.dutyname,
            e.positionname, e.positionname AS pname, e.phone, e.statu, e.accostatu, e.iscommon, e.xin, e.esf, e.customer,
            e.xincustomer, e.yylb, e.customertop, e.showjgf
            FROM employee e LEFT JOIN department d ON d.deptid = e.deptid ";

        /// <summary>三次 MD5 之一：大写十六进制</summary>
        public static string pwdMd5(string str)
        {
            // The string is hashed as UTF-8 bytes, and null hashes as "". BitConverter gives pairs
            // like "0A-1F", so removing the dashes leaves 32 uppercase hex characters. Stored
            // hashes must match this case exactly.
            using (var md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? ""));
                return BitConverter.ToString(hash).Replace("-", "");
            }
        }

        static DataRow getEmployeeRow(string emplacco, string city)
        {
            // If several rows share an account, only the first returned row is used.
            DataTable dt = tool.Query(city, "SELECT * FROM employee WHERE emplacco = @emplacco", new { emplacco });
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        /// <summary>
        /// 登录：1 成功，0 用户名或密码错误，-1 已绑定其他设备，-2 黑名单，-3 停用，-5 今天没有打考勤
        /// </summary>
        public static Employee Login(string uid, string pwd, string ip, string bid, out int result, string city, string addr)
        {
            DataRow row = getEmployeeRow(uid, city);
            // An unknown account and a wrong password both give 0, so the caller cannot tell them
            // apart.
            if (row == null || (string)row["pwd"] != pwdMd5(pwd))
            {
                result = 0;
                return new Employee();
            }
            int emplid = (int)row["emplid"];
            string bound = (string)row["bid"];
            // Blacklist beats '停用', which beats a device mismatch, which beats missing attendance.
            // A device mismatch is raised only when both the incoming and the stored bid are
            // non-empty.
            if ((int)row["isblack"] == 1)
                result = -2;
            else if ((string)row["accostatu"] == "停用")
                result = -3;
            else if (!string.IsNullOrEmpty(bid) && !string.IsNullOrEmpty(bound) && bound != bid)
                result = -1;
            else if (CommonDAL.Iskaoqin(emplid.ToString(), city) == "0")
                result = -5;
            else
                result = 1;
            // A -5 login is still recorded, like a success.
            if (result == 1 || result == -5)
            {
                // The device id is written only when the stored bid is '', so the first device to
                // log in becomes the bound one.
                tool.Execute(city, "UPDATE employee SET lastip = @ip, lastaddr = @addr, bid = CASE WHEN bid = '' THEN @bid ELSE bid END WHERE emplid = @emplid",
                    new { ip = ip ?? "", addr = addr ?? "", bid = bid ?? "", emplid });
            }
            // Every outcome except 0 returns the full employee record read by account.
            return GetToken(city, uid, ip);
        }

        /// <summary>按账号重新读取员工信息</summary>
        public static Employee GetToken(string data, string emplacco, string ip)
        {
            Employee emp = tool.QueryModel<Employee>(data, EmployeeSql + "WHERE e.emplacco = @emplacco", new { emplacco });
            // When the account matches no row, an empty Employee is returned instead of null.
            return emp ?? new Employee();
        }

        /// <summary>检查绑定与黑名单：code -1 已绑定其他设备，-2 黑名单</summary>
        public static Employee CheckLogin(string username, string uid, string kind, string data, out int code)
        {
            // code stays 0 both for an unknown account and for one that passes, so callers have to
            // look at the returned Employee to tell the two apart.
            code = 0;
            DataRow row = getEmployeeRow(username, data);
            if (row == null)
            {
                return new Employee();
            }
            if ((int)row["isblack"] == 1)
                code = -2;
            else if (!string.IsNullOrEmpty(uid) && !string.IsNullOrEmpty((string)row["bid"]) && (string)row["bid"] != uid)
                code = -1;
            return GetToken(data, username, "");
        }

        /// <summary>手势密码：首次设置，以后校验</summary>
        public static void CheckHandPwd(string emplid, string handpwd, string city, out string hintinfo)
        {
            hintinfo = "";
            // Scalar returns null only when no row matches. A stored '' means no gesture is set
            // yet, so the first call stores its hash and leaves hintinfo empty.
            object saved = tool.Scalar(city, "SELECT handpwd FROM employee WHERE emplid = @emplid", new { emplid = Convert.ToInt32(emplid) });
            if (saved == null)
            {
                hintinfo = "用户不存在";
            }
            else if ((string)saved == "")
            {
                tool.Execute(city, "UPDATE employee SET handpwd = @handpwd WHERE emplid = @emplid", new { handpwd = pwdMd5(handpwd), emplid = Convert.ToInt32(emplid) });
            }
            else if ((string)saved != pwdMd5(handpwd))
            {
                hintinfo = "手势密码错误";
            }
        }

        /// <summary>修改密码，成功返回空串</summary>
        public static string UpdPwd(int emplid, string ypwd, string pwd, string data, int iscommon)
        {
            // The old password is checked inside the WHERE clause, so a wrong old password updates
            // no row and returns the message. A successful change always sets iscommon to 2.
            int rows = tool.Execute(data, "UPDATE employee SET pwd = @pwd, iscommon = 2, pwdtime = now() WHERE emplid = @emplid AND pwd = @ypwd",
                new { pwd = pwdMd5(pwd), emplid, ypwd = pwdMd5(ypwd) });
            return rows > 0 ? "" : "原密码错误";
        }

        /// <summary>启动时弹出的未读通知</summary>
        public static IList<NewsInfo> GetNotice(string token)
        {
            // The token is deserialised into an Employee whose data value selects the database for
            // the query.
            Employee emp = tool.deSerializerModel(token);
            return tool.QueryList<NewsInfo>(emp.data, "SELECT id, title, content, url, addtime FROM notice WHERE isstart = 1 AND isshow = 0 AND emplid = @emplid ORDER BY addtime DESC",
                new { emplid = emp.EmplID });
        }

        /// <summary>是否已通过入职考试（主库）</summary>
        public static string CheckIsPassExam(string emplacco, string emplname)
        {
            // Both the account and the name must match a row for "1".
            object n = tool.Scalar(null, "SELECT count(*) FROM exampass WHERE emplacco = @emplacco AND emplname = @emplname", new { emplacco, emplname });
            return Convert.ToInt32(n) > 0 ? "1" : "0";
        }

        /// <summary>新房报备待确认数</summary>
        public static int GetBBDQRNum(string emplid, string data)
        {
            return Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM xf_baobei WHERE emplid = @emplid AND statu = '待确认'", new { emplid = Convert.ToInt32(emplid) }));
        }

        /// <summary>公司的版本标识（如 ZSHZ）</summary>
        public static string Getversion(string city)
        {
            return CommonDAL.getCompanyInfo("版本", city);
        }

        /// <summary>我的房源、客源和最近跟进</summary>
        public static IList<MyDetail> GetMyDetail(int emplid, string type, string isZP, string data, int kind, out IList<Housrces_ZC> houses, out IList<TouristsList_ZC> tourists, out string count)
        {
            // Only rows with statu '有效' are listed, newest first.
            houses = tool.QueryList<Housrces_ZC>(data, @"SELECT h.houseid, b.buildname, h.fang, h.ting, h.area, h.price, h.addtime
                FROM house h JOIN build b ON b.buildid = h.buildid WHERE h.emplid = @emplid AND h.statu = '有效' ORDER BY h.addtime DESC", new { emplid });
            tourists = tool.QueryList<TouristsList_ZC>(data, @"SELECT custid, custname, phone, addtime FROM customer
                WHERE emplid = @emplid AND statu = '有效' ORDER BY addtime DESC", new { emplid });
            // type "customer" reports the customer count; any other type reports the house count.
            count = type == "customer" ? tourists.Count.ToString() : houses.Count.ToString();
            // The LEFT JOIN leaves max(addtime) NULL when there are no follow-ups; te then becomes
            // "" further down. An unknown employee yields a new MyDetail filled only with the
            // counts.
            MyDetail detail = tool.QueryModel<MyDetail>(data, @"SELECT e.positionname, to_char(max(g.addtime), 'YYYY-MM-DD HH24:MI') AS te
                FROM employee e LEFT JOIN genjin g ON g.emplid = e.emplid WHERE e.emplid = @emplid GROUP BY e.positionname", new { emplid }) ?? new MyDetail();
            detail.houseNum = houses.Count;
            detail.customerNum = tourists.Count;
            detail.myTotal = houses.Count + tourists.Count;
            detail.te = detail.te ?? "";
            return new List<MyDetail> { detail };
        }
    }
}
