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
            return (string)tool.Scalar(data, "SELECT videoid FROM house WHERE houseid = @houseid", new { houseid = Convert.ToInt32(houseid) }) ?? "";
        }

        /// <summary>记下房源的视频 ID</summary>
        public static int AddViedo(string houseid, string data, string videoid)
        {
            return tool.Execute(data, "UPDATE house SET videoid = @videoid WHERE houseid = @houseid", new { videoid, houseid = Convert.ToInt32(houseid) });
        }
    }
}
