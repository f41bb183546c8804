/*
 * Wraps the monthly achievement query with in-memory paging and copies the page into a DataTable
 * named Distr inside a new DataSet.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ApiModel;

namespace GJL.APP.Compoent
{
    public partial class ProtocolDAL
    {
        /// <summary>
        /// 本月业绩（同上），明细按 pagesize 分第 nowpage 页，该页也放在 ds 的表 Distr 里；total 为全部条数
        /// </summary>
        public static int getScores(int emplid, int searchtype, int isload, int deptid, int pagesize, int nowpage, out DataSet ds, out int total,
            out SumDistrModel sum, out IList<DistrDetailModel> details, out DetailSumDistrModel detailSum, int loginEmplid, string data)
        {
            int result = getScores(emplid, searchtype, isload, deptid, pagesize, nowpage, out total, out sum, out details, out detailSum, loginEmplid, data);
            // total keeps the full count from the inner call, while details is cut to one page:
            // pagesize 10 and nowpage 2 keep items 11 to 20.
            details = details.Skip((nowpage - 1) * pagesize).Take(pagesize).ToList();
            // The columns are added without types, so they hold strings.
            var table = new DataTable("Distr");
            table.Columns.Add("EmplName");
            table.Columns.Add("DeptName");
            table.Columns.Add("Distr");
            table.Columns.Add("SignDate");
            foreach (var d in details)
            {
                table.Rows.Add(d.EmplName, d.DeptName, d.Distr, d.SignDate);
            }
            ds = new DataSet();
            ds.Tables.Add(table);
            return result;
        }
    }
}
