/*
 * Covers mortgage records and appraisal price reports. It handles the insert-or-update of ajxx,
 * which logs a before/after JSON snapshot on update. It also moves a record's status while writing
 * a reminder and a history row, and runs paged or per-department reports over these tables. Every
 * query passes data through as tool's first argument, and list methods share PageSize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApiModel;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 按揭与评估
    /// </summary>
    public partial class Ajqz_ZCCDAL
    {
        /// <summary>
        /// The offset is (page-1)*PageSize, so page 2 returns rows 11 to 20. Unlike ContractList,
        /// these methods do not clamp the page number.
        /// </summary>
        const int PageSize = 10;

        /// <summary>保存评估申报价</summary>
        public static int AddPgSbPrice(int emplid, string emplname, string buildid, string loupan, string mianji, string danjia, string leixing, string zhuangxiu, string dianti, string tezheng, string teshu, string pggs, string data)
        {
            // NULLIF turns an empty string into NULL before the cast. An empty buildid is stored
            // as 0, while an empty mianji or danjia is stored as NULL. Non-numeric text makes the
            // database cast fail.
            return tool.Execute(data, @"INSERT INTO pgsbprice (emplid, emplname, buildid, loupan, mianji, danjia, leixing, zhuangxiu, dianti, tezheng, teshu, pggs)
                VALUES (@emplid, @emplname, COALESCE(CAST(NULLIF(@buildid, '') AS int), 0), @loupan, CAST(NULLIF(@mianji, '') AS numeric), CAST(NULLIF(@danjia, '') AS numeric),
                @leixing, @zhuangxiu, @dianti, @tezheng, @teshu, @pggs)",
                new { emplid, emplname, buildid, loupan, mianji, danjia, leixing, zhuangxiu, dianti, tezheng, teshu, pggs });
        }

        /// <summary>录入按揭：ajid 为 "0" 时新增，否则修改并记下修改前后的内容</summary>
        public static int AddAjxx(string emplid, string emplname, string ajid, string jine, string mfmc, string skr, string mfdh, string mfsfz, string dyrmc, string jkrmc, string dyrdh, string dyrsfz, string pggsid, string pggs, string ajyh, string skzh, string ajcb, string pgf, string hkfs, string dkll, string ghj, string dkje, string dknx, string sfdz, string zlqf, string qzlmx, string wydz, string lm, string qjlb, string bz, string signingdate, string transfervoucher, string whetherstaircase, string whetherMonomer, string whetherField, string highassessmentfee, string transferfee, string channelfee, string buildingname, string outmmedium, string mortgageservicecharge, string data, int deptid)
        {
            // The first four properties (emplid, emplname, deptid, ajid) are parameters only and
            // are not written as mortgage columns. whethermonomer and whetherfield are renamed to
            // lowercase so they match the column names. Inserting a property before mfmc would
            // shift which names become columns.
            var v = new
            {
                emplid = Convert.ToInt32(emplid), emplname, deptid, ajid = Convert.ToInt32(ajid),
                mfmc, jine, skr, mfdh, mfsfz, dyrmc, jkrmc, dyrdh, dyrsfz, pggsid, pggs, ajyh, skzh, ajcb, pgf, hkfs, dkll, ghj, dkje, dknx, sfdz, zlqf, qzlmx, wydz, lm, qjlb, bz,
                signingdate, transfervoucher, whetherstaircase, whethermonomer = whetherMonomer, whetherfield = whetherField, highassessmentfee, transferfee, channelfee,
                buildingname, outmmedium, mortgageservicecharge
            };
            // 按揭的各列即 v 的第 5 个起的属性名（代码中固定），值一律走参数
            string[] cols = v.GetType().GetProperties().Skip(4).Select(p => p.Name).ToArray();
            string sql;
            if (ajid == "0")
            {
                // nextval is called once in the subquery, so ajid and ajbh share the same n. With
                // n = 37, ajbh ends in 0037. lpad cuts values longer than four digits down to four
                // characters.
                sql = "INSERT INTO ajxx (ajid, ajbh, emplid, emplname, deptid, " + string.Join(", ", cols) + @")
                    SELECT n, 'AJ' || to_char(now(), 'YYYYMMDD') || lpad(n::text, 4, '0'), @emplid, @emplname, @deptid, @" + string.Join(", @", cols) + @"
                    FROM (SELECT nextval('ajxx_ajid_seq') AS n) s";
            }
            else
            {
                // Every CTE reads the same snapshot, so old holds the row as it was before upd
                // changed it. The log row exists only when ajid matches a record. The statement's
                // count is therefore 1 after a real update and 0 for an unknown ajid.
                sql = @"WITH old AS (SELECT * FROM ajxx WHERE ajid = @ajid),
                    upd AS (UPDATE ajxx SET " + string.Join(", ", cols.Select(c => c + " = @" + c)) + @" WHERE ajid = @ajid RETURNING *)
                    INSERT INTO ajxx_log (ajid, ajbh, emplid, emplname, olddata, newdata)
                    SELECT upd.ajid, upd.ajbh, @emplid, @emplname, to_jsonb(old), to_jsonb(upd) FROM old JOIN upd ON upd.ajid = old.ajid";
            }
            return tool.Execute(data, sql, v);
        }

        /// <summary>登录人的按揭，按页</summary>
        public static IList<AjxxModel> SeletcAll(string emplid, string data, string nowpage)
        {
            // Only records entered by this employee are returned, newest ajid first.
            return tool.QueryList<AjxxModel>(data, @"SELECT ajid, ajbh, wydz, dyrmc, jkrmc, zt, createtime FROM ajxx WHERE emplid = @emplid
                ORDER BY ajid DESC LIMIT @size OFFSET @skip",
                new { emplid = Convert.ToInt32(emplid), size = PageSize, skip = (Convert.ToInt32(nowpage) - 1) * PageSize });
        }

        /// <summary>更新按揭状态，记入历史跟进，并提醒按揭的录入人</summary>
        public static int UpdateAjzt(string emplid, string emplname, string data, string ajid, string zt, string ztrq, string bz)
        {
            // Data-modifying CTEs run even when they are not referenced. So a single call updates
            // the status, where an empty ztrq means now(). It also adds a reminder for the
            // record's own emplid, the original recorder, and writes a history row under the
            // caller. The count returned comes from the history insert and is 0 when ajid is
            // unknown.
            return tool.Execute(data, @"WITH u AS (UPDATE ajxx SET zt = @zt, ztrq = COALESCE(CAST(NULLIF(@ztrq, '') AS timestamp), now()) WHERE ajid = @ajid RETURNING ajid, ajbh, emplid, ztrq),
                t AS (INSERT INTO ajtx (emplid, ajid, infotype, content) SELECT emplid, ajid, 1, '按揭' || ajbh || '状态更新为' || @zt FROM u)
                INSERT INTO ajztgx (ajid, zt, ztrq, bz, emplid, emplname) SELECT ajid, @zt, ztrq, @bz, @emplid, @emplname FROM u",
                new { zt, ztrq = ztrq ?? "", ajid = Convert.ToInt32(ajid), bz = bz ?? "", emplid = Convert.ToInt32(emplid), emplname });
        }

        /// <summary>银行与评估公司</summary>
        public static IList<BankAndCompModel> BankAndComp(string data)
        {
            return tool.QueryList<BankAndCompModel>(data, "SELECT comptype, compname FROM ajcomp ORDER BY id");
        }

        /// <summary>能否新增按揭：按揭专员为 "1"，否则 "0"</summary>
        public static string Panduan(int emplid, string data)
        {
            // The employee must have exactly the position name 按揭专员. Any other title, or an
            // unknown emplid, gives "0".
            object n = tool.Scalar(data, "SELECT count(*) FROM employee WHERE emplid = @emplid AND positionname = '按揭专员'", new { emplid });
            return Convert.ToInt32(n) > 0 ? "1" : "0";
        }

        /// <summary>登录人报的评估价：按楼盘名、单价区间筛选，按时间或单价排序，按页</summary>
        public static IList<AllPriceModel> AllPrice(string emplid, string data, string lpmc, string minpic, string maxpic, string nowpage, string ordertime, string orderprice)
        {
            // 排序只取固定的几种写法
            string order = orderprice == "1" ? "danjia DESC" : orderprice == "2" ? "danjia ASC" : ordertime == "1" ? "addtime ASC" : "addtime DESC";
            // orderprice takes precedence over ordertime. With orderprice "1" the list is by unit
            // price descending whatever ordertime is, and with neither set it is newest first.
            // BETWEEN includes both price bounds, and an empty or non-numeric bound makes the cast
            // fail in the database.
            return tool.QueryList<AllPriceModel>(data, @"SELECT id, buildid, loupan, mianji AS mj, danjia, leixing, zhuangxiu, dianti, tezheng, teshu, pggs, emplname, addtime
                FROM pgsbprice WHERE emplid = @emplid AND loupan LIKE '%' || @lpmc || '%' AND danjia BETWEEN CAST(@minpic AS numeric) AND CAST(@maxpic AS numeric)
                ORDER BY " + order + " LIMIT @size OFFSET @skip",
                new { emplid = Convert.ToInt32(emplid), lpmc = lpmc ?? "", minpic, maxpic, size = PageSize, skip = (Convert.ToInt32(nowpage) - 1) * PageSize });
        }

        /// <summary>按揭修改记录，按页</summary>
        public static IList<AjxxlogModel> AjxxUpdateLog(int nowpage, string data)
        {
            // The log covers all mortgages, not only the caller's, newest entry first.
            return tool.QueryList<AjxxlogModel>(data, "SELECT id, ajid, ajbh, emplname, addtime FROM ajxx_log ORDER BY id DESC LIMIT @size OFFSET @skip",
                new { size = PageSize, skip = (nowpage - 1) * PageSize });
        }

        /// <summary>一次修改中改动了的字段及其前后值</summary>
        public static List<AjxxUpdateDetailModel> AjxxUpdateDetail(string ajxxhisid, string data, string ajbh)
        {
            // Both JSON snapshots are expanded into key/value text and joined on key. Only keys
            // whose values differ are kept, where IS DISTINCT FROM treats NULL against a value as
            // a change, and NULLs are shown as empty strings. A log id that does not match ajbh
            // yields an empty list.
            return tool.QueryList<AjxxUpdateDetailModel>(data, @"SELECT o.key AS ziduan, COALESCE(o.value, '') AS oldvalue, COALESCE(n.value, '') AS newvalue
                FROM ajxx_log l, jsonb_each_text(l.olddata) o JOIN jsonb_each_text(l.newdata) n ON n.key = o.key
                WHERE l.id = @id AND l.ajbh = @ajbh AND o.value IS DISTINCT FROM n.value ORDER BY o.key",
                new { id = Convert.ToInt32(ajxxhisid), ajbh });
        }

        /// <summary>本部门按揭员的业绩：录入数、放款数、放款金额</summary>
        public static IList<AjygModel> Ajyglist(int emplid, string data, string begintime, string endtime)
        {
            // The department is looked up from the given employee, and counts are grouped by the
            // record's creator. Adding 1 to the end date makes the whole end day count. An empty
            // dkje is ignored in the sum, and a department with no loans in range sums to 0.
            return tool.QueryList<AjygModel>(data, @"SELECT a.emplid, max(a.emplname) AS emplname, count(*) AS lrcount,
                count(*) FILTER (WHERE a.zt = '已放款') AS fkcount,
                COALESCE(sum(CAST(NULLIF(a.dkje, '') AS numeric)) FILTER (WHERE a.zt = '已放款'), 0) AS fkje
                FROM ajxx a WHERE a.deptid = (SELECT deptid FROM employee WHERE emplid = @emplid)
                AND a.createtime >= CAST(@b AS date) AND a.createtime < CAST(@e AS date) + 1
                GROUP BY a.emplid ORDER BY lrcount DESC",
                new { emplid, b = begintime, e = endtime });
        }

        /// <summary>按揭员业绩明细：type "2" 为已放款的，其余为全部录入的</summary>
        public static IList<AjmoreModel> AjDetailList(string eid, string data, string begintime, string endtime, string type)
        {
            // A null type becomes an empty string, which is not "2", so every record is returned.
            // A type of "2" keeps only rows with status 已放款.
            return tool.QueryList<AjmoreModel>(data, @"SELECT ajid, ajbh, wydz, jkrmc, dkje, zt, createtime FROM ajxx
                WHERE emplid = @eid AND createtime >= CAST(@b AS date) AND createtime < CAST(@e AS date) + 1 AND (@type <> '2' OR zt = '已放款')
                ORDER BY ajid DESC",
                new { eid = Convert.ToInt32(eid), b = begintime, e = endtime, type = type ?? "" });
        }

        /// <summary>签约页面的类别</summary>
        public static IList<AjAddSigncategoryModel> AjAddSigncategoryD(string data)
        {
            return tool.QueryList<AjAddSigncategoryModel>(data, "SELECT id, kind, name FROM ajsigncategory ORDER BY id");
        }
    }
}
