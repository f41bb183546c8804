/*
 * Types for new-house reports: enums for step codes, list tabs and push queries, then list rows,
 * pushes, history steps, detail, building lookups, and subscription, signing and delivery records.
 * StepName values are stored codes and are not consecutive, so casting an unknown number yields an
 * unnamed value rather than an error. ReportListType counts from 0 and gives different numbers
 * than StepName to the same names. NewHouseModel holds EmplID and DeptID as ints, while
 * NewHouseModel1 holds them as strings so that one row can list several agents.
 */
using System.Collections.Generic;

namespace ApiModel
{
    /// <summary>报备步骤（xf_baobei.step）</summary>
    public enum StepName
    {
        /// <summary>
        /// Values are stored codes, not positions: 4 is followed by 11, and 12 by 15, so
        /// (StepName)5 is a valid cast that matches no name, and Enum.IsDefined is needed to reject
        /// such input.
        /// </summary>
        toBook = 1,        // 报备
        toReceive = 2,     // 接待
        toSee = 3,         // 带看
        dispute = 4,       // 争议
        toSubscribe = 11,  // 认购
        toSign = 12,       // 签约
        invalid = 15,      // 无效
        toDeliver = 16     // 送达
    }

    /// <summary>报备列表：0 报备 1 接待 2 带看 3 认购</summary>
    public enum ReportListType
    {
        /// <summary>
        /// These reuse StepName's member names with different numbers: toBook is 0 here and 1
        /// there, and toSubscribe is 3 here and 11 there, so mapping between the two must go by
        /// name, never by casting the number.
        /// </summary>
        toBook = 0,
        toReceive = 1,
        toSee = 2,
        toSubscribe = 3
    }

    /// <summary>推送列表的查询方式</summary>
    public enum QueryType
    {
        /// <summary>
        /// Members start at 1, so default(QueryType) is 0 and matches neither; an unset field of
        /// this type must be checked.
        /// </summary>
        ByEmp = 1,
        ByDept = 2
    }

    /// <summary>报备列表（给 App）</summary>
    public class NewHouseModel
    {
        /// <summary>
        /// Up to three customers are held as numbered name and phone pairs rather than a list, so a
        /// missing second or third customer shows up as null fields.
        /// </summary>
        public int ReportID { get; set; }
        public int BuildID { get; set; }
        public string BuildName { get; set; }
        public string CusName1 { get; set; }
        public string CusTel1 { get; set; }
        public string CusName2 { get; set; }
        public string CusTel2 { get; set; }
        public string CusName3 { get; set; }
        public string CusTel3 { get; set; }
        /// <summary>
        /// EmplID and DeptID are ints here, while NewHouseModel1 uses strings for the same names,
        /// so copying between the two needs a conversion.
        /// </summary>
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public string Phone { get; set; }
        public int DeptID { get; set; }
        public string DeptName { get; set; }
        public string CreateTime { get; set; }
        /// <summary>
        /// Button and Extras are strings, so whatever they encode is formatted by the code that
        /// fills them.
        /// </summary>
        public string Button { get; set; }
        public string Extras { get; set; }
        public int RedPoint { get; set; }
        public string AreaName { get; set; }
        public string ArriveTime { get; set; }
    }

    /// <summary>报备列表（查询结果，EmplID 为逗号分隔的经纪人）</summary>
    public class NewHouseModel1
    {
        public int ReportID { get; set; }
        public int BuildID { get; set; }
        public string BuildName { get; set; }
        public string CusName1 { get; set; }
        public string CusTel1 { get; set; }
        public string CusName2 { get; set; }
        public string CusTel2 { get; set; }
        public string CusName3 { get; set; }
        public string CusTel3 { get; set; }
        /// <summary>
        /// EmplID holds comma-separated agents as one string, so "12,34" stands for two agents, and
        /// parsing it as a single int fails.
        /// </summary>
        public string EmplID { get; set; }
        public string EmplName { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// DeptID is a string as well, not the int used on NewHouseModel.
        /// </summary>
        public string DeptID { get; set; }
        public string DeptName { get; set; }
        public string CreateTime { get; set; }
        public string Button { get; set; }
        public string Extras { get; set; }
        public int RedPoint { get; set; }
        public string AreaName { get; set; }
        public string ArriveTime { get; set; }
        /// <summary>
        /// wylx and Carid exist only on this type, so they are dropped when a row is copied into
        /// NewHouseModel.
        /// </summary>
        public string wylx { get; set; }
        public string Carid { get; set; }
    }

    /// <summary>客户经理平台的推送</summary>
    public class NewHousePushModel
    {
        public int ReportID { get; set; }
        public string BuildName { get; set; }
        /// <summary>
        /// CusName is one string here, unlike the three numbered customer pairs on the report
        /// types.
        /// </summary>
        public string CusName { get; set; }
        public string Message { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>一体机更新报备所需：楼盘、客户、报备人、部门</summary>
    public class AioNeedPara
    {
        /// <summary>
        /// All four are strings, and EmplId and DeptId end in a lower-case d, unlike EmplID
        /// elsewhere; the casing is part of the member name.
        /// </summary>
        public string BuildName { get; set; }
        public string CusName { get; set; }
        public string EmplId { get; set; }
        public string DeptId { get; set; }
    }

    /// <summary>经纪人的报备及其步骤</summary>
    public class JJRReportList
    {
        public int ReportID { get; set; }
        public string BuildName { get; set; }
        public string CusName1 { get; set; }
        public string CusTel1 { get; set; }
        public string CusName2 { get; set; }
        public string CusTel2 { get; set; }
        public string CusName3 { get; set; }
        public string CusTel3 { get; set; }
        public string EmplName { get; set; }
        public string Phone { get; set; }
        public string CreateTime { get; set; }
        /// <summary>
        /// StepList is declared as IList and is not created here, so it is null until assigned.
        /// </summary>
        public IList<Baobeilishi> StepList { get; set; }
    }

    /// <summary>报备历史的一步</summary>
    public class Baobeilishi
    {
        public int BBID { get; set; }
        /// <summary>
        /// Step is an int, not a StepName; a cast such as (StepName)11 gives toSubscribe, but the
        /// cast accepts any number, so unknown codes pass through it unchecked.
        /// </summary>
        public int Step { get; set; }
        public string Content { get; set; }
        public string EmplName { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>报备详情</summary>
    public class BaobeiInfoModel_ZC
    {
        public int ID { get; set; }
        public int BuildID { get; set; }
        public string BuildName { get; set; }
        public string CusName1 { get; set; }
        public string CusTel1 { get; set; }
        public string CusName2 { get; set; }
        public string CusTel2 { get; set; }
        public string CusName3 { get; set; }
        public string CusTel3 { get; set; }
        /// <summary>
        /// EmplNames is a single string even though its name is plural.
        /// </summary>
        public string EmplNames { get; set; }
        public string Phone { get; set; }
        public string DeptName { get; set; }
        public string ArriveTime { get; set; }
        public string Statu { get; set; }
        /// <summary>
        /// Statu is text while Step is the int code; casting Step gives the StepName member, so 15
        /// becomes invalid.
        /// </summary>
        public int Step { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>楼栋</summary>
    public class BuildingDz
    {
        public int DzID { get; set; }
        public string DzName { get; set; }
    }

    /// <summary>单元</summary>
    public class BuildingDY
    {
        /// <summary>
        /// BuildingDY has no id, so DyName is the only value that identifies a unit, unlike the int
        /// keys of BuildingDz and BuildingFH.
        /// </summary>
        public string DyName { get; set; }
    }

    /// <summary>房号</summary>
    public class BuildingFH
    {
        public int FhID { get; set; }
        public string FhName { get; set; }
    }

    /// <summary>报备的认购/签约信息</summary>
    public class NewHouseInfoModel_ZC
    {
        public int RgID { get; set; }
        public string Rgje { get; set; }
        public string Qyje { get; set; }
        /// <summary>
        /// DzID, DzName, DyName, FhID and FhName repeat the three lookups above in one row, and
        /// Zdyfh is a separate string beside FhID and FhName.
        /// </summary>
        public int DzID { get; set; }
        public string DzName { get; set; }
        public string DyName { get; set; }
        public int FhID { get; set; }
        public string FhName { get; set; }
        public string Zdyfh { get; set; }
        public string Rgxm { get; set; }
        public string Rgtel { get; set; }
        public string Rgidcard { get; set; }
        public string Rgaddr { get; set; }
        /// <summary>
        /// RgTime and QyTime are separate strings; nothing here orders them or requires QyTime once
        /// RgTime is set.
        /// </summary>
        public string RgTime { get; set; }
        public string QyTime { get; set; }
    }

    /// <summary>认购详情，附图片</summary>
    public class RengouModel_ZC
    {
        public string Rgje { get; set; }
        public string Rgxm { get; set; }
        public string Rgtel { get; set; }
        public string FhName { get; set; }
        public string RgTime { get; set; }
        /// <summary>
        /// Imgs is not created by any constructor, so it stays null until assigned;
        /// QianyueModel_ZC's Imgs works the same way.
        /// </summary>
        public List<string> Imgs { get; set; }
    }

    /// <summary>签约详情，附图片</summary>
    public class QianyueModel_ZC
    {
        public string Qyje { get; set; }
        /// <summary>
        /// This type carries Rgxm and FhName but no RgID, so nothing here ties it to a
        /// RengouModel_ZC.
        /// </summary>
        public string Rgxm { get; set; }
        public string FhName { get; set; }
        public string QyTime { get; set; }
        public List<string> Imgs { get; set; }
    }

    /// <summary>送达的附件</summary>
    public class SongdaModel_ZC
    {
        /// <summary>
        /// ImgName and ImgUrl are plain strings, and the type holds one attachment, not a list.
        /// </summary>
        public string ImgName { get; set; }
        public string ImgUrl { get; set; }
        public string EmplName { get; set; }
        public string AddTime { get; set; }
    }
}
