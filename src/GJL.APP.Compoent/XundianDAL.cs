/*
 * Records and reads store inspections in xundian. It allows one inspection per employee, store and
 * day, and offers a filtered personal list, a single-row read and an owner-only delete. It also
 * searches stores among department rows. Reads share the Columns prefix, which ends in a space so
 * a WHERE clause can follow.
 */
using System;
using System.Collections.Generic;
using ApiModel;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 巡店
    /// </summary>
    public partial class XundianDAL
    {
        const string Columns = "SELECT id, emplid, emplname, mdid, mdname, more, jingdu, weidu, dizhi, addtime FROM xundian ";

        /// <summary>新增巡店：1 成功，-1 今天已巡过该店</summary>
        public static int Addxd(Employee empl, string more, string mdid, string mdname, string jingdu, string weidu, string dizhi)
        {
            int md = Convert.ToInt32(mdid);
            // current_date comes from the database, so "today" follows the server's clock, not the
            // caller's.
            object n = tool.Scalar(empl.data, "SELECT count(*) FROM xundian WHERE emplid = @emplid AND mdid = @md AND addtime >= current_date", new { emplid = empl.EmplID, md });
            if (Convert.ToInt32(n) > 0)
            {
                return -1;
            }
            // Returns the inserted row count, 1 on success.
            return tool.Execute(empl.data, @"INSERT INTO xundian (emplid, emplname, mdid, mdname, more, jingdu, weidu, dizhi)
                VALUES (@emplid, @emplname, @md, @mdname, @more, @jingdu, @weidu, @dizhi)",
                new { emplid = empl.EmplID, emplname = empl.EmplName, md, mdname, more, jingdu, weidu, dizhi });
        }

        /// <summary>本人的巡店列表；"0" 表示不限门店或日期</summary>
        public static IList<App_XundianModel> Listxz(string emplid, string data, string begintime, string endtime, string mdid)
        {
            // "0" switches off a filter: mdid 0 ignores the store, and begintime or endtime "0"
            // ignores that bound. Rows are kept before endtime plus one day, so the whole end day
            // is included.
            return tool.QueryList<App_XundianModel>(data, Columns + @"WHERE emplid = @emplid AND (@md = 0 OR mdid = @md)
                AND (@b = '0' OR addtime >= CAST(@b AS date)) AND (@e = '0' OR addtime < CAST(@e AS date) + 1) ORDER BY addtime DESC",
                new { emplid = Convert.ToInt32(emplid), md = Convert.ToInt32(mdid), b = begintime, e = endtime });
        }

        public static App_XundianModel Detailxd(string emplid, string data, string xdid)
        {
            return tool.QueryModel<App_XundianModel>(data, Columns + "WHERE id = @id", new { id = Convert.ToInt32(xdid) });
        }

        public static int Delxd(string emplid, string data, string xdid)
        {
            // The row must belong to emplid, so 0 also results when the inspection is someone
            // else's.
            return tool.Execute(data, "DELETE FROM xundian WHERE id = @id AND emplid = @emplid", new { id = Convert.ToInt32(xdid), emplid = Convert.ToInt32(emplid) });
        }

        /// <summary>门店（门店类部门），按名称查找</summary>
        public static IList<MendianDAL> Selectmd(string emplid, string data, string mdname)
        {
            // mdname is wrapped in %, so a null or empty name gives '%%' and lists every store.
            return tool.QueryList<MendianDAL>(data, "SELECT deptid AS mdid, deptname AS mdname, dizhi FROM department WHERE depttype = '门店' AND deptname LIKE @name ORDER BY sort, deptid",
                new { name = "%" + mdname + "%" });
        }
    }
}
