/*
 * Reads poster templates and the house, building and broker data a poster shows, and records each
 * generated poster.
 */
using System;
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 房源海报
    /// </summary>
    public partial class HBDAL
    {
        /// <summary>海报模板</summary>
        public static IList<HBInfo> GetMbInfo(string data)
        {
            return tool.QueryList<HBInfo>(data, "SELECT mbid, mbname, mbimg FROM hb_template ORDER BY sort, mbid");
        }

        /// <summary>分享用：模板、房源及其经纪人</summary>
        public static HBInfo GetHBInfo(string houseid, string mbid, string data)
        {
            // The template is joined only through @mbid, so a row exists only when both the house
            // and the template exist, and otherwise an empty HBInfo is returned; the broker join
            // is LEFT, so a house with no broker still returns a row.
            return tool.QueryModel<HBInfo>(data, @"SELECT m.mbid, m.mbname, m.mbimg, h.houseid, b.buildname, h.fang, h.ting, h.area, h.price, e.emplname, e.phone
                FROM house h JOIN build b ON b.buildid = h.buildid LEFT JOIN employee e ON e.emplid = h.emplid
                JOIN hb_template m ON m.mbid = @mbid WHERE h.houseid = @houseid",
                new { houseid = Convert.ToInt32(houseid), mbid = Convert.ToInt32(mbid) }) ?? new HBInfo();
        }

        /// <summary>记下生成的海报；城市取自 token</summary>
        public static int AddPoster(string mbid, string houseid, string emplid, string token)
        {
            // The connection comes from the data of the deserialized token, not from a data
            // argument; all three ids are parsed with Convert.ToInt32, which throws on non-numeric
            // text.
            return tool.Execute(tool.deSerializerModel(token).data, "INSERT INTO hb_poster (mbid, houseid, emplid) VALUES (@mbid, @houseid, @emplid)",
                new { mbid = Convert.ToInt32(mbid), houseid = Convert.ToInt32(houseid), emplid = Convert.ToInt32(emplid) });
        }
    }
}
