/*
 * Reads and deletes house survey records in housekc, joined through house to build so each row
 * carries the building name. The list and the detail use the same aliases, with kcid exposed as
 * housekcid, and deletion is limited to the caller's own record.
 */
using System;
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>房屋勘察列表；kind 1 为本人的，其他为全部</summary>
        public static IList<HouseKCListModel> getHouseKCList(int emplid, int kind, string data)
        {
            // When kind is 1, @kind <> 1 is false, so only rows where k.emplid = @emplid are kept;
            // any other kind returns every survey. Ties on addtime fall back to kcid.
            return tool.QueryList<HouseKCListModel>(data, @"SELECT k.kcid AS housekcid, k.houseid, b.buildname, k.content, k.kctime, k.addtime
                FROM housekc k JOIN house h ON h.houseid = k.houseid JOIN build b ON b.buildid = h.buildid
                WHERE @kind <> 1 OR k.emplid = @emplid ORDER BY k.addtime DESC, k.kcid DESC", new { emplid, kind });
        }

        /// <summary>房屋勘察详情；没有时为 null</summary>
        public static HouseKCDetailModel getHouseKCDetail(string kcid, string data)
        {
            // Convert.ToInt32 throws on a non-numeric kcid before any query runs.
            return tool.QueryModel<HouseKCDetailModel>(data, @"SELECT k.kcid AS housekcid, k.houseid, b.buildname, k.content, k.kctime, k.addtime, e.emplname
                FROM housekc k JOIN house h ON h.houseid = k.houseid JOIN build b ON b.buildid = h.buildid
                LEFT JOIN employee e ON e.emplid = k.emplid WHERE k.kcid = @kcid", new { kcid = Convert.ToInt32(kcid) });
        }

        /// <summary>删除本人的勘察，返回删除条数</summary>
        public static int deleteHouseKC(int emplid, int houseid, int kcid, string data)
        {
            // All three ids must match, so a record under another house or owner is left
            // untouched.
            return tool.Execute(data, "DELETE FROM housekc WHERE kcid = @kcid AND houseid = @houseid AND emplid = @emplid", new { kcid, houseid, emplid });
        }
    }
}
