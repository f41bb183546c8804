/*
 * Appends a timestamped line to a log file under the application's base directory.
 */
using System;
using System.IO;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>写日志：path 相对网站根目录</summary>
        public static void WriteLog(string msg, string path)
        {
            // Leading slashes are trimmed so Path.Combine does not treat path as rooted and drop
            // the base directory.
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('/', '\\')),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + msg + Environment.NewLine);
        }
    }
}
