/*
 * Handles data access for new-house referrals through their steps: registration, viewing,
 * subscription and signing. It also covers attachments, staff pickers and single-field edits. The
 * step methods and edits change xf_baobei or xf_rengou, then call AddLishi to append an xf_bblishi
 * row tagged with a step value. Subscription and signing also replace the handler list in
 * xf_rengoujbr through SaveJbr. GetFj assembles attachment URLs in SQL from a prefix, the task
 * type's folder, the referral id and the stored path, and Imgs, SelectBblistDetail and GetFjinfo
 * build on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ApiModel;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 新房报备：报备、带看、认购、签约、附件、选人、修改
    /// </summary>
    public partial class XinfangBaobeiDAL
    {
        /// <summary>记一条报备历史；返回写入行数</summary>
        internal static int AddLishi(string data, int bbid, int step, string content, int emplid, string emplname, string pushmsg = "", string dispute = "", string addr = "")
        {
            // Null text arguments become empty strings, so these columns get "" rather than null.
            // The result is the affected row count, which callers test with > 0.
            return tool.Execute(data, @"INSERT INTO xf_bblishi (bbid, step, content, pushmsg, dispute, addr, emplid, emplname)
                VALUES (@bbid, @step, @content, @pushmsg, @dispute, @addr, @emplid, @emplname)",
                new { bbid, step, content = content ?? "", pushmsg = pushmsg ?? "", dispute = dispute ?? "", addr = addr ?? "", emplid, emplname = emplname ?? "" });
        }

        /// <summary>新报备：驻场为 zcid，未指定时取楼盘的驻场（没有时 -2）；zcphone 带回驻场电话；返回报备编号</summary>
        public static int AddBaobei(string company, string buildid, string buildname, string cusname1, string custel1, string cusname2, string custel2, string cusname3, string custel3,
            string emplids, string deptid, string data, string emplname, string emplnames, string deptname, string isTest, ref string zcphone, string phone,
            string areaname, string zcid, string arrivetime, string wylx, int emplid, string carid)
        {
            int bid = tool.ToInt(buildid);
            int zc = tool.ToInt(zcid);
            // When no resident id is given (0), the lowest emplid among the building's xf_zc rows
            // is chosen. coalesce turns a building with no resident into 0.
            if (zc == 0) zc = Convert.ToInt32(tool.Scalar(data, "SELECT coalesce(min(emplid), 0) FROM xf_zc WHERE buildid = @bid", new { bid }));
            // -2 means no resident was found. Nothing is inserted, and zcphone keeps its incoming
            // value.
            if (zc == 0) return -2;
            // A resident with no employee row gives an empty phone.
            zcphone = (string)tool.Scalar(data, "SELECT phone FROM employee WHERE emplid = @zc", new { zc }) ?? "";
            // RETURNING id hands back the new referral number from the same statement, and that
            // number keys the first history row.
            int id = Convert.ToInt32(tool.Scalar(data, @"INSERT INTO xf_baobei (emplid, buildid, buildname, cusname1, custel1, cusname2, custel2, cusname3, custel3,
                    emplids, emplnames, phone, deptid, deptname, zcid, areaname, arrivetime, wylx, carid)
                VALUES (@emplid, @bid, @buildname, @cusname1, @custel1, @cusname2, @custel2, @cusname3, @custel3,
                    @emplids, @emplnames, @phone, @deptid, @deptname, @zc, @areaname, @arrivetime, @wylx, @carid) RETURNING id",
                new
                {
                    emplid, bid, buildname = buildname ?? "", cusname1 = cusname1 ?? "", custel1 = custel1 ?? "", cusname2 = cusname2 ?? "", custel2 = custel2 ?? "",
                    cusname3 = cusname3 ?? "", custel3 = custel3 ?? "", emplids = emplids ?? "", emplnames = emplnames ?? "", phone = phone ?? "", deptid = tool.ToInt(deptid),
                    deptname = deptname ?? "", zc, areaname = areaname ?? "", arrivetime = arrivetime ?? "", wylx = wylx ?? "", carid = carid ?? ""
                }));
            AddLishi(data, id, (int)StepName.toBook, "报备", emplid, emplname);
            return id;
        }

        /// <summary>带看：更新到访客户并进入带看；历史没记上时 -2</summary>
        public static int UpdateDaikan(string emplid, string deptid, string emplname, string bbid, string name1, string phone1, string name2, string phone2, string name3, string phone3,
            string data, string bname, string jjrid, string cusname, string isTest, string jjrdeptid)
        {
            int id = tool.ToInt(bbid);
            // coalesce keeps the stored name or phone when an argument is null, so callers can
            // send only the customers that changed. An empty string still overwrites. dktime
            // records the viewing time that GetBKSJ reads back.
            int n = tool.Execute(data, @"UPDATE xf_baobei SET cusname1 = coalesce(@name1, cusname1), custel1 = coalesce(@phone1, custel1),
                    cusname2 = coalesce(@name2, cusname2), custel2 = coalesce(@phone2, custel2), cusname3 = coalesce(@name3, cusname3), custel3 = coalesce(@phone3, custel3),
                    step = @step, dktime = now() WHERE id = @id",
                new { name1, phone1, name2, phone2, name3, phone3, step = (int)StepName.toSee, id });
            // 0 means no referral has that id, and no history is written.
            if (n == 0) return 0;
            // Returns 1 when both the update and the history insert succeed. Returns -2 when the
            // history row was not written, although the update stays.
            return AddLishi(data, id, (int)StepName.toSee, "带看", tool.ToInt(emplid), emplname) > 0 ? 1 : -2;
        }

        /// <summary>
        /// Replaces a referral's handler list by deleting its old rows, then inserting each given
        /// handler in list order. A null or empty list leaves the existing handlers untouched
        /// instead of clearing them.
        /// </summary>
        static void SaveJbr(string data, int bbid, List<Japi_XfJbr> jbrs)
        {
            if (jbrs == null || jbrs.Count == 0) return;
            tool.Execute(data, "DELETE FROM xf_rengoujbr WHERE bbid = @bbid", new { bbid });
            foreach (var j in jbrs)
            {
                tool.Execute(data, "INSERT INTO xf_rengoujbr (bbid, emplid, emplname, deptid, bili) VALUES (@bbid, @emplid, @emplname, @deptid, @bili)",
                    new { bbid, j.emplid, emplname = j.emplname ?? "", j.deptid, bili = j.bili ?? "" });
            }
        }

        /// <summary>认购：房号已被认购时 0（msg 说明）；历史没记上时 -2</summary>
        public static int AddRengou(string emplid, string deptid, string bbid, string rgje, string dzid, string dzname, string dyname, string fhid, string fhname, string zdyfh,
            string rgxm, string rgtel, string rgidcard, string rgaddr, string qyje, string emplname, string data, string bname, string jjrid, string jjrdeptid, string cusname,
            string isTest, RenGouInfo info, List<Japi_XfJbr> jbrs, ref string msg)
        {
            int id = tool.ToInt(bbid), fh = tool.ToInt(fhid);
            // info may be null. An empty RenGouInfo lets rgdate, area and remark default to empty
            // strings below.
            info = info ?? new RenGouInfo();
            // A positive room id already present in any xf_rengou row blocks the subscription. A
            // room id of 0 or below skips this check, so several rows may share it.
            if (fh > 0 && Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM xf_rengou WHERE fhid = @fh", new { fh })) > 0)
            {
                msg = "该房号已认购";
                return 0;
            }
            // Among the text fields, only qyje is trimmed.
            tool.Execute(data, @"INSERT INTO xf_rengou (bbid, rgje, qyje, dzid, dzname, dyname, fhid, fhname, zdyfh, rgxm, rgtel, rgidcard, rgaddr, rgdate, area, remark, emplid)
                VALUES (@id, @rgje, @qyje, @dz, @dzname, @dyname, @fh, @fhname, @zdyfh, @rgxm, @rgtel, @rgidcard, @rgaddr, @rgdate, @area, @remark, @emplid)",
                new
                {
                    id, rgje = rgje ?? "", qyje = (qyje ?? "").Trim(), dz = tool.ToInt(dzid), dzname = dzname ?? "", dyname = dyname ?? "", fh, fhname = fhname ?? "", zdyfh = zdyfh ?? "",
                    rgxm = rgxm ?? "", rgtel = rgtel ?? "", rgidcard = rgidcard ?? "", rgaddr = rgaddr ?? "", rgdate = info.rgdate ?? "", area = info.area ?? "",
                    remark = info.remark ?? "", emplid = tool.ToInt(emplid)
                });
            // Handlers are stored under the referral id, not the new subscription row.
            SaveJbr(data, id, jbrs);
            // The step moves to toSubscribe before the history row is written. A failed history
            // insert returns -2 while the subscription and step change remain.
            tool.Execute(data, "UPDATE xf_baobei SET step = @step WHERE id = @id", new { step = (int)StepName.toSubscribe, id });
            return AddLishi(data, id, (int)StepName.toSubscribe, "认购 " + rgje, tool.ToInt(emplid), emplname) > 0 ? 1 : -2;
        }

        /// <summary>签约：改认购单 rgid 的内容，记签约金额与时间</summary>
        public static int Updateqy(string emplid, string emplname, string deptid, string data, string rgtel, string bbid, string rgid, string rgje,
            string dzid, string dzname, string dyname, string fhid, string fhname, string zdyfh, string rgxm, string rgidcard, string rgaddr, string qyje,
            string bname, string jjrid, string jjrdeptid, string cusname, string isTest, RenGouInfo info, List<Japi_XfJbr> jbrs)
        {
            int id = tool.ToInt(bbid);
            info = info ?? new RenGouInfo();
            // Both rgid and bbid must match, so a subscription row belonging to another referral
            // is not changed. qytime = now() marks the row as signed, and SelectBblistDetail kind
            // 12 filters on that.
            int n = tool.Execute(data, @"UPDATE xf_rengou SET rgje = @rgje, qyje = @qyje, dzid = @dz, dzname = @dzname, dyname = @dyname, fhid = @fh, fhname = @fhname,
                    zdyfh = @zdyfh, rgxm = @rgxm, rgtel = @rgtel, rgidcard = @rgidcard, rgaddr = @rgaddr, remark = @remark, qytime = now()
                WHERE id = @rgid AND bbid = @id",
                new
                {
                    rgje = rgje ?? "", qyje = qyje ?? "", dz = tool.ToInt(dzid), dzname = dzname ?? "", dyname = dyname ?? "", fh = tool.ToInt(fhid), fhname = fhname ?? "", zdyfh = zdyfh ?? "",
                    rgxm = rgxm ?? "", rgtel = rgtel ?? "", rgidcard = rgidcard ?? "", rgaddr = rgaddr ?? "", remark = info.remark ?? "", rgid = tool.ToInt(rgid), id
                });
            // When nothing matched, handlers, step and history are left alone.
            if (n == 0) return 0;
            SaveJbr(data, id, jbrs);
            tool.Execute(data, "UPDATE xf_baobei SET step = @step WHERE id = @id", new { step = (int)StepName.toSign, id });
            AddLishi(data, id, (int)StepName.toSign, "签约 " + qyje, tool.ToInt(emplid), emplname);
            // Returns the updated row count. The history result is not checked here, unlike
            // AddRengou.
            return n;
        }

        /// <summary>楼盘的楼栋</summary>
        public static List<BuildingDz> SelectDZ(string buildid, string data)
        {
            return tool.QueryList<BuildingDz>(data, "SELECT dzid, dzname FROM xf_dz WHERE buildid = @bid ORDER BY dzid", new { bid = tool.ToInt(buildid) });
        }

        /// <summary>楼栋的单元</summary>
        public static List<BuildingDY> SelectDY(string bid, string dzid, string data)
        {
            // Units come from distinct dyname values in the room table, so a unit with no rooms is
            // not listed.
            return tool.QueryList<BuildingDY>(data, "SELECT DISTINCT dyname FROM xf_fh WHERE buildid = @bid AND dzid = @dz ORDER BY dyname", new { bid = tool.ToInt(bid), dz = tool.ToInt(dzid) });
        }

        /// <summary>单元的房号</summary>
        public static List<BuildingFH> SelectFH(string data, string dyname, string bid, string dzid)
        {
            // dyname must match exactly, and null is searched as an empty string.
            return tool.QueryList<BuildingFH>(data, "SELECT fhid, fhname FROM xf_fh WHERE buildid = @bid AND dzid = @dz AND dyname = @dyname ORDER BY fhname",
                new { bid = tool.ToInt(bid), dz = tool.ToInt(dzid), dyname = dyname ?? "" });
        }

        /// <summary>报备的认购/签约单</summary>
        public static List<NewHouseInfoModel_ZC> Selectqy(string data, int bbid)
        {
            // id is returned as rgid, the key Updateqy expects.
            return tool.QueryList<NewHouseInfoModel_ZC>(data, @"SELECT id AS rgid, rgje, qyje, dzid, dzname, dyname, fhid, fhname, zdyfh, rgxm, rgtel, rgidcard, rgaddr, rgtime, qytime
                FROM xf_rengou WHERE bbid = @bbid ORDER BY id", new { bbid });
        }

        const string BaobeiColumns = @"id, buildid, buildname, cusname1, custel1, cusname2, custel2, cusname3, custel3, emplnames, phone, deptname, arrivetime, statu, step, addtime";

        /// <summary>报备详情</summary>
        public static List<BaobeiInfoModel_ZC> NewBaobeidetail(string data, string statu, string bbid)
        {
            return tool.QueryList<BaobeiInfoModel_ZC>(data, "SELECT " + BaobeiColumns + " FROM xf_baobei WHERE id = @id", new { id = tool.ToInt(bbid) });
        }

        /// <summary>
        /// Reduces GetFj's rows, in id order, to their URLs.
        /// </summary>
        static List<string> Imgs(string data, int bbid, int taskid, string ftpdi)
        {
            return GetFj(data, bbid, taskid, ftpdi).Select(f => f.imgurl).ToList();
        }

        static IList<XfFjInfo> GetFj(string data, int bbid, int taskid, string ftpdi)
        {
            // The URL is prefix/taskftp/bbid/imgpath.jpg. For example, ftpdi "/img", folder "rg",
            // referral 15 and path "a1" give "/img/rg/15/a1.jpg". The inner join drops attachments
            // whose task type row is missing.
            var list = tool.QueryList<XfFjInfo>(data, @"SELECT f.id, f.imgname, @pre || t.taskftp || '/' || f.bbid || '/' || f.imgpath || '.jpg' AS imgurl, f.emplname, f.addtime
                FROM xf_fj f JOIN tasktype t ON t.taskid = f.taskid WHERE f.bbid = @bbid AND f.taskid = @taskid ORDER BY f.id",
                new { pre = (ftpdi ?? "") + "/", bbid, taskid });
            return list;
        }

        /// <summary>报备的认购（kind 11）、签约（12）、送达（16）详情，附该任务（按名称）的图片；返回对应的模型列表</summary>
        public static IList SelectBblistDetail(string data, string bbid, string kind, string ftpdi)
        {
            // kind selects the task name: "11" selects subscription, "12" selects signing, and
            // anything else selects the delivery task. That task's id then filters the
            // attachments.
            int id = tool.ToInt(bbid), taskid = GetTaskTypeInfo(kind == "11" ? "报备新房认购" : kind == "12" ? "报备新房签约" : "报备新房送达", data).TaskID;
            if (kind == "11")
            {
                var list = tool.QueryList<RengouModel_ZC>(data, "SELECT rgje, rgxm, rgtel, fhname, rgtime FROM xf_rengou WHERE bbid = @id", new { id });
                // Every subscription row of a referral gets the same image list, because images
                // are keyed by referral and task, not by subscription row.
                list.ForEach(r => r.Imgs = Imgs(data, id, taskid, ftpdi));
                return list;
            }
            if (kind == "12")
            {
                // Only rows with qytime set, which means rows that went through Updateqy, are
                // listed as signed.
                var list = tool.QueryList<QianyueModel_ZC>(data, "SELECT qyje, rgxm, fhname, qytime FROM xf_rengou WHERE bbid = @id AND qytime IS NOT NULL", new { id });
                list.ForEach(r => r.Imgs = Imgs(data, id, taskid, ftpdi));
                return list;
            }
            // Any kind other than "11" or "12" returns the attachment rows themselves, mapped to
            // SongdaModel_ZC.
            return GetFj(data, id, taskid, ftpdi).Select(f => new SongdaModel_ZC { ImgName = f.imgname, ImgUrl = f.imgurl, EmplName = f.emplname, AddTime = f.addtime }).ToList();
        }

        /// <summary>驻场确认报备（逗号分隔的编号）；返回确认的条数</summary>
        public static int NewBaobeiqueren(string bbids, string emplid, string data)
        {
            // Empty pieces are dropped, so "3,,5" gives 3 and 5. Null input gives an empty array.
            int[] ids = (bbids ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(tool.ToInt).ToArray();
            // Only rows still in the pending state are switched, and RETURNING lists exactly
            // those. Repeated or already confirmed ids therefore add no history and are not
            // counted.
            var done = tool.Query(data, "UPDATE xf_baobei SET statu = '已确认' WHERE id = ANY(@ids) AND statu = '待确认' RETURNING id", new { ids });
            string emplname = (string)tool.Scalar(data, "SELECT emplname FROM employee WHERE emplid = @e", new { e = tool.ToInt(emplid) }) ?? "";
            // Each confirmation is logged with step 0 under the confirming employee's name.
            foreach (System.Data.DataRow row in done.Rows) AddLishi(data, (int)row["id"], 0, "确认报备", tool.ToInt(emplid), emplname);
            return done.Rows.Count;
        }

        /// <summary>员工报备的历史，可按楼盘、客户名筛选</summary>
        public static IList<Baobeilishi> Baobeilishi(string emplid, string type, string data, BBHistoryInfo query)
        {
            query = query ?? new BBHistoryInfo();
            // Empty filters become '%%', which matches any non-null building or customer name.
            // History rows come newest first.
            return tool.QueryList<Baobeilishi>(data, @"SELECT l.bbid, l.step, l.content, l.emplname, l.addtime FROM xf_bblishi l JOIN xf_baobei b ON b.id = l.bbid
                WHERE b.emplid = @emplid AND b.buildname LIKE '%' || @buildname || '%' AND b.cusname1 LIKE '%' || @cusname || '%' ORDER BY l.addtime DESC, l.id DESC",
                new { emplid = tool.ToInt(emplid), buildname = query.buildname ?? "", cusname = query.cusname ?? "" });
        }

        /// <summary>认购/签约页的报备</summary>
        public static NHReportModel SelectReportInfo(int bbid, string data)
        {
            return tool.QueryModel<NHReportModel>(data, "SELECT id AS reportid, buildid, buildname, cusname1, custel1, emplnames, deptname, step FROM xf_baobei WHERE id = @bbid",
                new { bbid }) ?? new NHReportModel();
        }

        /// <summary>id 的下级部门</summary>
        public static IList<DepartmentTreeModel> GetDept(string data, string id)
        {
            return tool.QueryList<DepartmentTreeModel>(data, "SELECT deptid, deptname, parentid FROM department WHERE parentid = @id ORDER BY sort, deptid", new { id = tool.ToInt(id) });
        }

        /// <summary>部门的员工，可按姓名筛选</summary>
        public static IList<EmployeeTreeModel> GetAllEmpl(string data, string deptid, string name)
        {
            // The name filter is a substring match, so a null or empty name lists the whole
            // department.
            return tool.QueryList<EmployeeTreeModel>(data, "SELECT emplid, emplname, deptid FROM employee WHERE deptid = @d AND emplname LIKE '%' || @name || '%' ORDER BY emplid",
                new { d = tool.ToInt(deptid), name = name ?? "" });
        }

        /// <summary>楼盘</summary>
        public static NewBuild GetBuild(int buildid, string data)
        {
            return tool.QueryModel<NewBuild>(data, "SELECT buildid, buildname, areaname, districtname FROM build WHERE buildid = @buildid", new { buildid }) ?? new NewBuild();
        }

        /// <summary>经办人：签约时取认购登记的经办人，否则取报备经纪人与驻场</summary>
        public static IList<Japi_XfJbr> GetEmplAndZc(int bbid, string data, string zc)
        {
            // Only the exact signing text reads the handler list stored with shares. Any other
            // value builds the list from the referral's agents and resident, leaving bili unset.
            if (zc == "签约")
                return tool.QueryList<Japi_XfJbr>(data, "SELECT emplid, emplname, deptid, bili FROM xf_rengoujbr WHERE bbid = @bbid ORDER BY id", new { bbid });
            // emplids is a comma list compared as text, so "12,34" matches employees 12 and 34.
            // The OR on zcid adds the resident, and each employee appears once even when matching
            // both conditions.
            return tool.QueryList<Japi_XfJbr>(data, @"SELECT e.emplid, e.emplname, e.deptid FROM xf_baobei b JOIN employee e
                ON e.emplid::text = ANY(string_to_array(b.emplids, ',')) OR e.emplid = b.zcid WHERE b.id = @bbid ORDER BY e.emplid", new { bbid });
        }

        /// <summary>带看时间</summary>
        public static string GetBKSJ(string bbid, string data)
        {
            object t = tool.Scalar(data, "SELECT dktime FROM xf_baobei WHERE id = @id", new { id = tool.ToInt(bbid) });
            // dktime is set by UpdateDaikan. The value is formatted to minutes, and a null scalar
            // gives an empty string.
            return t == null ? "" : ((DateTime)t).ToString("yyyy-MM-dd HH:mm");
        }

        /// <summary>楼盘开发商的置业顾问</summary>
        public static IList<Employee> GetKfsZygw(int buildid, string data)
        {
            // The adviser's name column is returned as emplname so it fills Employee.
            return tool.QueryList<Employee>(data, "SELECT name AS emplname, phone FROM xf_zygw WHERE buildid = @buildid ORDER BY id", new { buildid });
        }

        /// <summary>报备某任务的附件</summary>
        public static IList<XfFjInfo> GetFjinfo(string bbid, string data, string taskname)
        {
            // Uses the fixed prefix "/img" in place of a caller-supplied one.
            return GetFj(data, tool.ToInt(bbid), GetTaskTypeInfo(taskname, data).TaskID, "/img");
        }

        static IList<Employee> EmplByDuty(string data, string duty, string emplname)
        {
            // Staff are chosen by exact duty name plus a substring of their own name.
            return tool.QueryList<Employee>(data, "SELECT emplid, emplname, phone, deptid FROM employee WHERE dutyname = @duty AND emplname LIKE '%' || @n || '%' ORDER BY emplid",
                new { duty, n = emplname ?? "" });
        }

        /// <summary>法务人员</summary>
        public static IList<Employee> GetFWEmpl(string data, string emplname)
        {
            return EmplByDuty(data, "法务", emplname);
        }

        /// <summary>新房平台人员</summary>
        public static IList<Employee> GetPtsy(string data, string emplname)
        {
            return EmplByDuty(data, "平台", emplname);
        }

        /// <summary>二级分销公司</summary>
        public static IList<Xfejfx> GetAllFx(string data, string gsmc)
        {
            return tool.QueryList<Xfejfx>(data, "SELECT id, gsmc, lxr, phone FROM xf_fx WHERE gsmc LIKE '%' || @g || '%' ORDER BY id", new { g = gsmc ?? "" });
        }

        /// <summary>记一张附件；成功 200</summary>
        public static int AddFj(int bbid, string taskid, string taskname, string imgname, string imgpath, string emplid, string emplname, string data)
        {
            int n = tool.Execute(data, @"INSERT INTO xf_fj (bbid, taskid, taskname, imgname, imgpath, emplid, emplname)
                VALUES (@bbid, @t, @taskname, @imgname, @imgpath, @e, @emplname)",
                new { bbid, t = tool.ToInt(taskid), taskname = taskname ?? "", imgname = imgname ?? "", imgpath, e = tool.ToInt(emplid), emplname = emplname ?? "" });
            // Returns 200 when a row was written and 0 otherwise, not the row count.
            return n > 0 ? 200 : 0;
        }

        /// <summary>可修改的项：type 0 为报备，1 为认购/签约单</summary>
        static readonly Dictionary<string, string[]> UpdItems = new Dictionary<string, string[]>
        {
            { "0", new[] { "cusname1", "custel1", "cusname2", "custel2", "cusname3", "custel3", "arrivetime", "wylx", "carid" } },
            { "1", new[] { "rgje", "qyje", "rgxm", "rgtel", "rgidcard", "rgaddr", "zdyfh" } }
        };

        /// <summary>项所在的表与键（如 "xf_baobei WHERE id"）；不可修改的项为 null</summary>
        static string UpdTable(string type, string item)
        {
            string[] items;
            // An item is accepted only if it is in the UpdItems list for its type. Anything else,
            // including a null type or item, returns null. Callers place item into the SQL text
            // only after this check passes.
            if (type == null || item == null || !UpdItems.TryGetValue(type, out items) || !items.Contains(item)) return null;
            // Type "0" is keyed by referral id. Type "1" is keyed by bbid on xf_rengou, so an edit
            // reaches every subscription row of that referral.
            return type == "0" ? "xf_baobei WHERE id" : "xf_rengou WHERE bbid";
        }

        /// <summary>报备某项的当前值</summary>
        public static string GetUpdItem(string bbid, string item, string type, string data)
        {
            string table = UpdTable(type, item);
            // The table string ends in " WHERE key", so appending " = @id" completes the filter,
            // for example "SELECT rgje FROM xf_rengou WHERE bbid = @id".
            return table == null ? "" : (string)tool.Scalar(data, "SELECT " + item + " FROM " + table + " = @id", new { id = tool.ToInt(bbid) }) ?? "";
        }

        /// <summary>改报备某项并记历史；errmsg 为结果说明</summary>
        public static void UpdXinfangItem(string bbid, string item, string value, string emplid, string type, string data, ref string errmsg)
        {
            string table = UpdTable(type, item);
            if (table == null)
            {
                errmsg = "该项不能修改";
                return;
            }
            // The old value is read before the update so the history line can show old → new.
            string old = GetUpdItem(bbid, item, type, data);
            // Splits "xf_rengou WHERE bbid" into the table and the key column to rebuild an
            // UPDATE.
            string[] t = table.Split(new[] { " WHERE " }, StringSplitOptions.None);
            // When no row changes, errmsg reports failure and no history is written.
            if (tool.Execute(data, "UPDATE " + t[0] + " SET " + item + " = @value WHERE " + t[1] + " = @id", new { id = tool.ToInt(bbid), value = value ?? "" }) == 0)
            {
                errmsg = "修改失败";
                return;
            }
            string emplname = (string)tool.Scalar(data, "SELECT emplname FROM employee WHERE emplid = @e", new { e = tool.ToInt(emplid) }) ?? "";
            // Edits are logged with step 0, the same as confirmations.
            AddLishi(data, tool.ToInt(bbid), 0, "修改 " + item + "：" + old + " → " + value, tool.ToInt(emplid), emplname);
            errmsg = "修改成功";
        }

        /// <summary>重新生成报备卡号</summary>
        public static int ReMakeCard(string bbid, string data)
        {
            // A fresh 8-character code from CommonTool replaces the card number. The result is the
            // row count, which is 0 for an unknown id.
            return tool.Execute(data, "UPDATE xf_baobei SET cardno = @card WHERE id = @id", new { card = CommonTool.GenerateRandomCode(8), id = tool.ToInt(bbid) });
        }
    }
}
