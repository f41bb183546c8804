/*
 * Reads and writes the single videoid column on a house row. It reports an empty string when no
 * video is stored and treats an empty or null videoid as not belonging to any house.
 */
using System;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 房源视频
    /// </summary>
    public partial class Common
    {
        /// <summary>房源已有的视频 ID；没有时为空串</summary>
        public static string CheckHasVideo(string houseid, string data)
        {
            // Scalar's null, whether for a missing house or a NULL column, becomes "". Non-numeric
            // houseid text throws before the query runs.
            return (string)tool.Scalar(data, "SELECT videoid FROM house WHERE houseid = @houseid", new { houseid = Convert.ToInt32(houseid) }) ?? "";
        }

        /// <summary>视频是否记在本城市的房源上</summary>
        public static bool IsHouseVideo(string videoid, string data)
        {
            // A null videoid is sent as "", which the videoid <> '' condition never matches, so
            // the result is false.
            return Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM house WHERE videoid = @videoid AND videoid <> ''", new { videoid = videoid ?? "" })) > 0;
        }

        /// <summary>记下房源的视频 ID</summary>
        public static int AddViedo(string houseid, string data, string videoid)
        {
            // The result is the updated row count, which is 0 when the house id doesn't exist.
            return tool.Execute(data, "UPDATE house SET videoid = @videoid WHERE houseid = @houseid", new { videoid, houseid = Convert.ToInt32(houseid) });
        }
    }
}
