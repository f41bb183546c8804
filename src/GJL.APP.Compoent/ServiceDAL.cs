/*
 * Reads service (repair) orders in two ways: a paged list and a single order with its process
 * steps. The list is filtered by kind and by either one employee or one department. Both methods
 * pass parameterised queries to tool together with data. The list also returns the total matching
 * row count through recCount.
 */
using System;
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 服务（维修）单
    /// </summary>
    public partial class ServiceDAL
    {
        /// <summary>
        /// 服务单分页列表。seekind：2 看 emplid 本人的，其他看 deptid 部门的；kind：服务类别（1 维修）；
        /// recCount 为总条数。myid 为登录人，查询不用。
        /// </summary>
        public static IList<ServiceModel> getServiceList(int emplid, int deptid, int seekind, int kind, int pageSize, int nowPage, out int recCount, int myid, string data)
        {
            // Only seekind 2 filters by employee. Any other value, including 0, filters by
            // department, so deptid must be meaningful in that case.
            string where = seekind == 2 ? "s.emplid = @emplid" : "s.deptid = @deptid";
            // skip is the row offset for pages numbered from 1: page 3 with size 20 skips 40 rows.
            var paras = new { emplid, deptid, kind, size = pageSize, skip = (nowPage - 1) * pageSize };
            // The count uses the same filter as the page query, so recCount is the total across
            // all pages, not the size of this page.
            recCount = Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM service s WHERE s.kind = @kind AND " + where, paras));
            // fuwuid breaks ties between equal addtime values, which keeps rows in a stable order
            // from one page to the next.
            return tool.QueryList<ServiceModel>(data, @"SELECT s.fuwuid, s.address, s.content, s.statu, s.addtime FROM service s
                WHERE s.kind = @kind AND " + where + " ORDER BY s.addtime DESC, s.fuwuid DESC LIMIT @size OFFSET @skip", paras);
        }

        /// <summary>服务单详情与处理过程；kind 为页面带来的类别，查询不用</summary>
        public static ServiceDetailModel getServiceDetail(int fuwuid, string kind, out IList<ServiceProcessModel> list, string data)
        {
            // Process steps come out oldest first, with id breaking ties. LEFT JOIN keeps a step
            // even when its employee row is missing.
            list = tool.QueryList<ServiceProcessModel>(data, @"SELECT p.content, e.emplname, p.addtime FROM service_process p
                LEFT JOIN employee e ON e.emplid = p.emplid WHERE p.fuwuid = @fuwuid ORDER BY p.addtime, p.id", new { fuwuid });
            // An unknown fuwuid yields an empty model instead of null. A missing employee leaves
            // emplname and phone unset.
            return tool.QueryModel<ServiceDetailModel>(data, @"SELECT s.fuwuid, s.address, s.content, s.statu, s.addtime, e.emplname, e.phone
                FROM service s LEFT JOIN employee e ON e.emplid = s.emplid WHERE s.fuwuid = @fuwuid", new { fuwuid }) ?? new ServiceDetailModel();
        }
    }
}
