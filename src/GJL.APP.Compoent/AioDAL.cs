/*
 * Records one-to-one evaluation scores, either for an employee or for a viewed house. Each insert
 * converts its text arguments to integers and returns a fixed success or failure message based on
 * the affected-row count.
 */
using System;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 一体机评分：给员工、给带看房源打分
    /// </summary>
    public partial class AioDAL
    {
        public static string AddScore(string emplid, string score, string data)
        {
            // Convert.ToInt32 returns 0 for a null string and throws on non-numeric text, so bad
            // input fails before any insert happens.
            int rows = tool.Execute(data, "INSERT INTO aio_score (emplid, score) VALUES (@emplid, @score)",
                new { emplid = Convert.ToInt32(emplid), score = Convert.ToInt32(score) });
            return rows > 0 ? "评价成功" : "评价失败";
        }

        public static string AddHouseScore(string emplid, string score, string memo, string data)
        {
            int rows = tool.Execute(data, "INSERT INTO aio_housescore (emplid, score, memo) VALUES (@emplid, @score, @memo)",
                new { emplid = Convert.ToInt32(emplid), score = Convert.ToInt32(score), memo = memo ?? "" });
            return rows > 0 ? "评价成功" : "评价失败";
        }
    }
}
