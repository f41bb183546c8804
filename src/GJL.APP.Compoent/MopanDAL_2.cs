/*
 * Gives the newer mopan flow its entry points by reusing MopanDAL's start and record routines with
 * fixed extra arguments, and adds a per-participant accuracy report over mp_cy and mp_jilu.
 */
using System;
using System.Collections.Generic;
using ApiModel;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 默盘（新）：可限定每人数量与截止时间，并统计正确率；与 MopanDAL 共用默盘的表
    /// </summary>
    public partial class MopanDAL_2
    {
        /// <summary>发起默盘（返回码：100 已有未关闭的默盘（提示为空）或有员工仍在默盘中（"姓名,"），200 发起成功）</summary>
        public static IList<MP_FaqiModel> MPproc_Faqi2(string emplid, string data, string cyids, string bmid, string mpcount, string mptime)
        {
            return MopanDAL.Faqi(emplid, data, cyids, bmid, mpcount, mptime, 100, ",");
        }

        /// <summary>默盘记录：另有 "-5" 已达指定数量，"-6" 超出默盘时间</summary>
        public static string MPproc_Mpjilu2(string emplid, string data, string mpid, string lp, string hx, string dz, string dy, string fh, string jm, string tn, string bj, string dijia)
        {
            return MopanDAL.Jilu(emplid, data, mpid, lp, hx, dz, dy, fh, jm, tn, bj, dijia, true);
        }

        /// <summary>默盘 mpid 中各参与员工（eid 非 "0" 时只此人）的记录数与正确率；没有记录时正确率为 "%"</summary>
        public static IList<MP_ZQL> Mp_zhengquelv(string mpid, string eid, string data)
        {
            // The LEFT JOIN keeps participants who have no records, with count 0. For them NULLIF
            // turns the division into NULL and COALESCE makes it '', so zql is "%". With 3 correct
            // out of 4 records, 100.0*3/4 rounds to 75 and zql is "75%". A non-numeric mpid or eid
            // makes Convert.ToInt32 throw.
            return tool.QueryList<MP_ZQL>(data, @"SELECT e.emplid, e.emplname, count(j.jiluid) AS count,
                COALESCE(round(100.0 * sum(j.iszq) / NULLIF(count(j.jiluid), 0))::text, '') || '%' AS zql
                FROM mp_cy c JOIN employee e ON e.emplid = c.emplid LEFT JOIN mp_jilu j ON j.mpid = c.mpid AND j.emplid = c.emplid
                WHERE c.mpid = @m AND (@eid = 0 OR c.emplid = @eid) GROUP BY e.emplid, e.emplname ORDER BY e.emplid",
                new { m = Convert.ToInt32(mpid), eid = Convert.ToInt32(eid) });
        }
    }
}
