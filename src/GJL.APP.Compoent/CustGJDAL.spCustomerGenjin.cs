/*
 * Records the approval result on a pending customer follow-up. The conditional UPDATE acts as the
 * gate: only a row whose spstatu is still empty changes, so the same follow-up cannot be approved
 * twice. For an approval (通过) only, it reads the agent, the customer phone and the first viewed
 * house, and passes them back through out parameters for notification.
 */
using System;
using System.Data;

namespace GJL.APP.Compoent
{
    public partial class CustGJDAL
    {
        /// <summary>
        /// 审批客源跟进：记下结果、意见和归还日期。通过时带出短信与推送所需：
        /// agentName/agentPhone 写跟进的经纪人，checkphone/smsPhone 客户电话，
        /// pushKind 客源编号（推送用，0 不推送），pushHouseId 带看的第一套房源及其 price、isSale。
        /// 返回错误信息，成功为空串
        /// </summary>
        public static string spCustomerGenjin(string taskname, int gjid, string spyj, int emplid, string emplname, string ip, string proceResult,
            out string agentName, out string agentPhone, out string checkphone, out string smsPhone, string ghrq,
            out int pushKind, out decimal price, out int pushHouseId, out bool isSale, string data)
        {
            // Every out value is given its default first, so each early return leaves them
            // defined; pushKind 0 means no push.
            agentName = agentPhone = checkphone = smsPhone = "";
            pushKind = pushHouseId = 0;
            price = 0;
            isSale = false;
            int rows = tool.Execute(data, @"UPDATE genjin SET spstatu = @proceResult, spyj = @spyj, spemplid = @emplid, sptime = now(), ghrq = @ghrq
                WHERE id = @gjid AND spstatu = ''", new { proceResult = proceResult ?? "", spyj = spyj ?? "", emplid, ghrq = ghrq ?? "", gjid });
            if (rows == 0)
            {
                return "跟进不存在或已审批";
            }
            // Any result other than 通过 is still stored, but no notification data is needed.
            if (proceResult != "通过")
            {
                return "";
            }
            DataTable dt = tool.Query(data, @"SELECT g.objid, g.houseids, e.emplname, e.phone AS emplphone, c.phone FROM genjin g
                JOIN employee e ON e.emplid = g.emplid JOIN customer c ON c.custid = g.objid WHERE g.id = @gjid AND g.kind = '客源'", new { gjid });
            if (dt.Rows.Count == 0)
            {
                return "";
            }
            DataRow row = dt.Rows[0];
            agentName = (string)row["emplname"];
            agentPhone = (string)row["emplphone"];
            checkphone = smsPhone = (string)row["phone"];
            pushKind = (int)row["objid"];
            // houseids is a comma list and empty entries are dropped, so "12,,34" gives 12 as the
            // first house; a non-numeric first entry leaves pushHouseId 0.
            string[] houses = ((string)row["houseids"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            int houseId;
            if (houses.Length > 0 && int.TryParse(houses[0], out houseId))
            {
                DataTable h = tool.Query(data, "SELECT price, issale FROM house WHERE houseid = @houseId", new { houseId });
                if (h.Rows.Count > 0)
                {
                    pushHouseId = houseId;
                    price = (decimal)h.Rows[0]["price"];
                    isSale = (int)h.Rows[0]["issale"] == 1;
                }
            }
            return "";
        }
    }
}
