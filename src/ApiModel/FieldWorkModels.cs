/*
 * Shapes for field work: contracts, certificate records, store visits, booking detail, the daily
 * log counts with house and customer follow-ups, and two listing payloads for Anjuke and 58同城.
 * Apart from the ids and the log counts, nearly every field is a string, including values that
 * look numeric or date-like. YyxqModel adds a list of strings and an int HouseID beside a HouseNo
 * string. The two listing payloads use lower-case, snake_case and pinyin member names, unlike the
 * rest of the file.
 */
using System.Collections.Generic;

namespace ApiModel
{
    /// <summary>合同</summary>
    public class ContractModel
    {
        /// <summary>
        /// ID is the integer key, and ContractNo, the parties and SignDate are all strings, each
        /// null by default.
        /// </summary>
        public int ID { get; set; }
        public string ContractNo { get; set; }
        public string Address { get; set; }
        public string Buyer { get; set; }
        public string Seller { get; set; }
        public string SignDate { get; set; }
    }

    /// <summary>券证记录</summary>
    public class QzrzjlModel
    {
        public int ID { get; set; }
        public string EmplName { get; set; }
        /// <summary>
        /// Chaozuoxiangmu, Buy, Sell and Wydz are free strings, and the record holds no id linking
        /// it to a ContractModel.
        /// </summary>
        public string Chaozuoxiangmu { get; set; }
        public string Buy { get; set; }
        public string Sell { get; set; }
        public string Wydz { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>巡店</summary>
    public class App_XundianModel
    {
        public int ID { get; set; }
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        /// <summary>
        /// MdID and MdName come as a pair, as do EmplID and EmplName; the ids are ints while the
        /// names are text.
        /// </summary>
        public int MdID { get; set; }
        public string MdName { get; set; }
        public string More { get; set; }
        /// <summary>
        /// Jingdu and Weidu are strings, so any numeric use of them needs a parse that copes with
        /// null, empty or malformed text.
        /// </summary>
        public string Jingdu { get; set; }
        public string Weidu { get; set; }
        public string Dizhi { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>预约详情</summary>
    public class YyxqModel
    {
        public int ID { get; set; }
        public string CustName { get; set; }
        public string CustPhone { get; set; }
        /// <summary>
        /// HouseID is the integer key and HouseNo a separate string, and both are set
        /// independently.
        /// </summary>
        public int HouseID { get; set; }
        public string HouseNo { get; set; }
        public string houseInfo { get; set; }
        /// <summary>
        /// bookMoney is a string, so it must be parsed before any arithmetic and may be null.
        /// </summary>
        public string bookMoney { get; set; }
        public string Type { get; set; }
        public string Memo { get; set; }
        public string OrderDate { get; set; }
        /// <summary>
        /// OrderDate, OrderTimeStart and OrderTimeEnd are three separate strings; nothing here
        /// checks that the end comes after the start.
        /// </summary>
        public string OrderTimeStart { get; set; }
        public string OrderTimeEnd { get; set; }
        public string Statu { get; set; }
        public string AuditMemo { get; set; }
        public string EmplName { get; set; }
        public string telhide { get; set; }
        /// <summary>
        /// Strs is not created by any constructor, so it stays null until assigned, and readers
        /// must check for null before iterating.
        /// </summary>
        public List<string> Strs { get; set; }
    }

    /// <summary>今日日志：房客源与跟进数</summary>
    public class Rizhi_ZC_1
    {
        public string EmpName { get; set; }
        public string EmpDept { get; set; }
        /// <summary>
        /// Three integer counts, each 0 by default, so a day with nothing recorded reads as zero
        /// rather than as missing.
        /// </summary>
        public int HouseNum { get; set; }
        public int CustomerNum { get; set; }
        public int GenjinNum { get; set; }
    }

    /// <summary>今日房源跟进</summary>
    public class Rizhi_ZC_2
    {
        /// <summary>
        /// Rizhi_ZC_2 and Rizhi_ZC_3 share Content and AddTime and differ only in their key and
        /// name: HouseID with BuildName here, CustID with CustName in the next type.
        /// </summary>
        public int HouseID { get; set; }
        public string BuildName { get; set; }
        public string Content { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>今日客源跟进</summary>
    public class Rizhi_ZC_3
    {
        public int CustID { get; set; }
        public string CustName { get; set; }
        public string Content { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>安居客发布</summary>
    public class Anjuke_Model
    {
        /// <summary>
        /// Every field in this payload is a string, including area, price, floor and year, so
        /// whoever fills it must format numbers as text.
        /// </summary>
        public string broker_id { get; set; }
        public string comm_id { get; set; }
        public string userDefined { get; set; }
        public string trade_type { get; set; }
        public string area { get; set; }
        public string rooms { get; set; }
        public string price { get; set; }
        public string floor { get; set; }
        public string year { get; set; }
        public string fitment { get; set; }
        public string style { get; set; }
        public string exposure { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string for_lease { get; set; }
        public string equipment { get; set; }
        public string houseCard { get; set; }
        /// <summary>
        /// The rent and share fields from here down are plain strings as well, and a fresh instance
        /// leaves each one null.
        /// </summary>
        public string rent_deposit_and_cycle { get; set; }
        public string share_rent { get; set; }
        public string stype { get; set; }
        public string shareType { get; set; }
        public string shareSex { get; set; }
        public string rentType { get; set; }
        public string propTags { get; set; }
    }

    /// <summary>58同城发布</summary>
    public class _58TongchengModel
    {
        /// <summary>
        /// Every member of this payload is a string, including MinPrice, area and Floor, with null
        /// as every default.
        /// </summary>
        public string cate_id { get; set; }
        public string local_id { get; set; }
        public string content { get; set; }
        public string pic { get; set; }
        public string MinPrice { get; set; }
        public string huxingshi { get; set; }
        public string huxingting { get; set; }
        public string huxingwei { get; set; }
        public string jushishuru { get; set; }
        public string area { get; set; }
        public string taoneimianji { get; set; }
        public string xiaoqu { get; set; }
        public string goblianxiren { get; set; }
        public string Floor { get; set; }
        public string zonglouceng { get; set; }
        public string dingceng { get; set; }
        public string yijuhuaguanggao { get; set; }
        public string fangyuantese { get; set; }
        public string peitaosheshi { get; set; }
        public string chanquannianxian { get; set; }
        public string chanquan { get; set; }
        public string type { get; set; }
        public string jianzhuniandai { get; set; }
        public string jianzhujiegou { get; set; }
        public string buildingera { get; set; }
        public string dizhi { get; set; }
        public string ObjectType { get; set; }
        public string FitType { get; set; }
        public string Toward { get; set; }
        /// <summary>
        /// pic, picdesc1 and pictag are single strings, not lists.
        /// </summary>
        public string picdesc1 { get; set; }
        public string pictag { get; set; }
        public string bianhao { get; set; }
        public string yezhuxintai { get; set; }
        public string peitao { get; set; }
        public string fuwujieshao { get; set; }
    }
}
