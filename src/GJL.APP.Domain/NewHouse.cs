/*
 * Data shapes for new-home sales: the extras and handler list read from JSON, reports,
 * report-history filters, distribution companies, building units and attachments. Most fields are
 * strings, dates such as rgdate and addtime included, so no date format is enforced here.
 */
namespace GJL.APP.Domain
{
    /// <summary>认购单的补充信息（rengouinfo 的 JSON）</summary>
    public class RenGouInfo
    {
        public string rgdate { get; set; }
        public string area { get; set; }
        public string remark { get; set; }
    }

    /// <summary>认购/签约的经办人（jbrinfo 的 JSON 数组）</summary>
    public class Japi_XfJbr
    {
        public int emplid { get; set; }
        public string emplname { get; set; }
        public int deptid { get; set; }
        /// <summary>
        /// Held as a string, not a number, so whatever text the JSON carries passes through
        /// unchecked.
        /// </summary>
        public string bili { get; set; }
    }

    /// <summary>认购/签约页用的报备</summary>
    public class NHReportModel
    {
        public int ReportID { get; set; }
        public int BuildID { get; set; }
        public string BuildName { get; set; }
        public string CusName1 { get; set; }
        public string CusTel1 { get; set; }
        public string EmplNames { get; set; }
        public string DeptName { get; set; }
        /// <summary>
        /// Plain int, so a report whose step was never set reads as 0.
        /// </summary>
        public int Step { get; set; }
    }

    /// <summary>报备历史的查询条件</summary>
    public class BBHistoryInfo
    {
        public string buildname { get; set; }
        public string cusname { get; set; }
    }

    /// <summary>二级分销公司</summary>
    public class Xfejfx
    {
        public int id { get; set; }
        public string gsmc { get; set; }
        public string lxr { get; set; }
        public string phone { get; set; }
    }

    /// <summary>新房楼盘及房号（搜索结果）</summary>
    public class NewBuild
    {
        public int BuildID { get; set; }
        public string BuildName { get; set; }
        public string AreaName { get; set; }
        public string DistrictName { get; set; }
        public string DzName { get; set; }
        public string dyname { get; set; }
        public string fhname { get; set; }
        /// <summary>
        /// Carries every field of GlNewHouse, with the same names and types, plus BuildFhID.
        /// </summary>
        public int BuildFhID { get; set; }
    }

    /// <summary>报备附件</summary>
    public class XfFjInfo
    {
        public int id { get; set; }
        public string imgname { get; set; }
        public string imgurl { get; set; }
        public string emplname { get; set; }
        public string addtime { get; set; }
    }
}
