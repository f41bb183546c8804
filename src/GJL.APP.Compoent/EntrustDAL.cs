/*
 * Handles online entrusts: it reads the house shown on the entrust page, stores a new entrust and
 * texts the house's broker a link, and reads one entrust back by id. AddEntrust builds the link
 * that EntrustDetail answers, using the new id and the database name decoded from data.
 */
using System;
using GJL.APP.Domain;
using EvneTix.Controllers;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 网上委托
    /// </summary>
    public partial class EntrustDAL
    {
        /// <summary>委托页上的房源；type 为出售（1）或出租（0）</summary>
        public static FangDetail SingleFang(string houseid, string data, ref int type)
        {
            // houseid is parsed with Convert.ToInt32, so non-numeric text throws; when no house
            // matches, an empty FangDetail is returned and type takes that object's IsSale.
            FangDetail fang = tool.QueryModel<FangDetail>(data, @"SELECT h.houseid, b.buildname, h.fang, h.ting, h.wei, h.area, h.price, h.issale, e.emplname, e.phone
                FROM house h JOIN build b ON b.buildid = h.buildid LEFT JOIN employee e ON e.emplid = h.emplid WHERE h.houseid = @houseid",
                new { houseid = Convert.ToInt32(houseid) }) ?? new FangDetail();
            type = fang.IsSale;
            return fang;
        }

        /// <summary>登记委托并短信通知经纪人（附详情链接）；成功返回空串</summary>
        public static string AddEntrust(EntrustInfo eo, string data)
        {
            object id = tool.Scalar(data, @"INSERT INTO entrust (emplid, houseid, type, name, phone, content)
                VALUES (@emplid, @houseid, @type, @name, @phone, @content) RETURNING id",
                new { emplid = eo.emplid, houseid = eo.houseid, type = eo.type ?? "", name = eo.entrustname ?? "", phone = eo.entrustphone ?? "", content = eo.content ?? "" });
            if (id == null) return "委托失败";
            // This runs only after the insert has produced an id, because the link needs it; a
            // broker with no stored phone gets an empty number.
            string phone = (string)tool.Scalar(data, "SELECT phone FROM employee WHERE emplid = @emplid", new { emplid = eo.emplid }) ?? "";
            string url = SettingController.innerDomain + "/entrust/entrustdetail?id=" + id + "&dbname=" + tool.ParasDecrypt(data).database;
            // The array holds the message text, the broker's phone, the broker id and the label
            // 委托, in that order; the return value of sendSMSData is not used.
            SettingController.sendSMSData(new string[] { "您有新的委托：" + eo.entrustname + " " + eo.entrustphone + "，详情 " + url, phone, eo.emplid.ToString(), "委托" });
            return "";
        }

        /// <summary>委托详情</summary>
        public static EntrustDetail EntrustDetail(string id, string dbname, string data)
        {
            // The LEFT JOINs keep the entrust when its broker, house or building row is missing,
            // and those columns then come back null.
            return tool.QueryModel<EntrustDetail>(data, @"SELECT en.id, en.name, en.phone, en.content, en.type, en.houseid, b.buildname, e.emplname, en.hascall, en.addtime
                FROM entrust en LEFT JOIN employee e ON e.emplid = en.emplid LEFT JOIN house h ON h.houseid = en.houseid LEFT JOIN build b ON b.buildid = h.buildid
                WHERE en.id = @id", new { id = Convert.ToInt32(id) }) ?? new EntrustDetail();
        }
    }
}
