/*
 * Reads the syslogin table in two ways: the ordered city list with a fallback URL, and the city
 * number for an encoded city parameter.
 */
using System;
using System.Collections.Generic;
using ApiModel;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 城市列表（主库）
    /// </summary>
    public partial class SysLoginDAL
    {
        public static IList<SysLoginModel> getCityList(string innerDomain = "")
        {
            // Rows with an empty url get innerDomain instead. A null innerDomain becomes an empty
            // string, so those rows then get an empty url.
            return tool.QueryList<SysLoginModel>(null, "SELECT id, cityname, dbname, CASE WHEN url = '' THEN @innerDomain ELSE url END AS url FROM syslogin ORDER BY sort",
                new { innerDomain = innerDomain ?? "" });
        }

        /// <summary>城市参数对应的城市编号</summary>
        public static int getDataBaseID(string city)
        {
            // The city argument is decoded by tool.ParasDecrypt, and its database name is matched
            // against dbname.
            object id = tool.Scalar(null, "SELECT id FROM syslogin WHERE dbname = @dbname", new { dbname = tool.ParasDecrypt(city).database });
            // A city with no matching row gives 0.
            return id == null ? 0 : Convert.ToInt32(id);
        }
    }
}
