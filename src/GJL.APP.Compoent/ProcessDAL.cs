/*
 * Handles data access for approval work: it lists and details process records and covers
 * attendance registrations, payout confirm and undo, leave requests and outing reports.
 * getProcessDetail reads receipts once and splits them by kind in memory, then loads the records,
 * path and attachments by the same workid. Updates that change approval or payment state carry a
 * guard in their WHERE clause, so repeating them changes nothing and returns 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApiModel;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 审批流程：我的申请、流程详细、出勤登记、出款、请假、外出报备
    /// </summary>
    public partial class ProcessDAL
    {
        /// <summary>我的申请</summary>
        public static IList<ProcessModel> getProcessList(int emplid, string data)
        {
            return tool.QueryList<ProcessModel>(data, "SELECT workid, taskname, content, statu, addtime FROM process WHERE emplid = @emplid ORDER BY addtime DESC, workid DESC",
                new { emplid });
        }

        /// <summary>待办 procenewsid 所指的出勤登记（房源实勘、新增房客源同此）；chuqinchoose 0 指定出勤，1 选择出勤；pagekind 0 待办，1 已办</summary>
        public static GsrInfo getSpInfo(int procenewsid, int chuqinchoose, string taskname, int pagekind, string data)
        {
            // The inner joins need the gsr, customer and employee rows. If any one is missing, the
            // query yields nothing and an empty GsrInfo is used instead.
            GsrInfo info = tool.QueryModel<GsrInfo>(data, @"SELECT g.id, pn.id AS procenewsid, pn.taskname, g.custid, c.custname AS customername, c.phone, c.birth,
                e.emplname, g.content, g.statu, g.isinsert FROM procenews pn JOIN gsr g ON g.id = pn.workid JOIN customer c ON c.custid = g.custid
                JOIN employee e ON e.emplid = g.emplid WHERE pn.id = @procenewsid", new { procenewsid }) ?? new GsrInfo();
            // ChuQin and PageKind come from the caller, not the database, and are set even on the
            // empty fallback.
            info.ChuQin = chuqinchoose;
            info.PageKind = pagekind;
            return info;
        }

        /// <summary>出勤登记审批：isagree 0 拒绝，1 退件，2 通过；isinsert 0 选择出勤，1 指定出勤</summary>
        public static int GsrOperate(int workid, int isinsert, int isagree, string data)
        {
            // Only 2 and 1 have their own status; any other isagree, such as 5, is stored as 拒绝.
            string statu = isagree == 2 ? "通过" : isagree == 1 ? "退件" : "拒绝";
            // Returns the number of rows changed, which is 0 when no gsr row has that id.
            return tool.Execute(data, "UPDATE gsr SET statu = @statu, isinsert = @isinsert WHERE id = @workid", new { statu, isinsert, workid });
        }

        /// <summary>
        /// 流程详细，及收款（按类别分开）、审批记录、流程路径、附件；流程不存在时返回 null
        /// </summary>
        public static ProcessDetailModel getProcessDetail(string taskname, int workid, out IList<SKDetail> mySKL, out IList<ProcessJL> mySPJL, out IList<ProcessPath> pp,
            out IList<FJInfo> fI, out IList<SKDetail> deductSKL, out IList<SKDetail> invoiceSKL, out IList<SKDetail> receiptSKL, out IList<SKDetail> refundSKL,
            out IList<SKDetail> elseSKL, string data, bool isApp, out List<List<string>> zhigongList)
        {
            var p = new { workid };
            // All receipt rows for the workid are read once and then split by Kind in memory.
            List<SKDetail> sk = tool.QueryList<SKDetail>(data, "SELECT id, kind, money, to_char(skdate, 'YYYY-MM-DD') AS skdate, remark FROM process_sk WHERE workid = @workid ORDER BY id", p);
            mySKL = sk.Where(s => s.Kind == "收款").ToList();
            deductSKL = sk.Where(s => s.Kind == "扣款").ToList();
            invoiceSKL = sk.Where(s => s.Kind == "发票").ToList();
            receiptSKL = sk.Where(s => s.Kind == "收据").ToList();
            refundSKL = sk.Where(s => s.Kind == "退款").ToList();
            string[] kinds = { "收款", "扣款", "发票", "收据", "退款" };
            // elseSKL gets every row whose Kind is not one of the five, a null Kind included.
            elseSKL = sk.Where(s => !kinds.Contains(s.Kind)).ToList();
            mySPJL = tool.QueryList<ProcessJL>(data, "SELECT emplname, result, spyj, addtime FROM processjl WHERE workid = @workid ORDER BY addtime, id", p);
            // A step shows 已审 once its approver has any processjl row for this workid, so an
            // approver on several steps shows 已审 on all of them.
            pp = tool.QueryList<ProcessPath>(data, @"SELECT pe.step, e.emplname, pe.opertype,
                CASE WHEN EXISTS (SELECT 1 FROM processjl j WHERE j.workid = p.workid AND j.emplid = pe.emplid) THEN '已审' ELSE '未审' END AS statu
                FROM process p JOIN proceemp pe ON pe.proceid = p.proceid JOIN employee e ON e.emplid = pe.emplid WHERE p.workid = @workid ORDER BY pe.step, pe.id", p);
            fI = tool.QueryList<FJInfo>(data, "SELECT fjmc, bbxx, xtwjm FROM process_fj WHERE workid = @workid ORDER BY id", p);
            // This list is always returned empty.
            zhigongList = new List<List<string>>();
            // The query matches both workid and taskname. When nothing matches, the result is
            // null, while the out lists, which are read by workid alone, are still filled.
            return tool.QueryModel<ProcessDetailModel>(data, @"SELECT p.workid, p.taskname, e.emplname, p.content, p.statu, p.addtime, p.opertype,
                COALESCE(to_char(p.paydate, 'YYYY-MM-DD'), '') AS paydate, p.payaccount FROM process p LEFT JOIN employee e ON e.emplid = p.emplid
                WHERE p.workid = @workid AND p.taskname = @taskname", new { workid, taskname });
        }

        /// <summary>删除一条待办（知会已读）</summary>
        public static int delPeoceNews(int procenewsid, string data)
        {
            // Returns the number of rows deleted, which is 0 if the to-do is already gone.
            return tool.Execute(data, "DELETE FROM procenews WHERE id = @procenewsid", new { procenewsid });
        }

        /// <summary>可选的出款账号</summary>
        public static List<string> GetList_CKZH(string workid, string data)
        {
            // Reads column zh of every ckzh row in id order.
            return tool.Query(data, "SELECT zh FROM ckzh ORDER BY id").Rows.Cast<System.Data.DataRow>().Select(r => (string)r["zh"]).ToList();
        }

        /// <summary>出款确认：记下出款日期、账号和经办人（已出款的不改）</summary>
        public static int CKOperation(int emplid, string emplname, int workid, string ckrq, string ckzh, string data, string taskname)
        {
            // paydate IS NULL makes confirmation one-time, so a second call returns 0. ckrq is
            // cast to date in the database, so an unparsable value fails the statement.
            return tool.Execute(data, @"UPDATE process SET paydate = CAST(@ckrq AS date), payaccount = @ckzh, ckemplid = @emplid, ckemplname = @emplname
                WHERE workid = @workid AND taskname = @taskname AND paydate IS NULL", new { ckrq, ckzh = ckzh ?? "", emplid, emplname, workid, taskname });
        }

        /// <summary>出款撤销（未出款的不改）</summary>
        public static int CKOperation(int workid, string data, string taskname)
        {
            // Undo touches only rows that have a paydate, and it resets the account and handler to
            // '' and 0.
            return tool.Execute(data, @"UPDATE process SET paydate = NULL, payaccount = '', ckemplid = 0, ckemplname = ''
                WHERE workid = @workid AND taskname = @taskname AND paydate IS NOT NULL", new { workid, taskname });
        }

        /// <summary>流程内容</summary>
        public static IList<TaskProcmodel> getTaskProcList(string data)
        {
            return tool.QueryList<TaskProcmodel>(data, "SELECT id, name FROM taskproc ORDER BY id");
        }

        /// <summary>流程内容下的审批流程</summary>
        public static IList<Processspmodel> AddProcessList(int taskProcID, string data)
        {
            return tool.QueryList<Processspmodel>(data, "SELECT proceid, procename FROM proce WHERE taskprocid = @taskProcID ORDER BY proceid", new { taskProcID });
        }

        /// <summary>审批流程的审批人，按步骤</summary>
        public static IList<SpEmpModel> selSp(int proceID, string data)
        {
            // Approvers are ordered by step, then by id within the same step.
            return tool.QueryList<SpEmpModel>(data, @"SELECT e.emplid, e.emplname FROM proceemp pe JOIN employee e ON e.emplid = pe.emplid
                WHERE pe.proceid = @proceID ORDER BY pe.step, pe.id", new { proceID });
        }

        /// <summary>@emplid 的店长：同部门的另一位管理人员（请假、预约的审批人）</summary>
        internal const string StoreManager = @"(SELECT m.emplid FROM employee m JOIN employee a ON a.deptid = m.deptid
                    WHERE a.emplid = @emplid AND m.emplid <> a.emplid AND m.dutyname <> '员工' ORDER BY m.emplid LIMIT 1)";

        /// <summary>
        /// 请假申请：审批人为 spname（战区总监选定），否则 spid，都为 0 时为申请人本部门的第一位管理人员；成功返回空串
        /// </summary>
        public static string QjsqAddList(int emplID, string Qjlb, string Qjqsrq, string Qjqssj, string Qjjsrq, string Qjjssj, double Qjts, string Qjsy,
            string spyj, string spjg, int spid, string sprq, int creatorId, string creatorName, int spname, string data)
        {
            // The approver is the first non-zero value of spname, spid and StoreManager's result,
            // else 0. Example: spname 0 and spid 15 give 15; when both are 0, the lowest-numbered
            // other non-员工 in the applicant's department is used.
            tool.Execute(data, @"INSERT INTO qjxx (emplid, qjlb, qjqsrq, qjqssj, qjjsrq, qjjssj, qjts, qjsy, spyj, spjg, creatorid, creatorname, spemplid)
                VALUES (@emplID, @Qjlb, @Qjqsrq, @Qjqssj, @Qjjsrq, @Qjjssj, @Qjts, @Qjsy, @spyj, @spjg, @creatorId, @creatorName,
                COALESCE(NULLIF(@spname, 0), NULLIF(@spid, 0), " + StoreManager + ", 0))",
                new { emplID, Qjlb, Qjqsrq, Qjqssj = Qjqssj ?? "", Qjjsrq, Qjjssj = Qjjssj ?? "", Qjts, Qjsy = Qjsy ?? "", spyj, spjg, creatorId, creatorName, spname, spid });
            // Returns "" once Execute comes back; the affected-row count is not checked.
            return "";
        }

        /// <summary>待 emplid 审批的请假</summary>
        public static IList<qjspList> selSpList(int emplid, string data)
        {
            // spjg is not filtered, so decided requests are listed alongside pending ones.
            return tool.QueryList<qjspList>(data, @"SELECT q.id, e.emplname, q.qjlb, q.qjqsrq, q.qjjsrq, q.qjts, q.spjg, q.addtime FROM qjxx q
                JOIN employee e ON e.emplid = q.emplid WHERE q.spemplid = @emplid ORDER BY q.addtime DESC, q.id DESC", new { emplid });
        }

        /// <summary>请假详细</summary>
        public static IList<LeaveModel> getleavedetails(int workid, string data)
        {
            // The LEFT JOIN leaves spname null when no employee matches spemplid, for example when
            // it is 0.
            return tool.QueryList<LeaveModel>(data, @"SELECT q.id, q.emplid, e.emplname, q.qjlb, q.qjqsrq, q.qjqssj, q.qjjsrq, q.qjjssj, q.qjts, q.qjsy,
                s.emplname AS spname, q.spyj, q.spjg, q.addtime FROM qjxx q JOIN employee e ON e.emplid = q.emplid
                LEFT JOIN employee s ON s.emplid = q.spemplid WHERE q.id = @workid", new { workid });
        }

        /// <summary>请假审批（已审批的不再改）</summary>
        public static int QjsP(int qjxxid, string spyj, string spjg, string data)
        {
            // spjg = '' limits the update to undecided requests. A null or empty spjg writes ''
            // and leaves the request pending.
            return tool.Execute(data, "UPDATE qjxx SET spyj = @spyj, spjg = @spjg WHERE id = @qjxxid AND spjg = ''",
                new { spyj = spyj ?? "", spjg = spjg ?? "", qjxxid });
        }

        /// <summary>请假审批人：在职的管理人员</summary>
        public static IList<SpEmpModel> selqjsp(string data)
        {
            // Excludes plain 员工 and accounts marked 停用.
            return tool.QueryList<SpEmpModel>(data, "SELECT emplid, emplname FROM employee WHERE dutyname <> '员工' AND accostatu <> '停用' ORDER BY emplid");
        }

        /// <summary>
        /// 外出报备：存报备，再按流程人员（ygidStr 员工、lcmcStr 流程名称、czlxStr 操作类型，逗号分隔）发待办；
        /// 成功返回空串，失败返回错误信息
        /// </summary>
        public static string WcbbAddList(int emplID, string bbrq, string bbsj, string bbdd, string bbsy, int creatorId, string creatorName, string remark, string spzt,
            string lcidStr, string lcmcStr, string ygidStr, string czlxStr, string data)
        {
            // Any exception, including a non-numeric id in ygidStr, is returned as its message
            // rather than thrown.
            try
            {
                // RETURNING id gives the new report's id, which becomes the workid of each to-do
                // row.
                int id = Convert.ToInt32(tool.Scalar(data, @"INSERT INTO wcbb (emplid, bbrq, bbsj, bbdd, bbsy, creatorid, creatorname, remark, spzt)
                    VALUES (@emplID, @bbrq, @bbsj, @bbdd, @bbsy, @creatorId, @creatorName, @remark, @spzt) RETURNING id",
                    new { emplID, bbrq, bbsj = bbsj ?? "", bbdd = bbdd ?? "", bbsy = bbsy ?? "", creatorId, creatorName, remark, spzt }));
                // The three lists are matched by position: the i-th employee gets the i-th
                // operation type and the i-th process name.
                string[] ygid = (ygidStr ?? "").Split(',');
                string[] lcmc = (lcmcStr ?? "").Split(',');
                string[] czlx = (czlxStr ?? "").Split(',');
                for (int i = 0; i < ygid.Length; i++)
                {
                    // Empty entries, such as those from a trailing comma or an empty ygidStr, are
                    // skipped.
                    if (ygid[i] == "") continue;
                    // Example: ygidStr "5,,8" with czlxStr "知会" gives employee 5 the type 知会 and
                    // skips the empty entry. Employee 8 gets the default 审批 and an empty process
                    // name, because the other lists are shorter.
                    tool.Execute(data, "INSERT INTO procenews (workid, taskname, emplid, opertype, procename) VALUES (@id, '外出报备', @emplid, @opertype, @procename)",
                        new { id, emplid = Convert.ToInt32(ygid[i]), opertype = i < czlx.Length && czlx[i] != "" ? czlx[i] : "审批", procename = i < lcmc.Length ? lcmc[i] : "" });
                }
                return "";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }
}
