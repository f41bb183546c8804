using System;
using System.Data;

namespace GJL.APP.Compoent
{
    public partial class CustGJDAL
    {
        /// <summary>
        /// 审批跟进 gjid：proceResult “同意”为通过，其他为不通过，spyj 审批意见。成功返回空串，否则为错误提示。
        /// 带回跟进人姓名、电话；通过的客源跟进带回客户电话（checkphone、smsPhone，给客户发短信）；
        /// 通过且带看了房源时带回推送：pushKind 2（带看）、第一套房源、其价格、是否出售（pushKind 0 不推送）
        /// </summary>
        public static string spCustomerGenjin(string taskname, int gjid, string spyj, int emplid, string emplname, string ip, string proceResult,
            out string gjEmplName, out string gjEmplPhone, out string checkphone, out string smsPhone, string ghrq,
            out int pushKind, out decimal pushPrice, out int pushHouseId, out bool isSale, string data)
        {
            gjEmplName = gjEmplPhone = checkphone = smsPhone = "";
            pushKind = pushHouseId = 0;
            pushPrice = 0;
            isSale = false;
            DataTable dt = tool.Query(data, @"SELECT g.kind, g.spstatu, g.houseids, e.emplname, e.phone, c.phone AS custphone
                FROM genjin g LEFT JOIN employee e ON e.emplid = g.emplid LEFT JOIN customer c ON g.kind = '客源' AND c.custid = g.objid
                WHERE g.id = @gjid", new { gjid });
            if (dt.Rows.Count == 0)
            {
                return "该跟进不存在";
            }
            DataRow row = dt.Rows[0];
            if ((int)row["spstatu"] != 0)
            {
                return "该跟进已审批";
            }
            bool agree = proceResult == "同意";
            tool.Execute(data, "UPDATE genjin SET spstatu = @statu, spyj = @spyj, spemplid = @emplid, sptime = now() WHERE id = @gjid",
                new { statu = agree ? 1 : 2, spyj = spyj ?? "", emplid, gjid });
            gjEmplName = row["emplname"] as string ?? "";
            gjEmplPhone = row["phone"] as string ?? "";
            if (agree)
            {
                checkphone = smsPhone = row["custphone"] as string ?? "";
                int house;
                if (int.TryParse(((string)row["houseids"]).Split(',')[0], out house))
                {
                    DataTable h = tool.Query(data, "SELECT price, issale FROM house WHERE houseid = @house", new { house });
                    if (h.Rows.Count > 0)
                    {
                        pushKind = 2;
                        pushHouseId = house;
                        pushPrice = (decimal)h.Rows[0]["price"];
                        isSale = (int)h.Rows[0]["issale"] == 1;
                    }
                }
            }
            return "";
        }
    }
}
