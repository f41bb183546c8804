/*
 * Data shapes for house and customer details with their follow-up records. HouseInfo and
 * CustomerInfo are flat rows, holding the house or customer fields and one follow-up in the same
 * object, while HouseInfo_ZC and CusInfo_ZC hold the details once, with follow-ups nested in
 * listgj as Follow_ZC or CusFollow_ZC. Several matching fields change name case or type between
 * the two shapes, so converting takes more than copying same-named properties. CusInfo lists
 * customers linked to a house.
 */
using System.Collections.Generic;

namespace GJL.APP.Domain
{
    /// <summary>房源详情：第一行为房源，其后每行一条跟进（gj 开头的字段）</summary>
    public class HouseInfo
    {
        public string buildName { get; set; }
        public string houseNo { get; set; }
        public string adress1 { get; set; }
        public string createTime { get; set; }
        public string saleTotal { get; set; }
        public string rentTotal { get; set; }
        public string fangFlat { get; set; }
        public string builtArea { get; set; }
        public string innerArea { get; set; }
        public string houseZX { get; set; }
        public string isKey { get; set; }
        public string keyDept { get; set; }
        /// <summary>
        /// keyPhone differs only in case from KeyPhone on HouseInfo_ZC, so a case-sensitive
        /// same-name copy misses it.
        /// </summary>
        public string keyPhone { get; set; }
        public string lcname { get; set; }
        public string emplName { get; set; }
        public string emplPhone { get; set; }
        public string houseTZ { get; set; }
        public string houseCX { get; set; }
        /// <summary>
        /// A single string here but a string array on HouseInfo_ZC, so ConvertModelToModel skips
        /// it, string not being assignable to string[].
        /// </summary>
        public string housebq { get; set; }
        /// <summary>
        /// An int here, while HouseInfo_ZC has IsSC as a string; the names differ in case as well,
        /// and ConvertModelToModel looks names up as written, so the two never match.
        /// </summary>
        public int isSC { get; set; }
        /// <summary>
        /// No property of HouseInfo_ZC bears this name or yzPhone, so a same-name copy drops both.
        /// </summary>
        public string yzName { get; set; }
        public string yzPhone { get; set; }
        public string Rentyj { get; set; }
        public string Rentzdzq { get; set; }
        public string Housejd { get; set; }
        public string RentPayType { get; set; }
        /// <summary>
        /// One string here but a List&lt;string&gt; on HouseInfo_ZC, so the two do not copy across
        /// by type.
        /// </summary>
        public string PicMore { get; set; }
        public string gjEmplID { get; set; }
        public string gjName { get; set; }
        public string gjModel { get; set; }
        public string gjDate { get; set; }
        public string gjInfo { get; set; }
        public string gjID { get; set; }
        public string gjType { get; set; }
        /// <summary>跟进的审批状态：0 待审，1 同意，2 不同意</summary>
        public int gjIDS { get; set; }
    }

    public class HouseInfo_ZC
    {
        public string buildName { get; set; }
        public string houseNo { get; set; }
        public string adress1 { get; set; }
        public string createTime { get; set; }
        public string saleTotal { get; set; }
        public string rentTotal { get; set; }
        public string fangFlat { get; set; }
        public string builtArea { get; set; }
        public string innerArea { get; set; }
        public string houseZX { get; set; }
        public string isKey { get; set; }
        public string KeyPhone { get; set; }
        public string lcname { get; set; }
        public string emplName { get; set; }
        public string emplPhone { get; set; }
        public string houseTZ { get; set; }
        public string houseCX { get; set; }
        public string[] housebq { get; set; }
        public string IsSC { get; set; }
        public string OwnerName { get; set; }
        public string OwnerTel1 { get; set; }
        public string Rentyj { get; set; }
        public string Rentzdzq { get; set; }
        public string Housejd { get; set; }
        public string RentPayType { get; set; }
        public List<string> PicMore { get; set; }
        /// <summary>
        /// Null until assigned; nothing here creates the list of follow-ups.
        /// </summary>
        public List<Follow_ZC> listgj { get; set; }
    }

    /// <summary>房源跟进</summary>
    public class Follow_ZC
    {
        public string gjEmplID { get; set; }
        public string gjName { get; set; }
        public string gjModel { get; set; }
        public string gjDate { get; set; }
        public string gjInfo { get; set; }
        public string gjID { get; set; }
        public string gjType { get; set; }
        /// <summary>
        /// Text here but an int on HouseInfo, so a same-name copy between those two skips gjIDS.
        /// </summary>
        public string gjIDS { get; set; }
    }

    /// <summary>客源详情：第一行为客源，其后每行一条跟进（gj 开头的字段）</summary>
    public class CustomerInfo
    {
        public string price { get; set; }
        public string fangFlat { get; set; }
        public string wtrq { get; set; }
        public string dealType { get; set; }
        public string cusTZ { get; set; }
        public string xqType { get; set; }
        public string xqArea { get; set; }
        public string houseZX { get; set; }
        public string cusPhone { get; set; }
        public string cusName { get; set; }
        /// <summary>
        /// CusInfo_ZC has no property named area, age, sex, jobs or lcname, so a same-name copy
        /// into it drops all five.
        /// </summary>
        public string area { get; set; }
        public int age { get; set; }
        public string sex { get; set; }
        public string jobs { get; set; }
        public string lcname { get; set; }
        public string gjName { get; set; }
        public string gjModel { get; set; }
        public string gjDate { get; set; }
        public string gjInfo { get; set; }
        public string gjID { get; set; }
        /// <summary>
        /// An int here but a string on CusFollow_ZC and on HouseInfo, so ConvertModelToModel from
        /// this class to CusFollow_ZC skips it, int not being assignable to string.
        /// </summary>
        public int gjEmplID { get; set; }
        public string gjType { get; set; }
        public string gjHouseNo { get; set; }
        public string gjHouseID { get; set; }
        /// <summary>
        /// Differs only in case from Isyy on CusFollow_ZC, so a case-sensitive same-name copy
        /// misses it too, though both are int.
        /// </summary>
        public int IsYY { get; set; }
    }

    public class CusInfo_ZC
    {
        public string price { get; set; }
        public string fangFlat { get; set; }
        public string wtrq { get; set; }
        public string dealType { get; set; }
        public string cusTZ { get; set; }
        public string xqType { get; set; }
        public string xqArea { get; set; }
        public string houseZX { get; set; }
        public string cusPhone { get; set; }
        /// <summary>
        /// No property of CustomerInfo is named cusPhone2, so it stays null when this class is
        /// filled from that one by name.
        /// </summary>
        public string cusPhone2 { get; set; }
        public string cusName { get; set; }
        public string Mianji { get; set; }
        public string Nianling { get; set; }
        public string Gender { get; set; }
        public string Zhiye { get; set; }
        public string Louceng { get; set; }
        public List<CusFollow_ZC> listgj { get; set; }
    }

    /// <summary>客源跟进</summary>
    public class CusFollow_ZC
    {
        public string gjName { get; set; }
        public string gjModel { get; set; }
        public string gjDate { get; set; }
        public string gjInfo { get; set; }
        public string gjID { get; set; }
        public string gjEmplID { get; set; }
        public string gjType { get; set; }
        public string gjHouseNo { get; set; }
        public string gjHouseID { get; set; }
        public int Isyy { get; set; }
    }

    /// <summary>房源关联的客源</summary>
    public class CusInfo
    {
        public int CustID { get; set; }
        public string CustName { get; set; }
        public string Phone { get; set; }
        public string DealType { get; set; }
    }
}
