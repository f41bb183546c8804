/*
 * Stores, looks up and deletes SMS verification codes keyed by phone and type, and generates the
 * random digit strings used as codes.
 */
using System;
using System.Text;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 短信验证码
    /// </summary>
    public partial class SMSDAL
    {
        /// <summary>
        /// One instance is shared across calls instead of a new generator being seeded for each
        /// code.
        /// </summary>
        static readonly Random random = new Random();

        /// <summary>该手机、该类型最近的验证码；没有为 null</summary>
        public static UserModel informYzm(Reguser user, string data)
        {
            // Picks the row with the latest logintime when several codes exist for the same phone
            // and type.
            return tool.QueryModel<UserModel>(data, "SELECT yzm, logintime FROM smsyzm WHERE phone = @phone AND type = @type ORDER BY logintime DESC LIMIT 1",
                new { phone = user.phone, type = user.type });
        }

        public static int deleteYzm(Reguser user, string data)
        {
            // Deletes every code for the phone and type, not just the latest one.
            return tool.Execute(data, "DELETE FROM smsyzm WHERE phone = @phone AND type = @type", new { phone = user.phone, type = user.type });
        }

        /// <summary>记下发出的验证码及过期时间</summary>
        public static int sendyzm(Reguser user, string data)
        {
            return tool.Execute(data, "INSERT INTO smsyzm (phone, type, yzm, logintime) VALUES (@phone, @type, @yzm, @logintime)",
                new { phone = user.phone, type = user.type, yzm = user.yzm, logintime = Convert.ToDateTime(user.logintime) });
        }

        /// <summary>n 位随机数字</summary>
        public static string GetRandomint(int n)
        {
            var sb = new StringBuilder();
            // Each position is a digit from 0 to 9, so leading zeros survive in the string; n of 0
            // or less gives "".
            for (int i = 0; i < n; i++) sb.Append(random.Next(10));
            return sb.ToString();
        }
    }
}
