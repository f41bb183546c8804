/*
 * Looks up a city's database name and city name by its number, and returns empty strings when the
 * number is not found.
 */
using System;

namespace GJL.APP.Compoent
{
    public partial class SysLoginDAL
    {
        /// <summary>城市编号对应的数据库名及城市名（主库）</summary>
        public static string getDataBase(int id, out string cityName)
        {
            var dt = tool.Query(null, "SELECT dbname, cityname FROM syslogin WHERE id = @id", new { id });
            // cityName is assigned on both branches because it is an out parameter. Only the first
            // row is read.
            cityName = dt.Rows.Count > 0 ? (string)dt.Rows[0]["cityname"] : "";
            return dt.Rows.Count > 0 ? (string)dt.Rows[0]["dbname"] : "";
        }
    }
}
