/*
 * Models for the PK incentive and equal-prize programmes: permissions, application windows, prize
 * tiers, submitted and editable applications, payment tracking, statistics by department and by
 * tier, the activity feed, and team sign-ups and standings. Flags are 1/0 integers and times are
 * strings, so when ToModel fills them a NULL flag reads 0 and a NULL time stays null.
 * UpdateHasApplyModel puts the tiers and the current application into one row per tier and marks
 * tiers that were not chosen with DeptId 0.
 */
namespace GJL.APP.Domain
{
    /// <summary>
    /// PK 权限：设置申请时间、确认回款、查看统计（1 有，0 无）
    /// </summary>
    public class HYPowerModel
    {
        public int EmplID { get; set; }
        public int IsSetTime { get; set; }
        public int IsReceivables { get; set; }
        public int IsStatistical { get; set; }
    }

    /// <summary>
    /// 申请时间窗口：类别 1 月度、2 半年度、3 年度、4 冠军；时间为 yyyy-MM-dd HH:mm
    /// </summary>
    public class ApplyTimeModel
    {
        public int CategoryID { get; set; }
        /// <summary>
        /// Because the yyyy-MM-dd HH:mm text is zero-padded, string order matches time order, but
        /// it must still be parsed before it is compared with the clock.
        /// </summary>
        public string StartTime { get; set; }
        public string EndTime { get; set; }
    }

    /// <summary>
    /// 某 PK 项目下可选的奖励档（IsZu 1 为组的档）
    /// </summary>
    public class ApplyShowDetail
    {
        public int EncourageID { get; set; }
        public string EncourageName { get; set; }
        /// <summary>
        /// Money is decimal so that amounts stay exact.
        /// </summary>
        public decimal Money { get; set; }
        public int IsZu { get; set; }
    }

    /// <summary>
    /// 本月已提交的申请
    /// </summary>
    public class HasApplyModel
    {
        public int MainID { get; set; }
        public int CategoryID { get; set; }
        public int DeptID { get; set; }
        public string DeptName { get; set; }
        public int EncourageID { get; set; }
        public int ApplyNum { get; set; }
        /// <summary>
        /// ZuEncourageID and ZuApplyNum are the group-tier counterparts of EncourageID and
        /// ApplyNum.
        /// </summary>
        public int ZuEncourageID { get; set; }
        public int ZuApplyNum { get; set; }
        /// <summary>
        /// IsActive and IsPayFor are integers and read 0 when their column is NULL.
        /// </summary>
        public int IsActive { get; set; }
        public int IsPayFor { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>
    /// 本月还可申请的部门
    /// </summary>
    public class CanApplyDept
    {
        public int DeptID { get; set; }
        public string DeptName { get; set; }
    }

    /// <summary>
    /// 修改申请：奖励档，所选的档带上申请的部门、人数（其余 DeptId 为 0）
    /// </summary>
    public class UpdateHasApplyModel
    {
        public int EncourageID { get; set; }
        public string EncourageName { get; set; }
        public decimal Money { get; set; }
        public int IsZu { get; set; }
        /// <summary>
        /// DeptId is 0 for a tier the current application did not choose, so a nonzero value marks
        /// the selected tier row.
        /// </summary>
        public int DeptId { get; set; }
        public string DeptName { get; set; }
        public int ApplyNum { get; set; }
        public int IsSq { get; set; }
    }

    /// <summary>
    /// 待回款的申请
    /// </summary>
    public class WaitReceivablesModel
    {
        public int ApplyID { get; set; }
        public string EmplName { get; set; }
        public string DeptName { get; set; }
        public string EncourageName { get; set; }
        public int ApplyNum { get; set; }
        public decimal Money { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>
    /// 按部门的申请统计
    /// </summary>
    public class StatisticalListModel
    {
        public int DeptID { get; set; }
        public string DeptName { get; set; }
        public int ApplyCount { get; set; }
        public int ApplyNum { get; set; }
        /// <summary>
        /// Money is decimal so that summed amounts stay exact.
        /// </summary>
        public decimal Money { get; set; }
        public int PayCount { get; set; }
    }

    /// <summary>
    /// 按奖励档的申请统计
    /// </summary>
    public class EncourageListModel
    {
        public int EncourageID { get; set; }
        public string EncourageName { get; set; }
        public int ApplyCount { get; set; }
        public decimal Money { get; set; }
    }

    /// <summary>
    /// 动态：一条新申请
    /// </summary>
    public class DyStatisticalModel
    {
        public int ApplyID { get; set; }
        public string EmplName { get; set; }
        public string DeptName { get; set; }
        public string EncourageName { get; set; }
        public int ApplyNum { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>
    /// 等额奖的财年月：报名时间、差欠展示时间（未设为空串）、动画秒数
    /// </summary>
    public class HY_Category
    {
        public int CategoryID { get; set; }
        public string CategoryName { get; set; }
        /// <summary>
        /// The sign-up and standings window times are strings; the class description treats an
        /// empty string, not null, as unset.
        /// </summary>
        public string DfdjbmStartTime { get; set; }
        public string DfdjbmEndTime { get; set; }
        public string CqStartTime { get; set; }
        public string CqEndTime { get; set; }
        public int TimeNum { get; set; }
    }

    /// <summary>
    /// 部门，Num 为它在该财年月的报名数
    /// </summary>
    public class DepartMent_Model
    {
        public int DeptID { get; set; }
        public string DeptName { get; set; }
        public string DeptType { get; set; }
        public int ParentID { get; set; }
        /// <summary>
        /// Num is an integer count, so a department without sign-ups reads 0 when the column is
        /// NULL.
        /// </summary>
        public int Num { get; set; }
    }

    /// <summary>
    /// An employee row with department and post name only, without the token fields of Employee.
    /// </summary>
    public class Employeer_Model
    {
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public int DeptID { get; set; }
        public string DutyName { get; set; }
    }

    /// <summary>
    /// 等额奖报名：战队（队长 DzID、战区 Zq_DeptID）
    /// </summary>
    public class Dfdj_Detail
    {
        public int ID { get; set; }
        public string CategoryName { get; set; }
        public string Djlb { get; set; }
        public int Zq_DeptID { get; set; }
        public int DzID { get; set; }
        public string DzName { get; set; }
        public string Zdmc { get; set; }
        public int DeptID { get; set; }
        public string DeptName { get; set; }
        /// <summary>
        /// EmplID and DeptID belong to the member who signed up, separate from the captain DzID and
        /// the zone Zq_DeptID.
        /// </summary>
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>
    /// 战队业绩：Cq 为落后本战区第一的差欠，Jj 为奖金
    /// </summary>
    public class Dfdjcq_Modle
    {
        public int ID { get; set; }
        public string Zdmc { get; set; }
        public string DzName { get; set; }
        public string DeptName { get; set; }
        public int Zq_DeptID { get; set; }
        /// <summary>
        /// Yj, Cq and Jj are decimal so performance and bonus amounts stay exact.
        /// </summary>
        public decimal Yj { get; set; }
        public decimal Cq { get; set; }
        public decimal Jj { get; set; }
    }
}
