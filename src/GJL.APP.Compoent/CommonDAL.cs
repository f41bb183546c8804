/*
 * Shared reads and writes for the app: company settings, the per-employee login token,
 * pending-work counts, callback requests, attendance and push details. Single-row readers return a
 * new empty model instead of null, and text lookups return an empty string, so callers can read
 * fields without null checks. getMinWaitingNum is the exception and passes tool's result through
 * unchanged.
 */
using System;
using System.Collections.Generic;
using ApiModel;
using EvneTix.Models;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 公共数据访问：公司参数、token、待办数、委托、考勤、推送房源
    /// </summary>
    public partial class CommonDAL
    {
        /// <summary>公司参数，如“公司名称”“400电话”</summary>
        public static string getCompanyInfo(string name, string city)
        {
            // A missing name yields an empty string.
            return (string)tool.Scalar(city, "SELECT value FROM companyinfo WHERE name = @name", new { name }) ?? "";
        }

        /// <summary>图片目录名</summary>
        public static string getFtpName(string city)
        {
            // Reads the "ftp" entry of companyinfo.
            return getCompanyInfo("ftp", city);
        }

        /// <summary>
        /// Keeps one token per employee: the conflict on emplid replaces the old token and
        /// refreshes addtime, so after a new login getToken accepts only the newest token.
        /// </summary>
        public static void addToken(int emplid, string token, string city)
        {
            tool.Execute(city, @"INSERT INTO apptoken (emplid, token) VALUES (@emplid, @token)
                ON CONFLICT (emplid) DO UPDATE SET token = @token, addtime = now()", new { emplid, token });
        }

        /// <summary>待办数：待我审核和我未处理的预约、进行中的售后步骤、未完成的勘察和跟进任务、待我审批的流程（kind：0 主页，1 预约管理，2 我的）</summary>
        public static MineWaitNumModel getMinWaitingNum(int emplid, int kind, string dutyName, string data)
        {
            // Every count is limited to emplid. aftersalenum counts steps that have started but
            // not ended, and kcnum counts surveys with no kctime yet.
            return tool.QueryModel<MineWaitNumModel>(data, @"SELECT
                (SELECT count(*) FROM yuyue WHERE sprid = @emplid AND statu = '未处理') AS yyspnum,
                (SELECT count(*) FROM yuyue WHERE emplid = @emplid AND statu = '未处理') AS yyglnum,
                (SELECT count(*) FROM aftersale_bz WHERE emplid = @emplid AND starttime IS NOT NULL AND endtime IS NULL) AS aftersalenum,
                (SELECT count(*) FROM housekc WHERE emplid = @emplid AND kctime IS NULL) AS kcnum,
                (SELECT count(*) FROM genjinrenwu WHERE emplid = @emplid AND isfinish = 0) AS houserwnum,
                (SELECT count(*) FROM procenews WHERE emplid = @emplid AND isdone = 0) AS spnum", new { emplid });
        }

        /// <summary>最新一条未回电的委托</summary>
        public static EntrustModel getEntrustModel(int emplid, string data)
        {
            // Only the newest entry not yet called back is returned.
            return tool.QueryModel<EntrustModel>(data, "SELECT id, name, phone, content, addtime FROM entrust WHERE emplid = @emplid AND hascall = 0 ORDER BY addtime DESC LIMIT 1",
                new { emplid }) ?? new EntrustModel();
        }

        /// <summary>委托已回电</summary>
        public static int updateEntrust(int id, int emplid, string data)
        {
            // The emplid condition limits the update to the owner's own entries.
            return tool.Execute(data, "UPDATE entrust SET hascall = 1 WHERE id = @id AND emplid = @emplid", new { id, emplid });
        }

        /// <summary>今天是否打了考勤：1 是，0 否</summary>
        public static string Iskaoqin(string emplid, string data)
        {
            // emplid arrives as text and is converted, which throws if it is not numeric. Any
            // kqtime from the start of today counts.
            object n = tool.Scalar(data, "SELECT count(*) FROM kaoqin WHERE emplid = @emplid AND kqtime >= current_date", new { emplid = Convert.ToInt32(emplid) });
            return Convert.ToInt32(n) > 0 ? "1" : "0";
        }

        /// <summary>推送用的房源：楼盘、户型</summary>
        public static PushHouseModel getPushHouseModel(int houseId, string data)
        {
            // An unknown house gives an empty model.
            return tool.QueryModel<PushHouseModel>(data, @"SELECT b.buildname, h.buildid, h.fang, h.ting FROM house h
                JOIN build b ON b.buildid = h.buildid WHERE h.houseid = @houseId", new { houseId }) ?? new PushHouseModel();
        }
    }
}
