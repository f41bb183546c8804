/*
 * Data carriers for the after-sale workflow: a list row, a detail holding many step times, a
 * step-history entry, a staff contact, and submit models named by step code (A01–A12, B01–B03,
 * C01–C07, D01–D03). Each submit class inherits the order, submitter and remark from
 * AfterSaleSubmitModel and adds only what its step sets, such as an assigned specialist or a tax
 * feedback result. Times are kept as strings, so when ToModel fills them from timestamp columns
 * they arrive already formatted.
 */
namespace GJL.APP.Domain
{
    /// <summary>售后单（列表）</summary>
    public class AfterSaleModel
    {
        public int WorkID { get; set; }
        public int ContID { get; set; }
        public string Address { get; set; }
        public string Paymode { get; set; }
        public string ProceName { get; set; }
        /// <summary>
        /// When ToModel fills this from a timestamp column, it arrives as yyyy-MM-dd HH:mm:ss text.
        /// </summary>
        public string AddTime { get; set; }
    }

    /// <summary>售后单详情；StartTime/EndTime 为所看步骤的开始、结束时间</summary>
    public class AfterSaleDetail
    {
        public int WorkID { get; set; }
        public int ContID { get; set; }
        /// <summary>
        /// With these empty-string defaults, text fields stay "" rather than null when their column
        /// is NULL, because ToModel skips NULL instead of assigning it.
        /// </summary>
        public string Address { get; set; } = "";
        public string Paymode { get; set; } = "";
        /// <summary>
        /// These person IDs are 0 when the column is NULL, because ToModel skips NULL and int
        /// defaults to 0.
        /// </summary>
        public int ShjbrID { get; set; }
        public int AjzyID { get; set; }
        public int AjswID { get; set; }
        public int QzzyID { get; set; }
        public int SwID { get; set; }
        public string StartTime { get; set; } = "";
        public string EndTime { get; set; } = "";
        /// <summary>
        /// Like every field here, the lower-case names are filled only by a column with the same
        /// name, ignoring case.
        /// </summary>
        public string jstime { get; set; } = "";
        public string FinishTime { get; set; } = "";
        public string DataFinishTime { get; set; } = "";
        /// <summary>
        /// This has the same name as the field that AfterSaleSubmitA03Model submits.
        /// </summary>
        public string DataStatu { get; set; } = "";
        public string zjfinishtime { get; set; } = "";
        public string jjfinishtime { get; set; } = "";
        public string bqtime { get; set; } = "";
        public string zstime { get; set; } = "";
        public string qdyhttime { get; set; } = "";
        public string dyzljstime { get; set; } = "";
        public string dyzlhyhtime { get; set; } = "";
        public string fktime { get; set; } = "";
        public string zxdydjtime { get; set; } = "";
        public string swfktime { get; set; } = "";
        /// <summary>
        /// swfkresult differs only in letter case from Swfkresult on AfterSaleSubmitC03Model.
        /// </summary>
        public string swfkresult { get; set; } = "";
        public string qztime { get; set; } = "";
        public string bldydjtime { get; set; } = "";
        public string qdyzltime { get; set; } = "";
        public string dyzljjtime { get; set; } = "";
    }

    /// <summary>售后步骤</summary>
    public class AfterSaleBZ
    {
        /// <summary>
        /// Every text field of a step row defaults to "", so a NULL EndTime reads as an empty
        /// string.
        /// </summary>
        public string ProceCode { get; set; } = "";
        public string ProceName { get; set; } = "";
        public string StartTime { get; set; } = "";
        public string EndTime { get; set; } = "";
        public string ProceResult { get; set; } = "";
        public string EmplName { get; set; } = "";
        public string Remark { get; set; } = "";
    }

    /// <summary>售后人员（短信里的专员姓名、电话）</summary>
    public class AfterSaleEmplModel
    {
        /// <summary>
        /// There are no defaults here: a NULL name or phone stays null, unlike in the detail and
        /// step models.
        /// </summary>
        public string EmplName { get; set; }
        public string Phone { get; set; }
    }

    /// <summary>售后步骤提交：售后单、提交人、备注</summary>
    public class AfterSaleSubmitModel
    {
        /// <summary>
        /// Every step subclass below inherits these four properties, so each step form carries the
        /// order, the submitter and a remark.
        /// </summary>
        public int WorkID { get; set; }
        public int EmplId { get; set; }
        public string EmplName { get; set; }
        public string Remark { get; set; }
    }

    /// <summary>接收资料</summary>
    public class AfterSaleSubmitA01Model : AfterSaleSubmitModel { }
    /// <summary>按揭办结</summary>
    public class AfterSaleSubmitA02Model : AfterSaleSubmitModel { }
    /// <summary>资料审核：资料齐全 / 资料不齐</summary>
    public class AfterSaleSubmitA03Model : AfterSaleSubmitModel
    {
        public string DataStatu { get; set; }
    }
    /// <summary>
    /// This class adds nothing to the base fields, like the other empty step classes; only the
    /// class name tells the steps apart.
    /// </summary>
    public class AfterSaleSubmitA04Model : AfterSaleSubmitModel { }
    /// <summary>征信</summary>
    public class AfterSaleSubmitA05Model : AfterSaleSubmitModel { }
    /// <summary>报件</summary>
    public class AfterSaleSubmitA06Model : AfterSaleSubmitModel { }
    /// <summary>银行审批；ajzyId 为按揭专员</summary>
    public class AfterSaleSubmitA07Model : AfterSaleSubmitModel
    {
        /// <summary>
        /// ajzyId differs only in letter case from AjzyID on AfterSaleDetail.
        /// </summary>
        public int ajzyId { get; set; }
    }
    /// <summary>签银行合同</summary>
    public class AfterSaleSubmitA08Model : AfterSaleSubmitModel { }
    /// <summary>抵押资料接收</summary>
    public class AfterSaleSubmitA09Model : AfterSaleSubmitModel { }
    /// <summary>抵押资料还银行</summary>
    public class AfterSaleSubmitA10Model : AfterSaleSubmitModel { }
    /// <summary>银行放款；Shjbrid 为售后经办人</summary>
    public class AfterSaleSubmitA11Model : AfterSaleSubmitModel
    {
        /// <summary>
        /// Shjbrid matches ShjbrID on AfterSaleDetail when case is ignored.
        /// </summary>
        public int Shjbrid { get; set; }
    }
    /// <summary>客户领资料</summary>
    public class AfterSaleSubmitA12Model : AfterSaleSubmitModel { }
    /// <summary>
    /// B01–B03 and C01 add no fields and have no step description here.
    /// </summary>
    public class AfterSaleSubmitB01Model : AfterSaleSubmitModel { }
    public class AfterSaleSubmitB02Model : AfterSaleSubmitModel { }
    public class AfterSaleSubmitB03Model : AfterSaleSubmitModel { }
    public class AfterSaleSubmitC01Model : AfterSaleSubmitModel { }
    /// <summary>注销抵押登记</summary>
    public class AfterSaleSubmitC02Model : AfterSaleSubmitModel { }
    /// <summary>税务反馈；Qzzyid 为权证专员</summary>
    public class AfterSaleSubmitC03Model : AfterSaleSubmitModel
    {
        /// <summary>
        /// Ignoring case, Qzzyid matches QzzyID and Swfkresult matches swfkresult on
        /// AfterSaleDetail.
        /// </summary>
        public int Qzzyid { get; set; }
        public string Swfkresult { get; set; }
    }
    /// <summary>取证</summary>
    public class AfterSaleSubmitC04Model : AfterSaleSubmitModel { }
    /// <summary>办理抵押登记</summary>
    public class AfterSaleSubmitC05Model : AfterSaleSubmitModel { }
    /// <summary>取抵押资料</summary>
    public class AfterSaleSubmitC06Model : AfterSaleSubmitModel { }
    /// <summary>抵押资料交接</summary>
    public class AfterSaleSubmitC07Model : AfterSaleSubmitModel { }
    /// <summary>
    /// D01–D03, like B01–B03, add nothing to the base submission.
    /// </summary>
    public class AfterSaleSubmitD01Model : AfterSaleSubmitModel { }
    public class AfterSaleSubmitD02Model : AfterSaleSubmitModel { }
    public class AfterSaleSubmitD03Model : AfterSaleSubmitModel { }
}
