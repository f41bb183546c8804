/*
 * Supports dual-dial calls and the checks done before approval. GetCusPhone finds the number to
 * dial for a task, GetPhoneInfo and GetEmployeeInfo give the caller's virtual line and details,
 * and AddCallInfo records the call in talk_detail. The other methods return counts and latest rows
 * from genjin, protocol, proce_news and talk_detail, and a caller combines them into its decision.
 */
using System;
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 双拨（号盾）：要拨的电话、虚拟号码、通话记录，以及审批前是否需要回访的各项检查
    /// </summary>
    public partial class HaoDunDAL
    {
        /// <summary>号盾接口的请求头</summary>
        public static Dictionary<string, string> GetDefaultHeaders
        {
            // A new dictionary is built on every read, so a caller that adds headers does not
            // change what later callers get.
            get { return new Dictionary<string, string> { { "Accept", "application/json" } }; }
        }

        /// <summary>
        /// 任务单上要拨的电话：房源任务拨业主，客源任务拨客户；房源探索、客源销售的 workid 为跟进编号。deptID 为房客源所属部门
        /// </summary>
        public static string GetCusPhone(string data, string workid, string taskname, ref int deptID)
        {
            string sql;
            switch (taskname)
            {
                case "新增房源": sql = "SELECT ownertel1 AS tel, deptid FROM house WHERE houseid = @id"; break;
                case "新增客源": sql = "SELECT phone AS tel, deptid FROM customer WHERE custid = @id"; break;
                // For follow-up tasks workid is a genjin id, and the kind filter makes sure objid
                // is read as a house id here and as a customer id in the next case.
                case "房源探索": sql = "SELECT h.ownertel1 AS tel, h.deptid FROM genjin g JOIN house h ON h.houseid = g.objid WHERE g.id = @id AND g.kind = '房源'"; break;
                case "客源销售": sql = "SELECT c.phone AS tel, c.deptid FROM genjin g JOIN customer c ON c.custid = g.objid WHERE g.id = @id AND g.kind = '客源'"; break;
                // An unknown taskname returns an empty number and leaves deptID as it was.
                default: return "";
            }
            var dt = tool.Query(data, sql, new { id = tool.ToInt(workid) });
            // When no row matches, deptID also keeps the value the caller passed.
            if (dt.Rows.Count == 0) return "";
            deptID = (int)dt.Rows[0]["deptid"];
            return (string)dt.Rows[0]["tel"];
        }

        /// <summary>该任务单最新的审批消息；没有时为空对象</summary>
        public static ProceNewsInfo GetSpInfo(string taskname, string workid, string data)
        {
            // Sorting by createtime in descending order with LIMIT 1 keeps only the newest
            // approval message.
            return tool.QueryModel<ProceNewsInfo>(data, @"SELECT p.createtime, p.taskid, p.workid FROM proce_news p JOIN tasktype t ON t.taskid = p.taskid
                WHERE t.taskname = @taskname AND p.workid = @workid ORDER BY p.createtime DESC LIMIT 1", new { taskname, workid = tool.ToInt(workid) }) ?? new ProceNewsInfo();
        }

        /// <summary>员工的虚拟号码与真实号码；未绑定时外显号码为空</summary>
        public static PhoneInfo GetPhoneInfo(string emplid, string data)
        {
            // The LEFT JOIN still returns an employee who has no virtual number bound, with
            // calling_display and subid null.
            return tool.QueryModel<PhoneInfo>(data, @"SELECT v.calling_display, v.subid, e.phone FROM employee e
                LEFT JOIN virtualphone v ON v.emplid = e.emplid WHERE e.emplid = @emplid", new { emplid = tool.ToInt(emplid) }) ?? new PhoneInfo();
        }

        /// <summary>员工编号、姓名、部门；没有时为空对象</summary>
        public static Employee GetEmployeeInfo(string emplid, string data)
        {
            return tool.QueryModel<Employee>(data, "SELECT emplid, emplname, deptid FROM employee WHERE emplid = @emplid", new { emplid = tool.ToInt(emplid) }) ?? new Employee();
        }

        /// <summary>记下一次双拨</summary>
        public static int AddCallInfo(Talk_Detail td, string data)
        {
            // A null display number, calling number or name is stored as an empty string; TaskID,
            // WorkID and DeptID go through tool.ToInt.
            return tool.Execute(data, @"INSERT INTO talk_detail (callid, called_num, calling_display, calling_num, createtime, taskid, workid, emplid, emplname, deptid)
                VALUES (@CallId, @Called_Num, @Calling_Display, @Calling_Num, @CreateTime, @TaskID, @WorkID, @EmplID, @EmplName, @DeptID)",
                new { td.CallId, td.Called_Num, Calling_Display = td.Calling_Display ?? "", Calling_Num = td.Calling_Num ?? "", CreateTime = Convert.ToDateTime(td.CreateTime),
                    TaskID = tool.ToInt(td.TaskID), WorkID = tool.ToInt(td.WorkID), td.EmplID, EmplName = td.EmplName ?? "", DeptID = tool.ToInt(td.DeptID) });
        }

        /// <summary>客源销售（10）、房源探索（11）的跟进：跟进类型、客户、房源</summary>
        public static cs getgj(int taskid, string workid, string data)
        {
            // The CASEs split objid by kind: a 房源 follow-up with objid 57 gives houseid 57 and
            // customerid 0.
            return tool.QueryModel<cs>(data, @"SELECT gjid, CASE WHEN kind = '客源' THEN objid ELSE 0 END AS customerid,
                CASE WHEN kind = '房源' THEN objid ELSE 0 END AS houseid FROM genjin WHERE id = @id", new { id = tool.ToInt(workid) }) ?? new cs();
        }

        /// <summary>该任务单是否优先单（优先单不必回访）</summary>
        public static int getTask(int taskid, int workid, string data)
        {
            // This returns the number of matching rows, so it can be above 1 when several priority
            // messages exist.
            return Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM proce_news WHERE taskid = @taskid AND workid = @workid AND youxian = 1", new { taskid, workid }));
        }

        /// <summary>kind 1：客户电话（id 为客户编号）；kind 2：业主电话（id 为房源编号）。没有时为 null</summary>
        public static talklogic CustomerInfo(int kind, string id, string data)
        {
            // Any kind other than 1 reads the owner numbers of a house; the aliases fill different
            // talklogic properties for customers and for owners.
            string sql = kind == 1
                ? "SELECT phone AS customertel1, phone2 AS customertel2 FROM customer WHERE custid = @id"
                : "SELECT ownertel1, ownertel2 FROM house WHERE houseid = @id";
            return tool.QueryModel<talklogic>(data, sql, new { id = tool.ToInt(id) });
        }

        /// <summary>员工与这两个电话最长的一次通话；没有通话时为 null</summary>
        public static ShenHe getshenhe(string tel1, string tel2, int emplid, string data)
        {
            // A null number becomes an empty string, which called_num <> '' never matches;
            // ordering by talk_time in descending order picks the longest call.
            return tool.QueryModel<ShenHe>(data, @"SELECT talk_time FROM talk_detail WHERE emplid = @emplid AND called_num <> ''
                AND called_num IN (@tel1, @tel2) ORDER BY talk_time DESC LIMIT 1", new { emplid, tel1 = tel1 ?? "", tel2 = tel2 ?? "" });
        }

        /// <summary>房源探索（11）该单最新审批的提交人与审批人；没有时为 null</summary>
        public static ydf getshenhe(string workid, string data)
        {
            // This overloads the number check above by parameter list; taskid 11 is fixed in the
            // query.
            return tool.QueryModel<ydf>(data, "SELECT emplid, sprid FROM proce_news WHERE taskid = 11 AND workid = @workid ORDER BY createtime DESC LIMIT 1",
                new { workid = tool.ToInt(workid) });
        }

        /// <summary>
        /// 租售、带看的跟进数：1 出租、2 出售（跟进 workid 的房源），3 带看（客户 workid），4 带看（跟进 workid 的客户）
        /// </summary>
        public static int gettszt(int kind, string workid, string data)
        {
            string sql;
            switch (kind)
            {
                case 1:
                case 2:
                    // Kinds 1 and 2 join genjin to itself: w is the follow-up workid and g is
                    // every follow-up of the same house. For example, kind 2 with a workid on
                    // house 57 counts the 出售 follow-ups of house 57.
                    sql = @"SELECT count(*) FROM genjin g JOIN genjin w ON w.kind = '房源' AND g.objid = w.objid
                        WHERE w.id = @id AND g.kind = '房源' AND g.gjtype = @gjtype"; break;
                case 3:
                    sql = "SELECT count(*) FROM genjin g WHERE g.kind = '客源' AND g.objid = @id AND g.gjtype = @gjtype"; break;
                default:
                    // Any kind other than 1 to 3 comes here and reads the customer of follow-up
                    // workid; this case and kind 3 both count 带看.
                    sql = @"SELECT count(*) FROM genjin g JOIN genjin w ON w.kind = '客源' AND g.objid = w.objid
                        WHERE w.id = @id AND g.kind = '客源' AND g.gjtype = @gjtype"; break;
            }
            string gjtype = kind == 1 ? "出租" : kind == 2 ? "出售" : "带看";
            return Convert.ToInt32(tool.Scalar(data, sql, new { id = tool.ToInt(workid), gjtype }));
        }

        /// <summary>客户的成交数</summary>
        public static int getcj(int custid, string data)
        {
            return Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM protocol WHERE custid = @custid", new { custid }));
        }

        /// <summary>店长（emplid）陪看该客户的次数</summary>
        public static int getdzpk(int custid, int emplid, string workid, string data)
        {
            // Only 陪看 follow-ups that emplid wrote on this customer are counted.
            return Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM genjin WHERE kind = '客源' AND objid = @custid AND emplid = @emplid AND gjtype = '陪看'",
                new { custid, emplid }));
        }

        /// <summary>客户的跟进数</summary>
        public static int checkxz(int custid, string data)
        {
            return Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM genjin WHERE kind = '客源' AND objid = @custid", new { custid }));
        }

        /// <summary>员工今天有通话时长的双拨条数</summary>
        public static int lyts(int emplid, string data)
        {
            // talk_time > 0 leaves out calls with no talk time, and addtime >= current_date keeps
            // only today's calls.
            return Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM talk_detail WHERE emplid = @emplid AND talk_time > 0 AND addtime >= current_date", new { emplid }));
        }
    }
}
