/*
 * Stores and reads quanzheng operation records and lists contracts. Every method passes its data
 * argument straight through as the first argument to tool, so the same code serves whichever store
 * data selects. Reads filter by time ranges whose end day is inclusive. The delete is limited to
 * the caller's own rows added today.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ApiModel;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 券证（操作记录）与合同
    /// </summary>
    public partial class AddQuanzhengDAL
    {
        /// <summary>
        /// Inserts one quanzheng row from the given fields and returns tool.Execute's affected-row
        /// count.
        /// </summary>
        public static int AddQuanzheng(int emplid, string emplname, string chaozuoxiangmu, string buy, string sell, string wydz, string data)
        {
            return tool.Execute(data, @"INSERT INTO quanzheng (emplid, emplname, chaozuoxiangmu, buy, sell, wydz)
                VALUES (@emplid, @emplname, @chaozuoxiangmu, @buy, @sell, @wydz)", new { emplid, emplname, chaozuoxiangmu, buy, sell, wydz });
        }

        /// <summary>合同列表，每页 10 条，like 匹配合同号或地址</summary>
        public static IList<ContractModel> ContractList(int nowpage, string data, string like)
        {
            // The page number becomes an offset of (nowpage-1)*10, clamped at zero. Page 3 skips
            // 20 rows, and page 0 or a negative page gives the first page. Wrapping like in % on
            // both sides makes an empty string match every row with a non-null contract number or
            // address.
            return tool.QueryList<ContractModel>(data, @"SELECT id, contractno, address, buyer, seller, signdate FROM contract
                WHERE contractno LIKE @like OR address LIKE @like ORDER BY signdate DESC, id DESC LIMIT 10 OFFSET @skip",
                new { like = "%" + like + "%", skip = Math.Max(nowpage - 1, 0) * 10 });
        }

        /// <summary>各操作项目的券证数，“项目:数量”；ename 为空时统计全部员工</summary>
        public static List<string> Qztjdetail(string emplid, string data, string begintime, string endtime, string ename)
        {
            var counts = new List<string>();
            // Adding one day to the midnight of endtime gives an exclusive upper bound, so records
            // from anywhere in the end day are counted. Converting begintime or endtime throws if
            // either is not a parsable date.
            DataTable dt = tool.Query(data, @"SELECT chaozuoxiangmu, count(*) AS n FROM quanzheng
                WHERE addtime >= @b AND addtime < @e + interval '1 day' AND emplname LIKE @ename
                GROUP BY chaozuoxiangmu ORDER BY chaozuoxiangmu",
                new { b = Convert.ToDateTime(begintime), e = Convert.ToDateTime(endtime), ename = "%" + ename + "%" });
            foreach (DataRow row in dt.Rows)
            {
                // Each group becomes text like "项目A:5", the item name and its count joined by a
                // colon, in item-name order.
                counts.Add(row["chaozuoxiangmu"] + ":" + row["n"]);
            }
            return counts;
        }

        /// <summary>本人在时间段内的券证记录</summary>
        public static IList<QzrzjlModel> Qzrzjl(string emplid, string data, string begintime, string endtime)
        {
            // It uses the same inclusive-end-day range as Qztjdetail, but only for the given
            // employee. A non-numeric emplid throws in Convert.ToInt32 before the query runs.
            return tool.QueryList<QzrzjlModel>(data, @"SELECT id, emplname, chaozuoxiangmu, buy, sell, wydz, addtime FROM quanzheng
                WHERE emplid = @emplid AND addtime >= @b AND addtime < @e + interval '1 day' ORDER BY addtime DESC",
                new { emplid = Convert.ToInt32(emplid), b = Convert.ToDateTime(begintime), e = Convert.ToDateTime(endtime) });
        }

        /// <summary>只能删除本人当日的记录</summary>
        public static int Delqzrz(string emplid, string data, string qzid)
        {
            // The addtime >= current_date test keeps only rows added since the database's
            // midnight. The return is 0 when the id does not exist, belongs to another employee,
            // or is from an earlier day.
            return tool.Execute(data, "DELETE FROM quanzheng WHERE id = @id AND emplid = @emplid AND addtime >= current_date",
                new { id = Convert.ToInt32(qzid), emplid = Convert.ToInt32(emplid) });
        }
    }
}
