/*
 * Runs memory-check rounds and mortgage lookups. Faqi opens a round by writing one mp row and one
 * mp_cy row per participant. Participants add entries through Jilu, which matches each entry to an
 * active house and scores it. The list and count methods read mp_jilu back, and after MP_CloseMP
 * sets isclose, Jilu refuses new records. The mortgage methods read details and history, and they
 * clear the login user's reminders once the history has been viewed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ApiModel;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 默盘：发起人选员工开一轮，员工凭记忆录房源（栋座、单元、房号、面积、报价），与房源相符即正确；
    /// 以及按揭详情、历史跟进与按揭提醒
    /// </summary>
    public partial class MopanDAL
    {
        /// <summary>按揭详情</summary>
        public static IList<AjdetailModel> Ajdetail(string data, string ajid)
        {
            // SELECT * maps whatever columns ajxx has onto the model; ajid must be numeric text,
            // or Convert.ToInt32 throws.
            return tool.QueryList<AjdetailModel>(data, "SELECT * FROM ajxx WHERE ajid = @ajid", new { ajid = Convert.ToInt32(ajid) });
        }

        /// <summary>按揭的历史跟进；看过即把登录人关于这笔按揭的提醒置为已处理</summary>
        public static IList<AjztgxModel> HistoryRecord(string data, string ajid, int emplid)
        {
            int id = Convert.ToInt32(ajid);
            // This runs before the read, so viewing the history removes these reminders from
            // SelectAjtx, which lists only rows with isdone = 0.
            tool.Execute(data, "UPDATE ajtx SET isdone = 1 WHERE emplid = @emplid AND ajid = @id", new { emplid, id });
            return tool.QueryList<AjztgxModel>(data, "SELECT id, ajid, zt, ztrq, bz, emplname, addtime FROM ajztgx WHERE ajid = @id ORDER BY id", new { id });
        }

        /// <summary>登录人未处理的按揭提醒</summary>
        public static IList<Ajtxinfo> SelectAjtx(int emplid, string data)
        {
            // The LEFT JOIN keeps reminders whose mortgage row no longer exists, and their fields
            // then come back as empty strings.
            return tool.QueryList<Ajtxinfo>(data, @"SELECT t.ajid, COALESCE(a.ajbh, '') AS ajbh, COALESCE(a.wydz, '') AS wydz, t.infotype, t.content AS infostr,
                COALESCE(to_char(a.ztrq, 'YYYY-MM-DD'), '') AS ztrq
                FROM ajtx t LEFT JOIN ajxx a ON a.ajid = t.ajid WHERE t.emplid = @emplid AND t.isdone = 0 ORDER BY t.id DESC", new { emplid });
        }

        /// <summary>发起默盘（返回码：-3 已有未关闭的默盘，100 有员工仍在默盘中，200 发起成功）</summary>
        public static IList<MP_FaqiModel> MPproc_Faqi(string emplid, string data, string cyids, string bmid)
        {
            // Passing "0" for count and time means no per-person limit and no deadline; -3 marks
            // an existing open round, and names get no separator.
            return Faqi(emplid, data, cyids, bmid, "0", "0", -3, "");
        }

        /// <summary>
        /// 发起：发起人已有未关闭的默盘时返回 (openId, "")；参与员工（cyids，"0" 为 bmid 部门，bmid 也为 "0" 时为本部门）
        /// 有人还在未关闭的默盘中时每人一行 (100, 姓名 + sep)；否则开一轮，返回 (200, "发起成功")
        /// </summary>
        internal static IList<MP_FaqiModel> Faqi(string emplid, string data, string cyids, string bmid, string mpcount, string mptime, int openId, string sep)
        {
            int e = Convert.ToInt32(emplid);
            // An initiator may hold only one open round, and a second attempt returns openId
            // without any further database work.
            if (Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM mp WHERE emplid = @e AND isclose = 0", new { e })) > 0)
            {
                return new List<MP_FaqiModel> { new MP_FaqiModel { Id = openId, Strs = "" } };
            }
            // A cyids list is parsed with int.Parse, so a non-numeric entry throws and an empty
            // string gives no participants. For "0", NULLIF turns bmid 0 into the initiator's own
            // department, so bmid "0" for someone in department 5 selects all of department 5, the
            // initiator included.
            int[] ids = cyids != "0"
                ? cyids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray()
                : tool.Query(data, "SELECT emplid FROM employee WHERE deptid = COALESCE(NULLIF(@d, 0), (SELECT deptid FROM employee WHERE emplid = @e))",
                    new { d = Convert.ToInt32(bmid), e }).Rows.Cast<DataRow>().Select(r => (int)r[0]).ToArray();
            // A participant who is already in any open round, whoever started it, blocks the whole
            // launch, and each such name comes back with code 100.
            var busy = tool.QueryList<MP_FaqiModel>(data, @"SELECT 100 AS id, e.emplname || @sep AS strs FROM employee e WHERE e.emplid = ANY(@ids)
                AND EXISTS (SELECT 1 FROM mp_cy c JOIN mp m ON m.mpid = c.mpid WHERE c.emplid = e.emplid AND m.isclose = 0) ORDER BY e.emplid", new { sep, ids });
            if (busy.Count > 0)
            {
                return busy;
            }
            // The CTE inserts the round and, in the same statement, one mp_cy row per id through
            // unnest; mptime "0" becomes a NULL deadline.
            tool.Execute(data, @"WITH m AS (INSERT INTO mp (emplid, mpcount, mptime) VALUES (@e, @mpcount, CAST(NULLIF(@mptime, '0') AS timestamp)) RETURNING mpid)
                INSERT INTO mp_cy (mpid, emplid) SELECT m.mpid, u FROM m, unnest(@ids) u",
                new { e, mpcount = Convert.ToInt32(mpcount), mptime, ids });
            return new List<MP_FaqiModel> { new MP_FaqiModel { Id = 200, Strs = "发起成功" } };
        }

        /// <summary>默盘记录："-2" 默盘已关闭，"-1" 重复提交，"-4" 房源不存在或非有效，"1" 成功</summary>
        public static string MPproc_Mpjilu(string emplid, string data, string mpid, string lp, string hx, string dz, string dy, string fh, string jm, string tn, string bj, string dijia)
        {
            // limits is false here, so the deadline and the per-person count are not enforced.
            return Jilu(emplid, data, mpid, lp, hx, dz, dy, fh, jm, tn, bj, dijia, false);
        }

        /// <summary>记一条默盘；limits 时还查截止时间（"-6"）与每人数量（"-5"）</summary>
        internal static string Jilu(string emplid, string data, string mpid, string lp, string hx, string dz, string dy, string fh, string jm, string tn, string bj, string dijia, bool limits)
        {
            int e = Convert.ToInt32(emplid), m = Convert.ToInt32(mpid);
            // late is false when mptime is null, so a round with no deadline never returns -6.
            DataTable mp = tool.Query(data, "SELECT isclose, mpcount, COALESCE(mptime < now(), false) AS late FROM mp WHERE mpid = @m", new { m });
            if (mp.Rows.Count == 0 || (int)mp.Rows[0]["isclose"] == 1) return "-2";
            if (limits && (bool)mp.Rows[0]["late"]) return "-6";
            int mine = Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM mp_jilu WHERE mpid = @m AND emplid = @e", new { m, e }));
            // mpcount 0 means no limit; with mpcount 3, a fourth record (mine = 3) gets -5.
            if (limits && (int)mp.Rows[0]["mpcount"] > 0 && mine >= (int)mp.Rows[0]["mpcount"]) return "-5";
            var where = new { m, e, lp, dz, dy, fh };
            // A duplicate means the same employee, round, building, dz, dy and fh. buildid is
            // compared as text, so lp must match exactly, and "0123" does not match building 123.
            if (Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM mp_jilu WHERE mpid = @m AND emplid = @e AND buildid::text = @lp AND dz = @dz AND dy = @dy AND fh = @fh", where)) > 0) return "-1";
            // Only an active house can match, and when several match, the lowest houseid wins.
            object houseid = tool.Scalar(data, "SELECT houseid FROM house WHERE buildid::text = @lp AND dz = @dz AND dy = @dy AND fh = @fh AND statu = '有效' ORDER BY houseid LIMIT 1", where);
            if (houseid == null) return "-4";
            // iszq is 1 only when the house's area equals jm and its price equals bj as numbers,
            // so area 89.5 and price 120 with jm "89.5" and bj "120" gives 1. An empty jm or bj
            // becomes NULL and gives 0, and non-numeric text makes the cast fail in the database.
            tool.Execute(data, @"INSERT INTO mp_jilu (mpid, emplid, buildid, houseid, hx, dz, dy, fh, jm, tn, bj, dijia, iszq)
                SELECT @m, @e, h.buildid, h.houseid, @hx, @dz, @dy, @fh, @jm, @tn, @bj, @dijia,
                CASE WHEN h.area = CAST(NULLIF(@jm, '') AS numeric) AND h.price = CAST(NULLIF(@bj, '') AS numeric) THEN 1 ELSE 0 END
                FROM house h WHERE h.houseid = @houseid",
                new { m, e, hx = hx ?? "", dz, dy, fh, jm = jm ?? "", tn = tn ?? "", bj = bj ?? "", dijia = dijia ?? "", houseid });
            return "1";
        }

        /// <summary>
        /// The inner joins drop records whose employee or building row is missing; the trailing
        /// space lets a JOIN or WHERE follow.
        /// </summary>
        const string JiluSql = @"SELECT j.jiluid, j.mpid, j.emplid, e.emplname, b.buildname, j.hx, j.dz, j.dy, j.fh, j.jm, j.tn, j.bj, j.iszq, j.addtime
            FROM mp_jilu j JOIN employee e ON e.emplid = j.emplid JOIN build b ON b.buildid = j.buildid ";

        /// <summary>员工 ygid 在登录人发起的未关闭默盘中的记录</summary>
        public static IList<MPproc_ListModel> MPproc_ListA(string emplid, string data, string ygid)
        {
            // This covers every open round the login user started, not just one mpid.
            return tool.QueryList<MPproc_ListModel>(data, JiluSql + "JOIN mp m ON m.mpid = j.mpid WHERE m.emplid = @e AND m.isclose = 0 AND j.emplid = @yg ORDER BY j.jiluid DESC",
                new { e = Convert.ToInt32(emplid), yg = Convert.ToInt32(ygid) });
        }

        /// <summary>登录人在默盘 mpid 中的记录</summary>
        public static IList<MPproc_ListModel> MPproc_ListB(string emplid, string data, string mpid)
        {
            return tool.QueryList<MPproc_ListModel>(data, JiluSql + "WHERE j.mpid = @m AND j.emplid = @e ORDER BY j.jiluid DESC",
                new { e = Convert.ToInt32(emplid), m = Convert.ToInt32(mpid) });
        }

        /// <summary>删除登录人的一条默盘记录</summary>
        public static int MPproc_DelListB(string emplid, string data, string mpid, string jiluid)
        {
            // Matching on mpid and emplid as well means users can delete only their own record in
            // that round; otherwise no row is removed.
            return tool.Execute(data, "DELETE FROM mp_jilu WHERE jiluid = @j AND mpid = @m AND emplid = @e",
                new { j = Convert.ToInt32(jiluid), m = Convert.ToInt32(mpid), e = Convert.ToInt32(emplid) });
        }

        /// <summary>登录人发起的未关闭默盘的参与员工及各自记录数</summary>
        public static IList<MP_AllYGModel> MP_AllYG(string emplid, string data)
        {
            // The LEFT JOIN gives participants who have no records a count of 0.
            return tool.QueryList<MP_AllYGModel>(data, @"SELECT m.mpid, e.emplid, e.emplname, count(j.jiluid) AS count
                FROM mp m JOIN mp_cy c ON c.mpid = m.mpid JOIN employee e ON e.emplid = c.emplid
                LEFT JOIN mp_jilu j ON j.mpid = m.mpid AND j.emplid = c.emplid
                WHERE m.emplid = @e AND m.isclose = 0 GROUP BY m.mpid, e.emplid, e.emplname ORDER BY e.emplid", new { e = Convert.ToInt32(emplid) });
        }

        /// <summary>默盘 mpid 中已提交记录的员工数</summary>
        public static int MP_Ygtj(string emplid, string data, string mpid)
        {
            return Convert.ToInt32(tool.Scalar(data, "SELECT count(DISTINCT emplid) FROM mp_jilu WHERE mpid = @m", new { m = Convert.ToInt32(mpid) }));
        }

        /// <summary>登录人在默盘 mpid 中的记录数</summary>
        public static int MP_Count(string emplid, string data, string mpid)
        {
            return Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM mp_jilu WHERE mpid = @m AND emplid = @e",
                new { m = Convert.ToInt32(mpid), e = Convert.ToInt32(emplid) }));
        }

        /// <summary>发起人关闭默盘</summary>
        public static int MP_CloseMP(string emplid, string data, string mpid)
        {
            // Only the initiator's open round is updated, so closing it again, or by someone else,
            // changes no row.
            return tool.Execute(data, "UPDATE mp SET isclose = 1 WHERE mpid = @m AND emplid = @e AND isclose = 0",
                new { m = Convert.ToInt32(mpid), e = Convert.ToInt32(emplid) });
        }

        /// <summary>登录人的默盘权限，及参与中的（MpID）与自己发起的（FqMpID）未关闭默盘</summary>
        public static IList<MPproc_QuanxianModel2> MPproc_Quanxian2(string emplid, string data)
        {
            // Each subquery picks the highest open mpid, and COALESCE turns none into 0; an
            // employee with no mp_quanxian row gets an empty list.
            return tool.QueryList<MPproc_QuanxianModel2>(data, @"SELECT q.emplid, q.xianshi, q.faqi,
                COALESCE((SELECT max(c.mpid) FROM mp_cy c JOIN mp m ON m.mpid = c.mpid WHERE c.emplid = q.emplid AND m.isclose = 0), 0) AS mpid,
                COALESCE((SELECT max(mpid) FROM mp WHERE emplid = q.emplid AND isclose = 0), 0) AS fqmpid
                FROM mp_quanxian q WHERE q.emplid = @e", new { e = Convert.ToInt32(emplid) });
        }

        /// <summary>楼盘的栋座</summary>
        public static IList<string> DDL_Lpdz(string data, string lpid)
        {
            // dz is sorted as text, so "10" comes before "2".
            return Strings(tool.Query(data, "SELECT DISTINCT dz FROM house WHERE buildid = @b AND dz <> '' ORDER BY dz", new { b = Convert.ToInt32(lpid) }));
        }

        /// <summary>楼盘某栋座的单元</summary>
        public static IList<string> DDL_Lpdy(string data, string lpid, string dz)
        {
            return Strings(tool.Query(data, "SELECT DISTINCT dy FROM house WHERE buildid = @b AND dz = @dz AND dy <> '' ORDER BY dy", new { b = Convert.ToInt32(lpid), dz }));
        }

        static IList<string> Strings(DataTable dt)
        {
            // The callers' <> '' filter also drops NULL values, so each cell cast here holds a
            // string.
            return dt.Rows.Cast<DataRow>().Select(r => (string)r[0]).ToList();
        }
    }
}
