/*
 * Lookup lists for filters: areas with their districts, metro lines with their stations, and
 * building units matched by name. Each is a single read ordered by the tables' sort column and
 * then id, so clients get a stable order.
 */
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>
        /// 区域筛选：板块及其商圈（arealist），地铁线路及站点（metrolist）；kind 1 只要区域，不取地铁
        /// </summary>
        public static void GetAreaInfo(int kind, string data, out IList<AreaModel> arealist, out IList<MetroModel> metrolist)
        {
            // Each row pairs one area with one district, so an area appears once per district. The
            // inner join leaves out areas that have no districts.
            arealist = tool.QueryList<AreaModel>(data, @"SELECT a.areaid, a.areaname, d.districtid, d.districtname
                FROM area a JOIN district d ON d.areaid = a.areaid ORDER BY a.sort, a.areaid, d.sort, d.districtid");
            // Kind 1 skips the metro query and returns an empty list rather than null.
            metrolist = kind == 1 ? new List<MetroModel>()
                : tool.QueryList<MetroModel>(data, "SELECT linename, stoname FROM metro ORDER BY linename, sort, id");
        }

        /// <summary>区域列表：type 1 板块，2 板块 pid 下的商圈</summary>
        public static IList<AreaModel> GetAreaDistrictList(int type, string data, int pid)
        {
            if (type == 1)
            {
                return tool.QueryList<AreaModel>(data, "SELECT areaid, areaname FROM area ORDER BY sort, areaid");
            }
            // Any type other than 1 returns the district list for pid.
            return tool.QueryList<AreaModel>(data, "SELECT districtid, districtname, areaid FROM district WHERE areaid = @pid ORDER BY sort, districtid", new { pid });
        }

        /// <summary>常用楼盘：楼盘名含 model.BuildName 的栋座、单元、房号，带板块和商圈</summary>
        public static IList<GlNewHouse> GetNewHouseList(GlNewHouse model, string data)
        {
            // ILIKE matches the name anywhere and ignores case. A null BuildName becomes "%%",
            // which matches every building.
            return tool.QueryList<GlNewHouse>(data, @"SELECT b.buildid, b.buildname, a.areaname, d.districtname, g.dzname, g.dyname, g.fhname
                FROM glnewhouse g JOIN build b ON b.buildid = g.buildid
                LEFT JOIN district d ON d.districtid = b.districtid LEFT JOIN area a ON a.areaid = d.areaid
                WHERE b.buildname ILIKE @key ORDER BY b.buildid, g.id", new { key = "%" + (model.BuildName ?? "") + "%" });
        }
    }
}
