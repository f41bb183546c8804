/*
 * Shapes for online entrustment: the form a visitor submits with a verification code, the stored
 * entrustment detail, the house shown beside it, and the verification-code records. The form uses
 * lower-case names and the detail uses Pascal case for the same ideas, for example entrustname
 * against Name and houseid against HouseID. Flags such as HasCall and IsSale are integers, not
 * bools.
 */
namespace GJL.APP.Domain
{
    /// <summary>
    /// 网上委托（表单提交）
    /// </summary>
    public class EntrustInfo
    {
        public int emplid { get; set; }
        public int houseid { get; set; }
        public string type { get; set; }
        public string entrustname { get; set; }
        public string entrustphone { get; set; }
        public string content { get; set; }
        public string yzm { get; set; }
    }

    /// <summary>
    /// 委托详情
    /// </summary>
    public class EntrustDetail
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Content { get; set; }
        public string Type { get; set; }
        public int HouseID { get; set; }
        public string BuildName { get; set; }
        public string EmplName { get; set; }
        /// <summary>
        /// HasCall reads 0 when its column is NULL, because ToModel leaves unset ints at 0.
        /// </summary>
        public int HasCall { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>
    /// 委托页上的房源
    /// </summary>
    public class FangDetail
    {
        public int HouseID { get; set; }
        public string BuildName { get; set; }
        public int Fang { get; set; }
        public int Ting { get; set; }
        public int Wei { get; set; }
        public decimal Area { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// IsSale is an integer flag and is 0 when the column is NULL.
        /// </summary>
        public int IsSale { get; set; }
        public string EmplName { get; set; }
        public string Phone { get; set; }
    }

    /// <summary>
    /// 验证码短信：手机、类型、验证码、过期时间
    /// </summary>
    public class Reguser
    {
        public string phone { get; set; }
        public string type { get; set; }
        public string yzm { get; set; }
        public string logintime { get; set; }
    }

    /// <summary>
    /// 已发的验证码及其过期时间
    /// </summary>
    public class UserModel
    {
        public string yzm { get; set; }
        /// <summary>
        /// loginTime differs only in letter case from Reguser.logintime.
        /// </summary>
        public string loginTime { get; set; }
    }
}
