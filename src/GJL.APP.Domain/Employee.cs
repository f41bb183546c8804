/*
 * Describes the logged-in employee: identity, department and post, permission and count fields,
 * company details and the city database parameter. The whole object is serialized to JSON and
 * Base64-encoded as the token, so every property here is carried inside the token.
 * deSerializerModel restores it and rejects it unless EmplID is nonzero.
 */
namespace GJL.APP.Domain
{
    /// <summary>
    /// 登录员工，序列化后即 token
    /// </summary>
    public class Employee
    {
        /// <summary>
        /// Must be nonzero for deSerializerModel to accept a token.
        /// </summary>
        public int EmplID { get; set; }
        public string EmplAcco { get; set; }
        public string EmplName { get; set; }
        public int DeptID { get; set; }
        public string DeptName { get; set; }
        public string DeptType { get; set; }
        public string DutyName { get; set; }
        public string PositionName { get; set; }
        public string pname { get; set; }
        public string Phone { get; set; }
        public string Statu { get; set; }
        public string AccoStatu { get; set; }
        public int iscommon { get; set; }
        public int xin { get; set; }
        public int esf { get; set; }
        public int customer { get; set; }
        public int xinCustomer { get; set; }
        public int yylb { get; set; }
        public int xinCount { get; set; }
        public int businessCount { get; set; }
        public int CustomerTop { get; set; }
        public string ShowJGF { get; set; }
        public string head { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// Shares its name with the city parameter the query helpers take; when it holds a
        /// ParasEncrypt string, it selects this employee's database.
        /// </summary>
        public string data { get; set; }
        public string dbname { get; set; }
        public string Ftp { get; set; }
        public string LocalPath { get; set; }
        public int DataBaseID { get; set; }
        public string CompanyShortName { get; set; }
        public string CompanyTel { get; set; }
        public string logintime { get; set; }
    }
}
