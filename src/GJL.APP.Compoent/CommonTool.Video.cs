/*
 * Holds the video-on-demand access key, secret and category setting as static fields read from
 * appSettings; a missing key leaves its field null.
 */
using System.Configuration;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 阿里云视频点播：AccessKey 与分类（类型-分类ID，逗号分隔）
    /// </summary>
    public partial class CommonTool
    {
        public static string vodkey = ConfigurationManager.AppSettings["vodkey"];

        public static string vodsecret = ConfigurationManager.AppSettings["vodsecret"];

        public static string vodtype = ConfigurationManager.AppSettings["vodtype"];
    }
}
