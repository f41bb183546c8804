/*
 * Searches building names containing key, where a null key is treated as empty and so matches
 * every name. It can restrict the results to one buildkind and returns at most 20 rows ordered by
 * buildid.
 */
using System.Collections.Generic;
using ApiModel;

namespace GJL.APP.Compoent
{
    public partial class Common
    {
        /// <summary>按关键词查楼盘名称；bd 为楼盘类型（house/business/esf），空为全部</summary>
        public static IList<BuildInfoModel> GetBuildName(string key, string bd, string data)
        {
            return tool.QueryList<BuildInfoModel>(data, @"SELECT buildid, buildname FROM build
                WHERE buildname LIKE '%' || @key || '%' AND (@bd = '' OR buildkind = @bd) ORDER BY buildid LIMIT 20",
                new { key = key ?? "", bd });
        }
    }
}
