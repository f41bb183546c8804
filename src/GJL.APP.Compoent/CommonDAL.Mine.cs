/*
 * Queries for the personal pages: approvals this employee made, the attachment folder of a task
 * type, and paged customer follow-ups. getSPJLList runs a count and a page query over one shared
 * FROM/WHERE string and one parameter object, so both see the same filter.
 */
using System;
using System.Collections.Generic;
using ApiModel;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>
        /// emplid 审过的流程：按流程类型、审批日期（sprq）、提交日期（tjrq）筛选，空为不限；totalnum 为总页数
        /// </summary>
        public static IList<SPJLModel> getSPJLList(int emplid, string taskName, string sprq1, string sprq2, string tjrq1, string tjrq2, int pageIndex, int pageSize, ref int totalnum, string data)
        {
            // An empty date string becomes -infinity or infinity, which leaves that bound open.
            // Each end date gets + 1, so an end date of day D keeps every row before D + 1 and the
            // whole end day is included.
            const string where = @" FROM processjl j JOIN process p ON p.workid = j.workid LEFT JOIN employee e ON e.emplid = p.emplid
                WHERE j.emplid = @emplid AND (@taskName = '' OR p.taskname = @taskName)
                AND j.addtime >= COALESCE(CAST(NULLIF(@sprq1, '') AS date), '-infinity') AND j.addtime < COALESCE(CAST(NULLIF(@sprq2, '') AS date) + 1, 'infinity')
                AND p.addtime >= COALESCE(CAST(NULLIF(@tjrq1, '') AS date), '-infinity') AND p.addtime < COALESCE(CAST(NULLIF(@tjrq2, '') AS date) + 1, 'infinity')";
            // pageIndex is 1-based and values below 1 count as page 1; pageIndex 3 with pageSize
            // 10 skips 20 rows.
            var paras = new { emplid, taskName = taskName ?? "", sprq1 = sprq1 ?? "", sprq2 = sprq2 ?? "", tjrq1 = tjrq1 ?? "", tjrq2 = tjrq2 ?? "",
                size = pageSize, skip = (Math.Max(pageIndex, 1) - 1) * pageSize };
            int count = Convert.ToInt32(tool.Scalar(data, "SELECT count(*)" + where, paras));
            // Rounds up, so 21 rows at size 10 give 3 pages; a pageSize of 0 throws
            // DivideByZeroException.
            totalnum = (count + pageSize - 1) / pageSize;
            return tool.QueryList<SPJLModel>(data, @"SELECT p.workid, p.taskname, e.emplname, j.result, j.spyj, to_char(j.addtime, 'YYYY-MM-DD HH24:MI') AS sptime,
                to_char(p.addtime, 'YYYY-MM-DD HH24:MI') AS tjtime" + where + " ORDER BY j.addtime DESC, j.id DESC LIMIT @size OFFSET @skip", paras);
        }

        /// <summary>流程附件所在的目录</summary>
        public static string getFtpPath(string task, string data)
        {
            // An unknown task gives an empty string.
            return (string)tool.Scalar(data, "SELECT ftppath FROM taskproc WHERE name = @task", new { task }) ?? "";
        }

        /// <summary>客源跟进的第 pageId 页（每页 20 条，0 为第一页）</summary>
        public static IList<CustomerGJModel> loadGenjinList(int emplid, int customerId, int pageId, string seeKind, string data)
        {
            // pageId is 0-based here, unlike getSPJLList, so page 2 skips 40 rows.
            return tool.QueryList<CustomerGJModel>(data, @"SELECT g.autoid, g.gjid, g.gjtype, g.content AS gjinfo, g.mode, g.houseids AS houseid, e.emplname,
                to_char(g.addtime, 'YYYY-MM-DD HH24:MI') AS createtime FROM genjin g LEFT JOIN employee e ON e.emplid = g.emplid
                WHERE g.kind = '客源' AND g.objid = @customerId ORDER BY g.addtime DESC, g.id DESC LIMIT 20 OFFSET @skip", new { customerId, skip = pageId * 20 });
        }
    }
}
