/*
 * Serves a property's and a client's detail pages, favouriting, linking clients to a property, and
 * the gates around revealing an owner's phone. The two detail methods return one list in which the
 * first row is the record itself and the rows after it are its follow-ups. LookPhone and
 * LookPhoneYh compare today's counts in seephonelog against company limits read through
 * phoneLimit, which treats an unset limit as unlimited. ScAndGL validates all its input before it
 * writes anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 我的业绩：房客源详情、收藏与关联、查看业主电话
    /// </summary>
    public partial class Common
    {
        /// <summary>房源详情：第一行为房源（isSC 本人是否收藏），其后为该房源的跟进，新的在前；type 1 出售 0 出租（同一房源编号唯一，不参与查询）</summary>
        public static IList<HouseInfo> GetHouseInfo(int houseid, int type, int emplid, string data)
        {
            // This query yields at most the one house row; issc counts the caller's shoucang rows
            // for this house, so 0 means not favourited.
            var list = tool.QueryList<HouseInfo>(data, @"SELECT b.buildname, h.houseno, h.address AS adress1, h.addtime AS createtime,
                h.price AS saletotal, h.renttotal, h.fang || '室' || h.ting || '厅' || h.wei || '卫' AS fangflat, h.area AS builtarea, h.innerarea,
                h.zhuangxiu AS housezx, CASE WHEN h.keydeptid = 0 THEN '无' ELSE '有' END AS iskey, kd.deptname AS keydept, h.floor AS lcname,
                e.emplname, e.phone AS emplphone, h.tezheng AS housetz, h.chaoxiang AS housecx, h.biaoqian AS housebq,
                (SELECT count(*) FROM shoucang WHERE emplid = @emplid AND houseid = h.houseid) AS issc, h.yzname, h.yzphone,
                h.rentyj, h.rentzdzq, h.housejd, h.rentpaytype, h.picmore
                FROM house h JOIN build b ON b.buildid = h.buildid LEFT JOIN employee e ON e.emplid = h.emplid
                LEFT JOIN department kd ON kd.deptid = h.keydeptid WHERE h.houseid = @houseid", new { houseid, emplid });
            // Follow-up rows are appended after the house row. gjids maps spstatu '' to 0 and '通过'
            // to 1; every other value, including NULL (which matches no WHEN), becomes 2.
            list.AddRange(tool.QueryList<HouseInfo>(data, @"SELECT g.emplid AS gjemplid, e.emplname AS gjname, g.mode AS gjmodel, g.addtime AS gjdate,
                g.content AS gjinfo, g.id AS gjid, g.kind AS gjtype, CASE g.spstatu WHEN '' THEN 0 WHEN '通过' THEN 1 ELSE 2 END AS gjids
                FROM genjin g LEFT JOIN employee e ON e.emplid = g.emplid WHERE g.kind = '房源' AND g.objid = @houseid ORDER BY g.addtime DESC, g.id DESC",
                new { houseid }));
            // When houseid matches no house, the list starts directly with follow-up rows, or it
            // is empty.
            return list;
        }

        /// <summary>客源详情：第一行为客源，其后为该客源的跟进（带看的房源编号与号码），新的在前；type 1 求购 0 求租（不参与查询）</summary>
        public static IList<CustomerInfo> GetCusInfo(int type, int emplid, int cusid, string data)
        {
            var list = tool.QueryList<CustomerInfo>(data, @"SELECT price, fangflat, addtime AS wtrq, dealtype, custz AS custz, xqtype, xqarea, housezx,
                phone AS cusphone, custname AS cusname, area, age, sex, jobs, lcname FROM customer WHERE custid = @cusid", new { cusid });
            // gjhouseno splits houseids on commas and compares each piece with the house id as
            // text. For example, "12,30" yields the house numbers of houses 12 and 30 joined by a
            // comma; ids with no house are dropped, and no match gives NULL.
            list.AddRange(tool.QueryList<CustomerInfo>(data, @"SELECT e.emplname AS gjname, g.mode AS gjmodel, g.addtime AS gjdate, g.content AS gjinfo,
                g.id AS gjid, g.emplid AS gjemplid, g.kind AS gjtype, g.houseids AS gjhouseid, g.isyy,
                (SELECT string_agg(h.houseno, ',') FROM house h WHERE h.houseid::text = ANY (string_to_array(g.houseids, ','))) AS gjhouseno
                FROM genjin g LEFT JOIN employee e ON e.emplid = g.emplid WHERE g.kind = '客源' AND g.objid = @cusid ORDER BY g.addtime DESC, g.id DESC",
                new { cusid }));
            return list;
        }

        /// <summary>房源关联的客源；isAll "0" 只看本人关联的</summary>
        public static IList<CusInfo> GetCusInfo(int emplid, string houseid, string isAll, string data)
        {
            // Convert.ToInt32 turns a null houseid into 0 and throws FormatException on
            // non-numeric text before the query runs. An isAll of "0" adds the filter hc.emplid =
            // @emplid.
            return tool.QueryList<CusInfo>(data, @"SELECT c.custid, c.custname, c.phone, hc.dealtype FROM housecustomer hc
                JOIN customer c ON c.custid = hc.custid WHERE hc.houseid = @houseid AND (@isAll <> '0' OR hc.emplid = @emplid)
                ORDER BY hc.addtime DESC, c.custid", new { houseid = Convert.ToInt32(houseid), isAll, emplid });
        }

        /// <summary>
        /// 收藏（kind "0"）或给房源关联客源（kind "1"，customerids 逗号分隔）；type sale/rent。
        /// 0 成功，-1 参数有误
        /// </summary>
        public static int ScAndGL(string emplid, string houseid, string type, string customerids, string kind, string data)
        {
            int house;
            // The type and house id are checked first for both paths; for example, type "sale"
            // with houseid "12a" returns -1 and writes nothing.
            if ((type != "sale" && type != "rent") || !int.TryParse(houseid, out house))
            {
                return -1;
            }
            // Favouriting ignores customerids. ON CONFLICT DO NOTHING makes a repeat favourite a
            // no-op that still returns 0.
            if (kind == "0")
            {
                tool.Execute(data, "INSERT INTO shoucang (emplid, houseid, dealtype) VALUES (@emplid, @house, @type) ON CONFLICT DO NOTHING",
                    new { emplid = Convert.ToInt32(emplid), house, type });
                return 0;
            }
            // Every id is parsed before any insert, so one bad piece rejects the whole request
            // unwritten. For example, "3,,5", a trailing comma, or a null or empty string (which
            // splits into one empty piece) all return -1.
            var ids = new List<int>();
            foreach (string s in (customerids ?? "").Split(','))
            {
                int id;
                if (!int.TryParse(s, out id)) return -1;
                ids.Add(id);
            }
            foreach (int id in ids)
            {
                // This is an upsert per pair: re-linking an existing house–client pair moves it to
                // this employee and deal type and refreshes addtime. Each pair is a separate
                // Execute call.
                tool.Execute(data, @"INSERT INTO housecustomer (houseid, custid, dealtype, emplid) VALUES (@house, @id, @type, @emplid)
                    ON CONFLICT (houseid, custid) DO UPDATE SET dealtype = @type, emplid = @emplid, addtime = now()",
                    new { house, id, type, emplid = Convert.ToInt32(emplid) });
            }
            return 0;
        }

        /// <summary>房源封盘且不是本人的房源时返回提示，否则空串</summary>
        public static string CheckIsFP(int houseid, int emplid, string data)
        {
            // A count is returned only when the house is sealed (fengpan = 1) and its maintainer
            // is someone else, so the owner of the house, and a house id that doesn't exist, both
            // get the empty string.
            object n = tool.Scalar(data, "SELECT count(*) FROM house WHERE houseid = @houseid AND fengpan = 1 AND emplid <> @emplid", new { houseid, emplid });
            return Convert.ToInt32(n) > 0 ? "封盘期间业主联系电话禁止查询" : "";
        }

        /// <summary>今天查看电话次数已达公司参数“每日查看电话上限”时返回 -1，否则 0</summary>
        public static int LookPhone(int emplid, string houseid, string data)
        {
            // With a limit of "5", a fifth view already logged today returns -1. An unset limit
            // becomes int.MaxValue, so the check never trips.
            return seePhoneCountToday(emplid, data) >= phoneLimit("每日查看电话上限", data) ? -1 : 0;
        }

        /// <summary>是否启用隐号拨打：“1” 启用</summary>
        public static string getCompanyInfoYhqy(int emplid, string data)
        {
            return CommonDAL.getCompanyInfo("隐号启用", data);
        }

        /// <summary>隐号拨打：今天看过该业主电话的其他人数已达“业主每日通话人数”时返回 -2，否则 0</summary>
        public static int LookPhoneYh(string houseid, int emplid, string data)
        {
            // This counts distinct other employees with kind 1 log rows for this house since
            // midnight by the database clock; for example, with a limit of 3, three such people
            // give -2.
            object n = tool.Scalar(data, @"SELECT count(DISTINCT emplid) FROM seephonelog WHERE kind = 1 AND objid = @houseid AND emplid <> @emplid
                AND addtime >= current_date", new { houseid = Convert.ToInt32(houseid), emplid });
            return Convert.ToInt32(n) >= phoneLimit("业主每日通话人数", data) ? -2 : 0;
        }

        /// <summary>不是房源维护人时，isup 为提示先联系维护人</summary>
        public static void CheckIsZSWHR(string emplid, string houseid, string data, ref string isup)
        {
            // Scalar returns null when the caller is the maintainer, when the house doesn't exist,
            // or when the maintainer has no employee row because of the inner join. In those cases
            // isup keeps the caller's value.
            string name = (string)tool.Scalar(data, @"SELECT e.emplname FROM house h JOIN employee e ON e.emplid = h.emplid
                WHERE h.houseid = @houseid AND h.emplid <> @emplid", new { houseid = Convert.ToInt32(houseid), emplid = Convert.ToInt32(emplid) });
            if (name != null)
            {
                isup = "亲，该房源的维护人是" + name + "，请先联系维护人";
            }
        }

        /// <summary>今天本人查看电话的次数</summary>
        internal static int seePhoneCountToday(int emplid, string data)
        {
            // current_date is the database session's date, so "today" follows the database's time
            // zone, not the application server's.
            return Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM seephonelog WHERE emplid = @emplid AND addtime >= current_date", new { emplid }));
        }

        /// <summary>公司参数里的次数上限，未设为不限</summary>
        internal static int phoneLimit(string name, string data)
        {
            int n;
            // For example, "10" gives 10, while an empty or non-numeric setting gives
            // int.MaxValue, which means no limit. "0" makes every check trip, because any count is
            // at least 0.
            return int.TryParse(CommonDAL.getCompanyInfo(name, data), out n) ? n : int.MaxValue;
        }
    }
}
