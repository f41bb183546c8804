/*
 * Builds random codes of lowercase letters and digits from one shared Random. The Random is locked
 * while drawing so concurrent callers never use it at the same time.
 */
using System;
using System.Text;

namespace GJL.APP.Compoent
{
    public partial class CommonTool
    {
        static readonly Random random = new Random();

        /// <summary>length 位的随机码（数字与字母），用作图片文件名</summary>
        public static string GenerateRandomCode(int length)
        {
            const string chars = "0123456789abcdefghijklmnopqrstuvwxyz";
            var sb = new StringBuilder();
            lock (random)
            {
                // A length of 0 or less never enters the loop and yields an empty string.
                for (int i = 0; i < length; i++) sb.Append(chars[random.Next(chars.Length)]);
            }
            return sb.ToString();
        }
    }
}
