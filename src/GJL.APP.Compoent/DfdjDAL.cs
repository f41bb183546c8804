/*
 * Data access for a team bonus contest held per fiscal month (categoryname) and per entry type
 * djlb, 个人 or 门店. Callers validate a registration with the Get_Have* checks, then save it with
 * submit_dfdj. The YjSql queries then rank the teams inside each zone (zq_deptid) by their stored
 * yj. The Get_Have* checks, Ge_HaveEmpl and Get_CQ_Quanxian go through Count, which scopes rows to
 * one category and djlb.
 */
using System;
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 等额奖：按财年月报名战队（个人 / 门店），选队长、战区，按导入的业绩算差欠与奖金
    /// </summary>
    public partial class DfdjDAL
    {
        const string DetailSql = @"SELECT d.id, d.categoryname, d.djlb, d.zq_deptid, d.dzid, z.emplname AS dzname, d.zdmc, d.deptid, p.deptname,
            d.emplid, d.emplname, d.addtime FROM hy_dfdj d LEFT JOIN employee z ON z.emplid = d.dzid LEFT JOIN department p ON p.deptid = d.deptid
            WHERE d.categoryname = @CategoryName AND d.djlb = @Djlb AND (@EmplID = '' OR d.emplid::text = @EmplID) ORDER BY d.id";

        // 各战队业绩、落后本战区第一的差欠、名次，战区第一得全战区的奖金
        const string YjSql = @"SELECT * FROM (SELECT d.id, d.zdmc, z.emplname AS dzname, p.deptname, d.zq_deptid, d.yj,
            max(d.yj) OVER w - d.yj AS cq, rank() OVER (w ORDER BY d.yj DESC) AS rk, count(*) OVER w * c.money AS jj
            FROM hy_dfdj d JOIN hy_category c ON c.categoryname = d.categoryname LEFT JOIN employee z ON z.emplid = d.dzid
            LEFT JOIN department p ON p.deptid = d.deptid WHERE d.categoryname = @CategoryName AND d.djlb = @Djlb
            WINDOW w AS (PARTITION BY d.zq_deptid)) t ";

        /// <summary>
        /// 财年月，最新的在前
        /// </summary>
        public static IList<HY_Category> Get_Category(string data)
        {
            return tool.QueryList<HY_Category>(data, @"SELECT categoryid, categoryname, dfdjbmstarttime, dfdjbmendtime, cqstarttime, cqendtime, timenum
                FROM hy_category ORDER BY categoryid DESC");
        }

        /// <summary>
        /// 本部门战队的队长（dz_empList）及队长所在的部门（dz_depList，Num 为带队数）
        /// </summary>
        public static void Get_DzMessage(string CategoryName, int deptId, out IList<DepartMent_Model> dz_depList, out IList<Employeer_Model> dz_empList, string data)
        {
            var paras = new { CategoryName, deptId };
            const string from = " FROM hy_dfdj d JOIN employee e ON e.emplid = d.dzid ";
            // Both lists read registrations of deptId for the category regardless of djlb;
            // DISTINCT lists each captain once.
            dz_empList = tool.QueryList<Employeer_Model>(data, "SELECT DISTINCT e.emplid, e.emplname, e.deptid, e.dutyname" + from
                + "WHERE d.categoryname = @CategoryName AND d.deptid = @deptId ORDER BY e.emplid", paras);
            // num counts registration rows per captain's department, so a captain leading two
            // teams adds 2.
            dz_depList = tool.QueryList<DepartMent_Model>(data, "SELECT p.deptid, p.deptname, p.depttype, p.parentid, count(*) AS num" + from
                + "JOIN department p ON p.deptid = e.deptid WHERE d.categoryname = @CategoryName AND d.deptid = @deptId GROUP BY p.deptid ORDER BY p.deptid", paras);
        }

        /// <summary>
        /// [本部门类型, 所在战区（本部门或上级中类型为战区的）部门 ID，没有为 0]
        /// </summary>
        public static string[] Get_Zq_DeptType(int deptId, string data)
        {
            string type = (string)tool.Scalar(data, "SELECT depttype FROM department WHERE deptid = @deptId", new { deptId });
            // Walks from deptId up through parentid, including deptId itself, and takes one 战区
            // found on that path.
            object zq = tool.Scalar(data, @"WITH RECURSIVE up AS (SELECT deptid, depttype, parentid FROM department WHERE deptid = @deptId
                UNION ALL SELECT d.deptid, d.depttype, d.parentid FROM department d JOIN up ON d.deptid = up.parentid)
                SELECT deptid FROM up WHERE depttype = '战区' LIMIT 1", new { deptId });
            // A missing department gives an empty type, and a missing zone gives "0".
            return new[] { type ?? "", (zq ?? 0).ToString() };
        }

        /// <summary>
        /// 该财年月个人 / 门店的业绩数据是否已更新（1 是）
        /// </summary>
        public static int Get_P_C_DataChange(string Djlb, string CategoryName, string data)
        {
            // 个人 reads pdata and any other Djlb reads cdata; a null result becomes 0.
            return Convert.ToInt32(tool.Scalar(data, "SELECT CASE WHEN @Djlb = '个人' THEN pdata ELSE cdata END FROM hy_category WHERE categoryname = @CategoryName",
                new { Djlb, CategoryName }) ?? 0);
        }

        /// <summary>
        /// 报名的战队；EmplID 为空串时不限报名人
        /// </summary>
        public static IList<Dfdj_Detail> Get_Dfdj_Detail(string CategoryName, string Djlb, string EmplID, string data)
        {
            // A null EmplID is passed as an empty string, which means no registrant filter.
            return tool.QueryList<Dfdj_Detail>(data, DetailSql, new { CategoryName, Djlb, EmplID = EmplID ?? "" });
        }

        public static IList<Dfdj_Detail> Get_Dfdj_Detail(string CategoryName, string Djlb, string data)
        {
            // Same as the four-argument form with no registrant filter.
            return Get_Dfdj_Detail(CategoryName, Djlb, "", data);
        }

        /// <summary>
        /// 下级部门，Num 为以它为战区的报名数
        /// </summary>
        public static IList<DepartMent_Model> Get_DepartMent_zb(int ParentID, string CategoryName, string data)
        {
            // num counts registrations whose zone is the child department, across both djlb
            // values.
            return tool.QueryList<DepartMent_Model>(data, @"SELECT p.deptid, p.deptname, p.depttype, p.parentid,
                (SELECT count(*) FROM hy_dfdj d WHERE d.categoryname = @CategoryName AND d.zq_deptid = p.deptid) AS num
                FROM department p WHERE p.parentid = @ParentID ORDER BY p.sort, p.deptid", new { ParentID, CategoryName });
        }

        /// <summary>
        /// 下级部门，Num 为该部门的报名数
        /// </summary>
        public static IList<DepartMent_Model> Get_DepartMent(int ParentID, string CategoryName, string data)
        {
            // num counts registrations whose own deptid is the child department.
            return tool.QueryList<DepartMent_Model>(data, @"SELECT p.deptid, p.deptname, p.depttype, p.parentid,
                (SELECT count(*) FROM hy_dfdj d WHERE d.categoryname = @CategoryName AND d.deptid = p.deptid) AS num
                FROM department p WHERE p.parentid = @ParentID ORDER BY p.sort, p.deptid", new { ParentID, CategoryName });
        }

        /// <summary>
        /// 部门的员工（不含停用）
        /// </summary>
        public static IList<Employeer_Model> Get_Employee(int id, string data)
        {
            return tool.QueryList<Employeer_Model>(data, "SELECT emplid, emplname, deptid, dutyname FROM employee WHERE deptid = @id AND accostatu <> '停用' ORDER BY emplid", new { id });
        }

        /// <summary>
        /// 员工上月业绩（成交分配合计）
        /// </summary>
        public static string Get_Dfdj_yj(int id, string data)
        {
            // The window is the previous calendar month, from its first day up to but excluding
            // the first day of the current month.
            decimal yj = Convert.ToDecimal(tool.Scalar(data, @"SELECT COALESCE(sum(distr), 0) FROM protocol WHERE emplid = @id
                AND signdate >= date_trunc('month', now()) - interval '1 month' AND signdate < date_trunc('month', now())", new { id }));
            // Two fixed decimals, so 1234.5 becomes "1234.50".
            return yj.ToString("0.00");
        }

        /// <summary>
        /// 已带队的次数（队长已有战队时大于 0）
        /// </summary>
        public static int Get_HaveDzID(string DzID, string CategoryName, string Djlb, string data)
        {
            // DzID must be numeric text, or Convert.ToInt32 throws.
            return Count(data, "dzid = @DzID", new { DzID = Convert.ToInt32(DzID), CategoryName, Djlb });
        }

        /// <summary>
        /// 员工（个人）或门店（门店）已报名的次数
        /// </summary>
        public static int Get_HaveDjID(int DjID, string Djlb, string CategoryName, string data)
        {
            // For 个人 rows the id is matched against emplid; for other rows it is matched against
            // deptid.
            return Count(data, "CASE WHEN djlb = '个人' THEN emplid ELSE deptid END = @DjID", new { DjID, CategoryName, Djlb });
        }

        /// <summary>
        /// 同名战队数
        /// </summary>
        public static int Get_HaveZdmc(string Zdmc, string Djlb, string CategoryName, string data)
        {
            return Count(data, "zdmc = @Zdmc", new { Zdmc, CategoryName, Djlb });
        }

        /// <summary>
        /// 该部门已报名个人的人数
        /// </summary>
        public static int Ge_HaveEmpl(int DeptID, string CategoryName, string data)
        {
            // Djlb is fixed to 个人, so store registrations are not counted.
            return Count(data, "deptid = @DeptID", new { DeptID, CategoryName, Djlb = "个人" });
        }

        /// <summary>
        /// paras must carry CategoryName and Djlb besides whatever the where fragment uses, because
        /// the base query filters on both.
        /// </summary>
        static int Count(string data, string where, object paras)
        {
            return Convert.ToInt32(tool.Scalar(data, "SELECT count(*) FROM hy_dfdj WHERE categoryname = @CategoryName AND djlb = @Djlb AND " + where, paras));
        }

        /// <summary>
        /// 队长所带门店战队的部门 ID，没有为 0
        /// </summary>
        public static int Get_Md_DeptID(int DzID, string CategoryName, string data)
        {
            // When a captain leads several store teams, the earliest by id is used.
            return Convert.ToInt32(tool.Scalar(data, "SELECT deptid FROM hy_dfdj WHERE dzid = @DzID AND categoryname = @CategoryName AND djlb = '门店' ORDER BY id LIMIT 1",
                new { DzID, CategoryName }) ?? 0);
        }

        /// <summary>
        /// 队长所在店的部门 ID，没有为 0
        /// </summary>
        public static int GetDz_Dian_ID(int DzID, string data)
        {
            // An unknown captain yields 0.
            return Convert.ToInt32(tool.Scalar(data, "SELECT deptid FROM employee WHERE emplid = @DzID", new { DzID }) ?? 0);
        }

        /// <summary>
        /// 报名：DfdjID 为空或 0 时新增，否则修改该报名的战区、队长、战队名称；返回改动的条数
        /// </summary>
        public static int submit_dfdj(string CategoryName, string Djlb, string Zq_DeptID, int DzID, string Zdmc, string DeptID, string EmplID, string EmplName, string time, string DfdjID, string data)
        {
            int zq, id;
            // Failed parses leave 0: a blank Zq_DeptID stores zone 0, and a blank DfdjID means
            // insert.
            int.TryParse(Zq_DeptID, out zq);
            int.TryParse(DfdjID, out id);
            // DeptID, EmplID and time go through Convert and throw on unparseable input before
            // anything is written.
            var paras = new { CategoryName, Djlb, zq, DzID, Zdmc, DeptID = Convert.ToInt32(DeptID), EmplID = Convert.ToInt32(EmplID), EmplName, time = Convert.ToDateTime(time), id };
            if (id == 0)
            {
                return tool.Execute(data, @"INSERT INTO hy_dfdj (categoryname, djlb, zq_deptid, dzid, zdmc, deptid, emplid, emplname, addtime)
                    VALUES (@CategoryName, @Djlb, @zq, @DzID, @Zdmc, @DeptID, @EmplID, @EmplName, @time)", paras);
            }
            // An edit changes only the zone, captain and team name, and only when the id belongs
            // to the same category and djlb.
            return tool.Execute(data, "UPDATE hy_dfdj SET zq_deptid = @zq, dzid = @DzID, zdmc = @Zdmc WHERE id = @id AND categoryname = @CategoryName AND djlb = @Djlb", paras);
        }

        /// <summary>
        /// 可看差欠：本人报名或带队的（1 是，0 否）
        /// </summary>
        public static int Get_CQ_Quanxian(int emplid, string Djlb, string CategoryName, string data)
        {
            // The same emplid is checked both as registrant and as captain.
            return Count(data, "(emplid = @emplid OR dzid = @emplid)", new { emplid, CategoryName, Djlb }) > 0 ? 1 : 0;
        }

        /// <summary>
        /// 差欠：各战队业绩及落后本战区第一的差额
        /// </summary>
        public static IList<Dfdjcq_Modle> Ge_GetDfdjCQ(string CategoryName, string Djlb, string data)
        {
            // Within a zone, ascending cq puts the leader first.
            return tool.QueryList<Dfdjcq_Modle>(data, YjSql + "ORDER BY zq_deptid, cq, id", new { CategoryName, Djlb });
        }

        /// <summary>
        /// 奖金审批表：各战区业绩第一的战队，奖金为战区队数 x 每队奖金
        /// </summary>
        public static IList<Dfdjcq_Modle> MakeYj(string CategoryName, string Djlb, string data)
        {
            // Tied leaders share rank 1, so a zone can return more than one row.
            return tool.QueryList<Dfdjcq_Modle>(data, YjSql + "WHERE rk = 1 ORDER BY zq_deptid, id", new { CategoryName, Djlb });
        }
    }
}
