/*
 * Searches new-house room numbers by joining rooms to their building block and estate, and filters
 * each of the four names by substring.
 */
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 新房楼盘与房号
    /// </summary>
    public partial class NewBuildDAL
    {
        /// <summary>按楼盘名、楼栋、单元、房号（均为包含）搜索新房房号</summary>
        public static IList<NewBuild> SearchNewFang(string data, string bname, string dyname, string fhname, string dzname)
        {
            // A null filter becomes "", so LIKE '%%' matches any non-null value, but a row with
            // NULL in a filtered column still drops out. Parameters bind by name, so the order of
            // the method's arguments does not matter.
            return tool.QueryList<NewBuild>(data, @"SELECT b.buildid, b.buildname, b.areaname, b.districtname, d.dzname, f.dyname, f.fhname, f.fhid AS buildfhid
                FROM xf_fh f JOIN xf_dz d ON d.dzid = f.dzid JOIN build b ON b.buildid = f.buildid
                WHERE b.buildname LIKE '%' || @bname || '%' AND d.dzname LIKE '%' || @dzname || '%'
                    AND f.dyname LIKE '%' || @dyname || '%' AND f.fhname LIKE '%' || @fhname || '%'
                ORDER BY b.buildid, d.dzid, f.dyname, f.fhname",
                new { bname = bname ?? "", dzname = dzname ?? "", dyname = dyname ?? "", fhname = fhname ?? "" });
        }
    }
}
