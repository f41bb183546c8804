/*
 * Data shapes for the personal center: favorited houses with their first-survey status, the
 * first-survey check result, and follow-up tasks. GenjinRenwuModel and ZCGenjinRenwuModel have the
 * same fields except the key, named id in one and GJId in the other.
 */
namespace GJL.APP.Domain
{
    /// <summary>收藏的房源；isCanSK 首勘状态：0 可首勘，1 已过首勘时间或房源无效，2 他人已首勘或本人房源，3 本人已首勘</summary>
    public class RobSkHouse
    {
        public int HouseID { get; set; }
        /// <summary>
        /// BuildID is a string here though other models hold it as int, so ConvertModelToModel
        /// skips it between them, string and int not being assignable to each other.
        /// </summary>
        public string BuildID { get; set; }
        public string BuildName { get; set; }
        public string DutyName { get; set; }
        public string Price { get; set; }
        public string PriceDW { get; set; }
        public string maxPage { get; set; }
        public int isCanSK { get; set; }
    }

    /// <summary>首勘检查：num 0 可首勘，-2 他人已首勘，-3 本人已首勘，-4 已过首勘时间，-5 房源无效，-6 本人房源</summary>
    public class SkHelperNew
    {
        /// <summary>
        /// Every refusal code in the summary is negative, so num &lt; 0 alone tells a refusal from
        /// the 0 that allows the survey.
        /// </summary>
        public int num { get; set; }
    }

    /// <summary>跟进任务（个人中心列表）：kind 1 房源 2 客源，name 楼盘或客户名，s1/s2 室/厅，dzname 房号</summary>
    public class GenjinRenwuModel
    {
        public int id { get; set; }
        public int RwMode { get; set; }
        public string Memo { get; set; }
        public string ToTime { get; set; }
        public string Creater { get; set; }
        public string CreateTime { get; set; }
        public string name { get; set; }
        public string s1 { get; set; }
        public string s2 { get; set; }
        public int kind { get; set; }
        public string dzname { get; set; }
        public string DealType { get; set; }
    }

    public class ZCGenjinRenwuModel
    {
        public int GJId { get; set; }
        public int RwMode { get; set; }
        public string Memo { get; set; }
        public string ToTime { get; set; }
        public string Creater { get; set; }
        public string CreateTime { get; set; }
        public string name { get; set; }
        public string s1 { get; set; }
        public string s2 { get; set; }
        public int kind { get; set; }
        public string dzname { get; set; }
        public string DealType { get; set; }
    }
}
