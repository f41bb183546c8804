/*
 * Serves the new-house report flow. The list queries for brokers and on-site managers share one
 * SQL prefix and differ only in the ownership condition appended to it, and each row is stamped
 * with the button string for its step. Step numbers map to Chinese labels for history and push
 * text. updateClickInfo moves a report only while it still sits at the expected step, and writes
 * history only after a row has changed. SMS text, push text and a few lookups complete it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ApiModel;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 新房报备列表、步骤按钮与推送
    /// </summary>
    public partial class NewHouseDAL
    {
        /// <summary>
        /// These are the labels Text uses; StepName values missing here, and numbers outside the
        /// enum, fall back to their digits.
        /// </summary>
        static readonly Dictionary<StepName, string> StepText = new Dictionary<StepName, string>
        {
            { StepName.toBook, "报备" }, { StepName.toReceive, "接待" }, { StepName.toSee, "带看" }, { StepName.dispute, "争议" },
            { StepName.toSubscribe, "认购" }, { StepName.toSign, "签约" }, { StepName.invalid, "无效" }, { StepName.toDeliver, "送达" }
        };

        /// <summary>各步骤可点的按钮（目标步骤，逗号分隔）</summary>
        static readonly Dictionary<int, string> Buttons = new Dictionary<int, string>
        {
            { (int)StepName.toBook, "2,4,15" }, { (int)StepName.toReceive, "3,4,15" }, { (int)StepName.toSee, "11,4,15" },
            { (int)StepName.toSubscribe, "12,15" }, { (int)StepName.toSign, "16" }
        };

        /// <summary>列表类别（ReportListType）对应的步骤</summary>
        static readonly int[] ListStep = { (int)StepName.toBook, (int)StepName.toReceive, (int)StepName.toSee, (int)StepName.toSubscribe };

        static string Text(int step)
        {
            string s;
            return StepText.TryGetValue((StepName)step, out s) ? s : step.ToString();
        }

        /// <summary>楼盘是否给驻场看完整号码："1" 是</summary>
        public static string getIsSeeAll(string buildid, string data)
        {
            int bid;
            // A non-numeric buildid leaves bid at 0, and the query still runs.
            int.TryParse(buildid, out bid);
            // Convert.ToString turns a null or DBNull scalar into an empty string, so a missing
            // building reads as not "1".
            return Convert.ToString(tool.Scalar(data, "SELECT isseeall FROM build WHERE buildid = @bid", new { bid }));
        }

        /// <summary>报备短信的内容（给驻场/开发商）</summary>
        public static string getSmsInfo(bool isXSB, string company, string buildid, string buildname, string cusname1, string custel1, string cusname2, string custel2,
            string cusname3, string custel3, string emplname, string phone, string deptname, string emplid, string data, string areaname, string arrivetime,
            string createtime, string wylx, string carid)
        {
            var sb = new StringBuilder();
            sb.Append("【" + company + "】报备楼盘：" + buildname + "；客户：" + cusname1 + " " + custel1);
            // A second or third customer is added when either its name or its phone is present.
            // With only a name, such as 张三 and no phone, the text gains "、张三 ".
            if (!string.IsNullOrEmpty(cusname2) || !string.IsNullOrEmpty(custel2)) sb.Append("、" + cusname2 + " " + custel2);
            if (!string.IsNullOrEmpty(cusname3) || !string.IsNullOrEmpty(custel3)) sb.Append("、" + cusname3 + " " + custel3);
            sb.Append("；经纪人：" + deptname + " " + emplname + " " + phone);
            if (!string.IsNullOrEmpty(arrivetime)) sb.Append("；到访时间：" + arrivetime);
            // The creation time appears only in the isXSB variant, and only when it is non-empty.
            if (isXSB && !string.IsNullOrEmpty(createtime)) sb.Append("；报备时间：" + createtime);
            return sb.ToString();
        }

        /// <summary>
        /// The SQL ends with a dangling AND, so every caller must append one condition before ORDER
        /// BY; redpoint is 1 for reports still in 待确认.
        /// </summary>
        const string ListSql = @"SELECT b.id AS reportid, b.buildid, b.buildname, b.cusname1, b.custel1, b.cusname2, b.custel2, b.cusname3, b.custel3,
                b.emplids AS emplid, b.emplnames AS emplname, b.phone, b.deptid::text AS deptid, b.deptname, b.addtime AS createtime, b.areaname, b.arrivetime,
                b.wylx, b.carid, CASE WHEN b.statu = '待确认' THEN 1 ELSE 0 END AS redpoint
            FROM xf_baobei b WHERE b.step = @step AND b.addtime BETWEEN @b AND @e
                AND (b.buildname LIKE '%' || @key || '%' OR b.cusname1 LIKE '%' || @key || '%' OR b.custel1 LIKE '%' || @key || '%') AND ";

        static IList<NewHouseModel1> List(string who, int step, int emplid, string data, string beginDate, string endDate, string key)
        {
            // Steps 0 to 3 are ReportListType indexes into ListStep; any other value, negatives
            // included, is used as a raw step number. Example: 2 becomes ListStep[2], which is
            // toSee, while 7 stays 7.
            int s = step >= 0 && step < ListStep.Length ? ListStep[step] : step;
            // The parameters carry emplid as an int and as the string eid, so the appended
            // condition can compare either zcid or an element of emplids. BETWEEN includes both
            // end dates, and unparsable dates make Convert.ToDateTime throw.
            var list = tool.QueryList<NewHouseModel1>(data, ListSql + who + " ORDER BY b.addtime DESC",
                new { step = s, b = Convert.ToDateTime(beginDate), e = Convert.ToDateTime(endDate), key = key ?? "", emplid, eid = emplid.ToString() });
            string button;
            // Every row gets the same button string, taken from the mapped step; steps that have
            // no buttons get "".
            foreach (var m in list) m.Button = Buttons.TryGetValue(s, out button) ? button : "";
            return list;
        }

        /// <summary>经纪人的报备列表（step 为 ReportListType）</summary>
        public static IList<NewHouseModel1> getReportList(int step, int emplid, string data, string beginDate, string endDate, string key)
        {
            // string_to_array compares whole elements, so broker 12 matches "5,12" but not "123".
            return List("@eid = ANY(string_to_array(b.emplids, ','))", step, emplid, data, beginDate, endDate, key);
        }

        /// <summary>驻场（客户经理）的报备列表</summary>
        public static IList<NewHouseModel1> getManagerReportList(int step, int emplid, string data, string beginDate, string endDate, string key)
        {
            return List("b.zcid = @emplid", step, emplid, data, beginDate, endDate, key);
        }

        /// <summary>旧版接口：非员工（驻场、经理）的报备列表</summary>
        public static IList<NewHouseModel1> getReportList1(int step, int emplid, string data, string beginDate, string endDate, string key)
        {
            // The legacy names are crossed: this method returns the on-site manager list, and
            // getManagerReportList1 returns the broker list.
            return getManagerReportList(step, emplid, data, beginDate, endDate, key);
        }

        /// <summary>旧版接口：员工（经纪人）的报备列表</summary>
        public static IList<NewHouseModel1> getManagerReportList1(int step, int emplid, string data, string beginDate, string endDate, string key)
        {
            return getReportList(step, emplid, data, beginDate, endDate, key);
        }

        /// <summary>点按钮：按钮即目标步骤，不是步骤时 stepName 为 0；返回历史说明</summary>
        public static string getUpdateInfo(int step, int button, out int stepName)
        {
            // Any button value defined in StepName counts as the target step; any other value
            // gives stepName 0 and an empty text. Example: from toBook with button toReceive, the
            // text is "报备→接待".
            stepName = Enum.IsDefined(typeof(StepName), button) ? button : 0;
            return stepName == 0 ? "" : Text(step) + "→" + Text(button);
        }

        /// <summary>给经纪人的推送文字；stepName 为 StepName 的名称</summary>
        public static string getJJRPushInfo(string buildName, string cusName, string stepName)
        {
            StepName s;
            // stepName is an enum member name, so "toSee" gives "带看"; a name that does not parse
            // is shown exactly as passed.
            string text = Enum.TryParse(stepName, out s) ? Text((int)s) : stepName;
            return "您在【" + buildName + "】报备的客户【" + cusName + "】已" + text;
        }

        /// <summary>报备从 fromStep 进到 toStep 并记历史；返回改动的报备数</summary>
        public static int updateClickInfo(int toStep, int fromStep, int reportId, string pushMessage, string emplId, string deptId, string message,
            string opEmplId, string opEmplName, string dispute, string data, string addr)
        {
            // The step = @fromStep guard makes the move conditional: if the report has already
            // left fromStep, n is 0 and no history is written.
            int n = tool.Execute(data, "UPDATE xf_baobei SET step = @toStep WHERE id = @reportId AND step = @fromStep", new { toStep, reportId, fromStep });
            int op;
            int.TryParse(opEmplId, out op);
            if (n > 0) XinfangBaobeiDAL.AddLishi(data, reportId, toStep, message, op, opEmplName, pushMessage, dispute, addr);
            return n;
        }

        /// <summary>一体机用：报备的楼盘、客户、经纪人、部门</summary>
        public static AioNeedPara getAioNeedPara(int reportId, string data)
        {
            // A missing report yields an empty AioNeedPara rather than null.
            return tool.QueryModel<AioNeedPara>(data, "SELECT buildname, cusname1 AS cusname, emplids AS emplid, deptid::text AS deptid FROM xf_baobei WHERE id = @reportId",
                new { reportId }) ?? new AioNeedPara();
        }

        /// <summary>推送记录：power 为 0 时只看与本人相关的报备</summary>
        public static IList<NewHousePushModel> getPushList(int emplid, string data, int power)
        {
            // Only history rows with a non-empty push message are listed, and any non-zero power
            // lifts the personal filter. When addtime is equal, rows are ordered by id.
            return tool.QueryList<NewHousePushModel>(data, @"SELECT b.id AS reportid, b.buildname, b.cusname1 AS cusname, l.pushmsg AS message, l.addtime
                FROM xf_bblishi l JOIN xf_baobei b ON b.id = l.bbid
                WHERE l.pushmsg <> '' AND (@power <> 0 OR b.zcid = @emplid OR @eid = ANY(string_to_array(b.emplids, ',')))
                ORDER BY l.addtime DESC, l.id DESC", new { emplid, eid = emplid.ToString(), power });
        }

        /// <summary>
        /// The SQL ends with WHERE, so each caller appends the whole filter and the ordering.
        /// </summary>
        const string JJRSql = @"SELECT id AS reportid, buildname, cusname1, custel1, cusname2, custel2, cusname3, custel3, emplnames AS emplname, phone, addtime AS createtime
            FROM xf_baobei WHERE ";

        /// <summary>经纪人的报备</summary>
        public static IList<JJRReportList> getJJRReportList(int emplid, string data)
        {
            return tool.QueryList<JJRReportList>(data, JJRSql + "@eid = ANY(string_to_array(emplids, ',')) ORDER BY addtime DESC", new { eid = emplid.ToString() });
        }

        /// <summary>部门的报备</summary>
        public static IList<JJRReportList> getJJRReportListByDeptId(int deptid, string data)
        {
            return tool.QueryList<JJRReportList>(data, JJRSql + "deptid = @deptid ORDER BY addtime DESC", new { deptid });
        }

        /// <summary>报备走过的步骤</summary>
        public static IList<Baobeilishi> getReportStepList(int reportId, string data)
        {
            // id breaks ties between steps recorded at the same addtime.
            return tool.QueryList<Baobeilishi>(data, "SELECT bbid, step, content, emplname, addtime FROM xf_bblishi WHERE bbid = @reportId ORDER BY addtime, id", new { reportId });
        }
    }
}
