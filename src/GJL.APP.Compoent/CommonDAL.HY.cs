/*
 * Handles PK incentive applications. Permissions come from hy_power, and each category's
 * application window comes from hy_applytime. Applications in hy_apply each reference an
 * individual tier and a group tier in hy_encourage. Submissions are limited to one per department,
 * category and calendar month, and the "this month" boundary is date_trunc on the database clock.
 * Amounts are computed in SQL from the shared HYApplyFrom joins and the HYMoney expression, and
 * the receivables and statistics views are each gated by their own permission flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        // 申请的金额：个人档 x 人数 + 组档 x 组数
        const string HYApplyFrom = @" FROM hy_apply a LEFT JOIN hy_encourage e ON e.encourageid = a.encourageid
            LEFT JOIN hy_encourage z ON z.encourageid = a.zuencourageid ";
        /// <summary>
        /// For example, 3 people at a tier worth 500 plus 1 group at a tier worth 2000 gives 3500.
        /// A missing tier counts as 0 through COALESCE.
        /// </summary>
        const string HYMoney = " a.applynum * COALESCE(e.money, 0) + a.zuapplynum * COALESCE(z.money, 0) ";

        /// <summary>
        /// PK 权限；没有设置的员工全为 0
        /// </summary>
        public static HYPowerModel getPKPower(int emplid, string data)
        {
            return tool.QueryModel<HYPowerModel>(data, "SELECT emplid, issettime, isreceivables, isstatistical FROM hy_power WHERE emplid = @emplid", new { emplid })
                ?? new HYPowerModel { EmplID = emplid };
        }

        /// <summary>
        /// 申请页：PK 项目 id 的奖励档（返回），四个时间窗口，本人本月在该项目的申请，本部门及下级部门中本月还没申请的，
        /// mainId 大于 0 时该申请的修改列表；kind 在 type 3（设置时间）为设置权限，否则员工 1、带部门的 2
        /// </summary>
        public static IList<ApplyShowDetail> getApplyShow(int emplid, int deptid, out int kind, int type, out ApplyTimeModel thisMonthTime, out ApplyTimeModel halfYearTime, out ApplyTimeModel yearTime, out ApplyTimeModel championTime, out IList<HasApplyModel> hasApplyList, string dutyName, int id, out IList<CanApplyDept> canApplyDeptList, int mainId, out IList<UpdateHasApplyModel> updateHasList, string data)
        {
            // With type 3, kind is the set-time permission flag; otherwise dutyName "员工" gives 1
            // and any other duty gives 2.
            kind = type == 3 ? getPKPower(emplid, data).IsSetTime : (dutyName == "员工" ? 1 : 2);
            // Categories 1 to 4 fill the month, half-year, year and champion windows. A category
            // with no row gets an empty ApplyTimeModel.
            List<ApplyTimeModel> times = tool.QueryList<ApplyTimeModel>(data, "SELECT categoryid, starttime, endtime FROM hy_applytime");
            thisMonthTime = times.FirstOrDefault(t => t.CategoryID == 1) ?? new ApplyTimeModel();
            halfYearTime = times.FirstOrDefault(t => t.CategoryID == 2) ?? new ApplyTimeModel();
            yearTime = times.FirstOrDefault(t => t.CategoryID == 3) ?? new ApplyTimeModel();
            championTime = times.FirstOrDefault(t => t.CategoryID == 4) ?? new ApplyTimeModel();
            // One parameter object serves all four queries; each query uses only the names it
            // mentions.
            var paras = new { emplid, deptid, id, mainId };
            hasApplyList = tool.QueryList<HasApplyModel>(data, @"SELECT applyid AS mainid, categoryid, deptid, deptname, encourageid, applynum,
                zuencourageid, zuapplynum, isactive, ispayfor, addtime FROM hy_apply
                WHERE emplid = @emplid AND categoryid = @id AND addtime >= date_trunc('month', now()) ORDER BY applyid", paras);
            // Only the department itself and its direct children (parentid = deptid) are offered;
            // any application in this category this month removes a department from the list.
            canApplyDeptList = tool.QueryList<CanApplyDept>(data, @"SELECT deptid, deptname FROM department d
                WHERE (deptid = @deptid OR parentid = @deptid) AND NOT EXISTS (SELECT 1 FROM hy_apply a
                WHERE a.deptid = d.deptid AND a.categoryid = @id AND a.addtime >= date_trunc('month', now())) ORDER BY sort, deptid", paras);
            // When mainId is 0, @mainId > 0 makes this list empty. Each tier is joined to the
            // application when it is that application's individual or group tier; for example, a
            // group tier 7 with zuapplynum 2 shows applynum 2.
            updateHasList = tool.QueryList<UpdateHasApplyModel>(data, @"SELECT e.encourageid, e.encouragename, e.money, e.iszu,
                COALESCE(a.deptid, 0) AS deptid, a.deptname, COALESCE(CASE e.iszu WHEN 1 THEN a.zuapplynum ELSE a.applynum END, 0) AS applynum,
                COALESCE(a.issq, 0) AS issq FROM hy_encourage e
                LEFT JOIN hy_apply a ON a.applyid = @mainId AND e.encourageid IN (a.encourageid, a.zuencourageid)
                WHERE e.categoryid = @id AND @mainId > 0 ORDER BY e.encourageid", paras);
            return tool.QueryList<ApplyShowDetail>(data, "SELECT encourageid, encouragename, money, iszu FROM hy_encourage WHERE categoryid = @id ORDER BY encourageid", paras);
        }

        /// <summary>
        /// 设置申请时间窗口（时间为 yyyy-MM-dd HH:mm）
        /// </summary>
        public static int addApplyTime(int categoryId, string startTime, string endTime, int emplid, string data)
        {
            // Each category has one window, which is upserted; the times are stored as the given
            // text.
            return tool.Execute(data, @"INSERT INTO hy_applytime (categoryid, starttime, endtime, emplid) VALUES (@categoryId, @startTime, @endTime, @emplid)
                ON CONFLICT (categoryid) DO UPDATE SET starttime = @startTime, endtime = @endTime, emplid = @emplid, addtime = now()",
                new { categoryId, startTime = startTime ?? "", endTime = endTime ?? "", emplid });
        }

        /// <summary>
        /// 关闭申请时间窗口：结束时间改为此刻
        /// </summary>
        public static int closeApplyTime(int categoryId, int emplid, string data)
        {
            // The end time is written as text in the same 'YYYY-MM-DD HH24:MI' form that
            // SubmitApply later parses.
            return tool.Execute(data, @"UPDATE hy_applytime SET endtime = to_char(now(), 'YYYY-MM-DD HH24:MI'), emplid = @emplid, addtime = now()
                WHERE categoryid = @categoryId", new { categoryId, emplid });
        }

        /// <summary>
        /// 提交申请：月度窗口外为 0；mainId 大于 0 修改该申请（未生效、未回款时，返回 1，否则 0）；
        /// 否则该部门本月已申请过该项目为 -1，新增为 1
        /// </summary>
        public static int SubmitApply(int emplid, int deptId, int applyNum, int zuApplyNum, int zuEncourageID, int categoryId, int encourageID, int kind, string emplName, string deptName, int mainId, int IsSq, string data)
        {
            // Submission is gated by the category 1 window whatever categoryId is passed, and uses
            // the application server's clock. Text that Convert.ToDateTime cannot parse throws.
            ApplyTimeModel t = tool.QueryModel<ApplyTimeModel>(data, "SELECT categoryid, starttime, endtime FROM hy_applytime WHERE categoryid = 1");
            DateTime now = DateTime.Now;
            if (t == null || t.StartTime == "" || t.EndTime == "" || now < Convert.ToDateTime(t.StartTime) || now > Convert.ToDateTime(t.EndTime))
                return 0;
            var paras = new { emplid, deptId, applyNum, zuApplyNum, zuEncourageID, categoryId, encourageID, kind, emplName, deptName, mainId, IsSq };
            if (mainId > 0)
            {
                // The returned count is 0 when the application doesn't exist or is already active
                // or paid, since the WHERE clause then matches nothing.
                return tool.Execute(data, @"UPDATE hy_apply SET deptid = @deptId, deptname = @deptName, encourageid = @encourageID, applynum = @applyNum,
                    zuencourageid = @zuEncourageID, zuapplynum = @zuApplyNum, kind = @kind, issq = @IsSq
                    WHERE applyid = @mainId AND isactive = 0 AND ispayfor = 0", paras);
            }
            // The duplicate check is per department and category for the current month; it runs
            // before the insert as a separate query.
            if (tool.Scalar(data, @"SELECT 1 FROM hy_apply WHERE deptid = @deptId AND categoryid = @categoryId
                AND addtime >= date_trunc('month', now())", paras) != null)
                return -1;
            return tool.Execute(data, @"INSERT INTO hy_apply (categoryid, emplid, emplname, deptid, deptname, encourageid, applynum, zuencourageid, zuapplynum, kind, issq)
                VALUES (@categoryId, @emplid, @emplName, @deptId, @deptName, @encourageID, @applyNum, @zuEncourageID, @zuApplyNum, @kind, @IsSq)", paras);
        }

        /// <summary>
        /// 待回款的申请，每页 10 条，可按部门、员工筛选（0 为不限）；hasEmplFlag 为确认回款权限，emptMsg 为无权限或无数据的提示
        /// </summary>
        public static IList<WaitReceivablesModel> getWaitReceivablesList(int emplid, int emplId, int deptId, out int hasEmplFlag, out string emptMsg, int pageIndex, out int pageCount, string data)
        {
            hasEmplFlag = getPKPower(emplid, data).IsReceivables;
            pageCount = 0;
            if (hasEmplFlag == 0)
            {
                emptMsg = "您没有确认回款的权限";
                return new List<WaitReceivablesModel>();
            }
            string where = " WHERE a.ispayfor = 0 AND (@deptId = 0 OR a.deptid = @deptId) AND (@emplId = 0 OR a.emplid = @emplId) ";
            // A pageIndex below 1 is treated as page 1, with 10 rows per page.
            var paras = new { emplId, deptId, skip = (Math.Max(pageIndex, 1) - 1) * 10 };
            int count = Convert.ToInt32(tool.Scalar(data, "SELECT count(*)" + HYApplyFrom + where, paras));
            // This rounds up; for example, 25 pending applications give 3 pages.
            pageCount = (count + 9) / 10;
            emptMsg = count == 0 ? "暂无待回款的申请" : "";
            return tool.QueryList<WaitReceivablesModel>(data, "SELECT a.applyid, a.emplname, a.deptname, e.encouragename, a.applynum, " + HYMoney + " AS money, a.addtime"
                + HYApplyFrom + where + " ORDER BY a.applyid LIMIT 10 OFFSET @skip", paras);
        }

        /// <summary>
        /// 确认申请已回款：1 成功，0 已确认过或没有该申请
        /// </summary>
        public static int sureApplyed(int emplid, int applyId, string data)
        {
            // The ispayfor = 0 guard means a second confirmation updates nothing and returns 0.
            return tool.Execute(data, "UPDATE hy_apply SET ispayfor = 1, payemplid = @emplid, paytime = now() WHERE applyid = @applyId AND ispayfor = 0", new { emplid, applyId });
        }

        /// <summary>
        /// 统计（kindFlag 为统计权限，无权限时都为空）：type 1 本月（返回）与本年（qyList）按部门；
        /// type 2 本月 lastTime 之后的新申请（dyStatistical，lastTime1 为其中最新的时间）；两者都有本月、本年按奖励档的统计
        /// </summary>
        public static IList<StatisticalListModel> getStatisticalList(int emplid, out IList<StatisticalListModel> qyList, out int kindFlag, out IList<EncourageListModel> ydencourageList, out IList<EncourageListModel> ndencourageList, int type, string lastTime, out IList<DyStatisticalModel> dyStatistical, out string lastTime1, string data)
        {
            // Every output starts empty, and lastTime1 echoes lastTime, so a caller without
            // permission gets empty lists and its own time back.
            kindFlag = getPKPower(emplid, data).IsStatistical;
            IList<StatisticalListModel> list = new List<StatisticalListModel>();
            qyList = new List<StatisticalListModel>();
            ydencourageList = new List<EncourageListModel>();
            ndencourageList = new List<EncourageListModel>();
            dyStatistical = new List<DyStatisticalModel>();
            lastTime1 = lastTime;
            if (kindFlag == 0)
                return list;
            ydencourageList = encourageStatistical("month", data);
            ndencourageList = encourageStatistical("year", data);
            if (type == 1)
            {
                list = deptStatistical("month", data);
                qyList = deptStatistical("year", data);
                return list;
            }
            // An empty lastTime becomes DateTime.MinValue, which lists every application this
            // month; text that cannot be parsed throws.
            DateTime last = string.IsNullOrEmpty(lastTime) ? DateTime.MinValue : Convert.ToDateTime(lastTime);
            dyStatistical = tool.QueryList<DyStatisticalModel>(data, "SELECT a.applyid, a.emplname, a.deptname, e.encouragename, a.applynum, a.addtime" + HYApplyFrom
                + " WHERE a.addtime >= date_trunc('month', now()) AND a.addtime > @last ORDER BY a.addtime DESC, a.applyid DESC", new { last });
            // Rows are newest first, so element 0 holds the latest time, which the caller can send
            // back as lastTime on its next request.
            if (dyStatistical.Count > 0)
                lastTime1 = dyStatistical[0].AddTime;
            return list;
        }

        static IList<StatisticalListModel> deptStatistical(string period, string data)
        {
            // applynum adds individual and group counts, and paycount sums the ispayfor flags.
            // Departments are ordered by amount, highest first.
            return tool.QueryList<StatisticalListModel>(data, "SELECT a.deptid, a.deptname, count(*) AS applycount, sum(a.applynum + a.zuapplynum) AS applynum, sum("
                + HYMoney + ") AS money, sum(a.ispayfor) AS paycount" + HYApplyFrom
                + " WHERE a.addtime >= date_trunc(@period, now()) GROUP BY a.deptid, a.deptname ORDER BY money DESC, a.deptid", new { period });
        }

        static IList<EncourageListModel> encourageStatistical(string period, string data)
        {
            // An application counts for a tier when the tier is its individual or its group tier.
            // The CASE takes applynum when it is the individual tier; for example, individual tier
            // 5 worth 500 with applynum 3 adds 1500.
            return tool.QueryList<EncourageListModel>(data, @"SELECT e.encourageid, e.encouragename, count(*) AS applycount,
                sum(CASE WHEN a.encourageid = e.encourageid THEN a.applynum ELSE a.zuapplynum END * e.money) AS money
                FROM hy_encourage e JOIN hy_apply a ON e.encourageid IN (a.encourageid, a.zuencourageid)
                WHERE a.addtime >= date_trunc(@period, now()) GROUP BY e.encourageid, e.encouragename ORDER BY e.encourageid", new { period });
        }
    }
}
