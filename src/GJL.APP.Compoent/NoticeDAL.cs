/*
 * Fetches an employee's newest notice with isshow 0, and marks a notice read by setting isshow to
 * 1.
 */
using System;
using System.Collections.Generic;
using ApiModel;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 通知
    /// </summary>
    public partial class NoticeDAL
    {
        /// <summary>最新一条未读通知</summary>
        public static NewsInfo getcurrentnotice(string emplid, string data)
        {
            // With no unread notice the caller gets an empty NewsInfo, never null; a non-numeric
            // emplid makes Convert.ToInt32 throw.
            return tool.QueryModel<NewsInfo>(data, "SELECT id, title, content, url, addtime FROM notice WHERE emplid = @emplid AND isshow = 0 ORDER BY addtime DESC LIMIT 1",
                new { emplid = Convert.ToInt32(emplid) }) ?? new NewsInfo();
        }

        /// <summary>标为已读</summary>
        public static int isshow(string id, string data)
        {
            return tool.Execute(data, "UPDATE notice SET isshow = 1 WHERE id = @id", new { id = Convert.ToInt32(id) });
        }
    }
}
