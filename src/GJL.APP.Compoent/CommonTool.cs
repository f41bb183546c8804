/*
 * Exposes the update notes for each platform and the survey picture folder as static fields read
 * from appSettings when CommonTool is first used.
 */
using System.Configuration;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 公共配置：更新说明、勘察图片目录
    /// </summary>
    public partial class CommonTool
    {
        public static string updinfo = ConfigurationManager.AppSettings["updinfo"];

        public static string updinfoios = ConfigurationManager.AppSettings["updinfoios"];

        public static string kcpic = ConfigurationManager.AppSettings["kcpic"];
    }
}
