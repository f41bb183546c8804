/*
 * Loads one news item by numeric id and column type and returns an empty NewsInfo when no row
 * matches; a non-numeric id makes Convert.ToInt32 throw.
 */
using System;
using ApiModel;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// H5 资讯
    /// </summary>
    public partial class NewsDAL
    {
        /// <summary>一条资讯（type 为栏目）</summary>
        public static NewsInfo getdata(string id, string type, string data)
        {
            return tool.QueryModel<NewsInfo>(data, "SELECT id, title, content, url, addtime FROM news WHERE id = @id AND type = @type",
                new { id = Convert.ToInt32(id), type = type ?? "" }) ?? new NewsInfo();
        }
    }
}
