/*
 * Data shapes for approval workflows: the process detail with payout fields, money entries,
 * approval records, the path of approvers, and attendance or listing approval info. Status, dates
 * and money are strings throughout, while codes such as Kind, ChuQin and PageKind are ints whose
 * meanings sit in their summaries.
 */
using System.Collections.Generic;

namespace GJL.APP.Domain
{
    /// <summary>流程详细</summary>
    public class ProcessDetailModel
    {
        public int WorkID { get; set; }
        public string TaskName { get; set; }
        public string EmplName { get; set; }
        public string Content { get; set; }
        public string Statu { get; set; }
        public string AddTime { get; set; }
        /// <summary>审批 / 知会</summary>
        public string OperType { get; set; }
        public int ZhiHui { get; set; }
        /// <summary>出款：0 权限不足，1 确认，2 撤销</summary>
        public int Kind { get; set; }
        /// <summary>出款日期，未出款为空</summary>
        public string PayDate { get; set; }
        /// <summary>
        /// PayAccount is a single string; the list of choices after it stays null until assigned,
        /// as nothing here creates it.
        /// </summary>
        public string PayAccount { get; set; }
        /// <summary>可选的出款账号</summary>
        public List<string> CKZH { get; set; }
        public string telhide { get; set; }
    }

    /// <summary>收款、扣款、发票、收据、退款等明细</summary>
    public class SKDetail
    {
        public int ID { get; set; }
        public string Kind { get; set; }
        /// <summary>
        /// Money is text, so sums need parsing first, and a blank or malformed value is not caught
        /// here.
        /// </summary>
        public string Money { get; set; }
        public string SkDate { get; set; }
        public string Remark { get; set; }
    }

    /// <summary>审批记录</summary>
    public class ProcessJL
    {
        public string EmplName { get; set; }
        public string Result { get; set; }
        public string Spyj { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>流程路径：各步审批人及其状态</summary>
    public class ProcessPath
    {
        /// <summary>
        /// Step is an int, so a path can be ordered by it; nothing here keeps steps unique.
        /// </summary>
        public int Step { get; set; }
        public string EmplName { get; set; }
        public string OperType { get; set; }
        public string Statu { get; set; }
    }

    /// <summary>出勤登记（担任/助理）、房源实勘、新增房客源的审批信息</summary>
    public class GsrInfo
    {
        public int ID { get; set; }
        public int ProceNewsID { get; set; }
        public string TaskName { get; set; }
        public int CustID { get; set; }
        public string CustomerName { get; set; }
        public string Phone { get; set; }
        public string Birth { get; set; }
        public string EmplName { get; set; }
        public string Content { get; set; }
        public string Statu { get; set; }
        /// <summary>0 指定出勤，1 选择出勤</summary>
        public int ChuQin { get; set; }
        /// <summary>0 待办，1 已办</summary>
        public int PageKind { get; set; }
        public int isInsert { get; set; }
        public string telhide { get; set; }
    }
}
