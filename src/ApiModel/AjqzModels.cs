/*
 * Data shapes for the mortgage module: a list row, the full detail record, status-change history,
 * reminders, a bank or appraisal company lookup, a building lookup, declared appraisal prices,
 * edit logs with their changed fields, and per-employee performance with its drill-down rows. None
 * of the types has behavior or validation; each property is an auto-property, so a fresh instance
 * holds 0 in ints and null in strings. Several types share the same AjID field, and the
 * performance row shares EmplID with the detail record. Most values that look numeric or date-like
 * are strings, so parsing is left to the code that fills or reads them.
 */
namespace ApiModel
{
    /// <summary>按揭列表的一行</summary>
    public class AjxxModel
    {
        /// <summary>
        /// AjID also appears on AjdetailModel, AjztgxModel, Ajtxinfo, AjxxlogModel and AjmoreModel
        /// under the same name and type.
        /// </summary>
        public int AjID { get; set; }
        public string Ajbh { get; set; }
        public string Wydz { get; set; }
        public string Dyrmc { get; set; }
        public string Jkrmc { get; set; }
        public string Zt { get; set; }
        /// <summary>
        /// CreateTime is a string, not a DateTime, so ordering rows by it is a text comparison and
        /// depends on the format the filler writes.
        /// </summary>
        public string CreateTime { get; set; }
    }

    /// <summary>按揭详情：按揭信息的全部字段</summary>
    public class AjdetailModel
    {
        public int AjID { get; set; }
        public string Ajbh { get; set; }
        /// <summary>
        /// EmplID and EmplName are stored side by side, and nothing here keeps the name in step
        /// with the id.
        /// </summary>
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public string Mfmc { get; set; }
        /// <summary>
        /// From here on every value field is a string, including ones that may hold numbers or
        /// dates, so callers must parse them and cope with null or empty text.
        /// </summary>
        public string Jine { get; set; }
        public string Skr { get; set; }
        public string Mfdh { get; set; }
        public string Mfsfz { get; set; }
        public string Dyrmc { get; set; }
        public string Jkrmc { get; set; }
        public string Dyrdh { get; set; }
        public string Dyrsfz { get; set; }
        /// <summary>
        /// Pggsid is typed as a string, unlike the integer AjID and EmplID above.
        /// </summary>
        public string Pggsid { get; set; }
        public string Pggs { get; set; }
        public string Ajyh { get; set; }
        public string Skzh { get; set; }
        public string Ajcb { get; set; }
        public string Pgf { get; set; }
        public string Hkfs { get; set; }
        public string Dkll { get; set; }
        public string Ghj { get; set; }
        public string Dkje { get; set; }
        public string Dknx { get; set; }
        public string Sfdz { get; set; }
        public string Zlqf { get; set; }
        public string Qzlmx { get; set; }
        public string Wydz { get; set; }
        public string Lm { get; set; }
        public string Qjlb { get; set; }
        public string Bz { get; set; }
        /// <summary>
        /// The English-named fields from Signingdate on are strings as well, including Signingdate
        /// itself and each field whose name ends in Fee.
        /// </summary>
        public string Signingdate { get; set; }
        public string Transfervoucher { get; set; }
        public string WhetherStaircase { get; set; }
        public string WhetherMonomer { get; set; }
        public string WhetherField { get; set; }
        public string HighAssessmentFee { get; set; }
        public string TransferFee { get; set; }
        public string ChannelFee { get; set; }
        public string BuildingName { get; set; }
        public string OutmMedium { get; set; }
        public string MortgageServiceCharge { get; set; }
        /// <summary>
        /// Zt and Ztrq also appear on AjztgxModel, where each history row holds one such pair with
        /// its own Bz and author.
        /// </summary>
        public string Zt { get; set; }
        public string Ztrq { get; set; }
        public string CreateTime { get; set; }
    }

    /// <summary>按揭状态变更（历史跟进）</summary>
    public class AjztgxModel
    {
        /// <summary>
        /// ID is the key of the history row itself, while AjID holds the mortgage record it belongs
        /// to.
        /// </summary>
        public int ID { get; set; }
        public int AjID { get; set; }
        public string Zt { get; set; }
        public string Ztrq { get; set; }
        public string Bz { get; set; }
        public string EmplName { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>按揭提醒</summary>
    public class Ajtxinfo
    {
        public int AjID { get; set; }
        public string Ajbh { get; set; }
        public string Wydz { get; set; }
        /// <summary>
        /// InfoType is a bare int with no enum here, so the meaning of each value, and the text
        /// placed in InfoStr, is decided by the code that builds reminders.
        /// </summary>
        public int InfoType { get; set; }
        public string InfoStr { get; set; }
        public string Ztrq { get; set; }
    }

    /// <summary>银行或评估公司（楼盘搜索也借用：CompType 为楼盘编号）</summary>
    public class BankAndCompModel
    {
        /// <summary>
        /// When a building search reuses this shape, the building number arrives as text in
        /// CompType rather than as the integer BuildID that BuildInfoModel uses, so moving between
        /// the two needs a parse.
        /// </summary>
        public string CompType { get; set; }
        public string CompName { get; set; }
    }

    /// <summary>楼盘</summary>
    public class BuildInfoModel
    {
        public int BuildID { get; set; }
        public string BuildName { get; set; }
    }

    /// <summary>评估申报价</summary>
    public class AllPriceModel
    {
        public int ID { get; set; }
        /// <summary>
        /// BuildID is an int key, while Loupan is a separate string; nothing here keeps the two in
        /// agreement.
        /// </summary>
        public int BuildID { get; set; }
        public string Loupan { get; set; }
        /// <summary>
        /// Every descriptive field here is a string, so any arithmetic on Mj or Danjia needs them
        /// parsed first.
        /// </summary>
        public string Mj { get; set; }
        public string Danjia { get; set; }
        public string Leixing { get; set; }
        public string Zhuangxiu { get; set; }
        public string Dianti { get; set; }
        public string Tezheng { get; set; }
        public string Teshu { get; set; }
        public string Pggs { get; set; }
        public string EmplName { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>按揭修改记录</summary>
    public class AjxxlogModel
    {
        /// <summary>
        /// Each log row stands for one edit, and the fields changed in that edit travel as
        /// AjxxUpdateDetailModel items, which hold no ID or AjID of their own, so tying them to a
        /// log row is up to the caller.
        /// </summary>
        public int ID { get; set; }
        public int AjID { get; set; }
        public string Ajbh { get; set; }
        public string EmplName { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>一次修改中改动的字段</summary>
    public class AjxxUpdateDetailModel
    {
        public string Ziduan { get; set; }
        /// <summary>
        /// OldValue and NewValue are both strings whatever the field's real type, so a number or
        /// date changes are compared as text.
        /// </summary>
        public string OldValue { get; set; }
        public string NewValue { get; set; }
    }

    /// <summary>按揭员业绩</summary>
    public class AjygModel
    {
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        /// <summary>
        /// Lrcount and Fkcount are ints, while Fkje is a string, so any total across rows needs
        /// each Fkje parsed and null handled.
        /// </summary>
        public int Lrcount { get; set; }
        public int Fkcount { get; set; }
        public string Fkje { get; set; }
    }

    /// <summary>按揭员业绩明细</summary>
    public class AjmoreModel
    {
        /// <summary>
        /// Drill-down rows carry no EmplID, so which employee they belong to is known only from the
        /// request that produced them.
        /// </summary>
        public int AjID { get; set; }
        public string Ajbh { get; set; }
        public string Wydz { get; set; }
        public string Jkrmc { get; set; }
        public string Dkje { get; set; }
        public string Zt { get; set; }
        public string CreateTime { get; set; }
    }

    /// <summary>签约页面的类别</summary>
    public class AjAddSigncategoryModel
    {
        public int ID { get; set; }
        /// <summary>
        /// Kind and Name are free strings; only ID is an integer key.
        /// </summary>
        public string Kind { get; set; }
        public string Name { get; set; }
    }
}
