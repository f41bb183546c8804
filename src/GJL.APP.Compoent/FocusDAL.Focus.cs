/*
 * Serves focus pushes: a manager with focus power picks department houses, and pubFocus stores
 * them as one comma-separated houseids string that the list queries expand again with
 * string_to_array. View and push counts come from the focuslook and focus tables. HouseColumns and
 * PushColumns are SQL prefixes that each query completes with its own FROM or WHERE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApiModel;

namespace GJL.APP.Compoent
{
    public partial class FocusDAL
    {
        /// <summary>房源列表的列（接 FROM house h JOIN build b）</summary>
        const string HouseColumns = @"SELECT h.houseid, h.houseid::text AS houseno, h.buildid, b.buildname, h.fang, h.ting,
            h.area::text AS builtarea, h.price::text AS price";

        /// <summary>推送列表的列与表（接 WHERE 条件）</summary>
        const string PushColumns = @"SELECT f.focusid, e.emplname, f.addtime,
            coalesce(array_length(string_to_array(f.houseids, ','), 1), 0) AS housenum,
            (SELECT count(*) FROM focuslook l WHERE l.focusid = f.focusid) AS looknum
            FROM focus f JOIN employee e ON e.emplid = f.emplid ";

        /// <summary>推送消息已查看</summary>
        public static int HasLooked(int emplid, int focusid, string data)
        {
            // When the row conflicts with a unique constraint, nothing is inserted and no error is
            // raised, so calling this again for the same view does not fail.
            return tool.Execute(data, "INSERT INTO focuslook (focusid, emplid) VALUES (@focusid, @emplid) ON CONFLICT DO NOTHING", new { focusid, emplid });
        }

        /// <summary>本部门的有效房源，isChoose 为今天已聚焦推送过</summary>
        public static IList<HouseListModel> getFocusHouseList(int deptid, string data, int emplid)
        {
            // ischoose is true when any focus this department created since midnight lists the
            // house; the ::int[] cast needs houseids to hold only integers, and pubFocus keeps it
            // that way.
            return tool.QueryList<HouseListModel>(data, HouseColumns + @",
                EXISTS (SELECT 1 FROM focus f WHERE f.deptid = @deptid AND f.addtime >= current_date
                    AND h.houseid = ANY (string_to_array(f.houseids, ',')::int[])) AS ischoose
                FROM house h JOIN build b ON b.buildid = h.buildid
                WHERE h.deptid = @deptid AND h.statu = '有效' ORDER BY h.addtime DESC, h.houseid DESC", new { deptid });
        }

        /// <summary>有推送权限的经理本月的推送次数</summary>
        public static IList<SumDeptModel> getSumDeptList(int emplid, string data)
        {
            // The LEFT JOIN on focus keeps managers who have no pushes this month, and
            // count(f.focusid) gives 0 for them.
            return tool.QueryList<SumDeptModel>(data, @"SELECT e.deptid, d.deptname, e.emplid, e.emplname, count(f.focusid) AS pushnum
                FROM focuspower p JOIN employee e ON e.emplid = p.emplid LEFT JOIN department d ON d.deptid = e.deptid
                LEFT JOIN focus f ON f.emplid = e.emplid AND f.addtime >= date_trunc('month', now())
                WHERE p.power > 0 GROUP BY e.deptid, d.deptname, e.emplid, e.emplname ORDER BY e.deptid, e.emplid");
        }

        /// <summary>经理在日期范围内（含两端）每天的推送次数</summary>
        public static IList<DeptPushModel> getDeptPushList(int emplId, string data, string beginDate, string endDate)
        {
            // The upper bound is the midnight after endDate, so every push on the end day is
            // counted; days with no push produce no row.
            return tool.QueryList<DeptPushModel>(data, @"SELECT to_char(addtime, 'YYYY-MM-DD') AS pushdate, count(*) AS pushnum FROM focus
                WHERE emplid = @emplId AND addtime >= @b AND addtime < @e GROUP BY 1 ORDER BY 1 DESC",
                new { emplId, b = Convert.ToDateTime(beginDate).Date, e = Convert.ToDateTime(endDate).Date.AddDays(1) });
        }

        /// <summary>经理某天的推送</summary>
        public static IList<JLPushModel> getOneDayPushList(int emplId, string pushDate, string data)
        {
            DateTime day = Convert.ToDateTime(pushDate).Date;
            return tool.QueryList<JLPushModel>(data, PushColumns + "WHERE f.emplid = @emplId AND f.addtime >= @day AND f.addtime < @next ORDER BY f.addtime DESC",
                new { emplId, day, next = day.AddDays(1) });
        }

        /// <summary>一次推送里的房源</summary>
        public static IList<HouseListModel> getJLHouseList(int emplid, string data, int focusId)
        {
            // Every returned house is marked chosen; ids in houseids that have no house row are
            // dropped by the inner join.
            return tool.QueryList<HouseListModel>(data, HouseColumns + @", true AS ischoose
                FROM focus f JOIN house h ON h.houseid = ANY (string_to_array(f.houseids, ',')::int[]) JOIN build b ON b.buildid = h.buildid
                WHERE f.focusid = @focusId ORDER BY h.houseid", new { focusId });
        }

        /// <summary>自己的推送</summary>
        public static IList<JLPushModel> getJLFocusList(int emplid, string data)
        {
            return tool.QueryList<JLPushModel>(data, PushColumns + "WHERE f.emplid = @emplid ORDER BY f.addtime DESC", new { emplid });
        }

        /// <summary>发布聚焦房源（houseInfo 为逗号分隔的房源编号）：返回聚焦编号；本时段本部门已推送过 -2；没有房源 0</summary>
        public static int pubFocus(int emplid, string emplname, string begintime, string endtime, string data, string houseInfo, int deptid)
        {
            // This check runs before parsing, so a department that has already pushed in this
            // window gets -2 even when houseInfo is empty.
            if (isCanPubFocus(emplid, data, begintime, endtime) == 0) return -2;
            int id;
            // Only trimmed tokens that parse as int are kept: " 12, x,15," becomes ["12","15"],
            // which keeps the later ::int[] casts of houseids valid.
            var ids = (houseInfo ?? "").Split(',').Where(s => int.TryParse(s.Trim(), out id)).Select(s => s.Trim()).ToList();
            if (ids.Count == 0) return 0;
            // The first id is also stored on its own in houseid, and the cleaned list goes into
            // houseids.
            return Convert.ToInt32(tool.Scalar(data, @"INSERT INTO focus (houseid, houseids, emplid, deptid)
                VALUES (@houseid, @houseids, @emplid, @deptid) RETURNING focusid",
                new { houseid = int.Parse(ids[0]), houseids = string.Join(",", ids), emplid, deptid }));
        }

        /// <summary>推送权限；不在推送时段（begintime 为空）或本时段已推送时 CanPub 为 0</summary>
        public static PushModel getFocusPower(int emplid, string data, string begintime, string endtime)
        {
            var model = new PushModel { BeginTime = begintime, EndTime = endtime };
            object power = tool.Scalar(data, "SELECT power FROM focuspower WHERE emplid = @emplid", new { emplid });
            model.Power = power == null ? 0 : Convert.ToInt32(power);
            // && binds tighter than ?:, so all three tests make up the condition; short-circuiting
            // skips the query and keeps an empty begintime away from Convert.ToDateTime, which
            // throws on it.
            model.CanPub = model.Power > 0 && !string.IsNullOrEmpty(begintime) && isCanPubFocus(emplid, data, begintime, endtime) == 1 ? 1 : 0;
            return model;
        }
    }
}
