/*
 * Writes phone-view records into seephonelog. LookPhone first asks Common.LookPhone whether the
 * daily limit is reached, and only writes a row when that does not return -1.
 */
using System;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 查看业主、客户电话的日志（seephonelog：kind 0 客源，1 房源）
    /// </summary>
    public partial class XundianDAL
    {
        /// <summary>记一次查看房源业主电话</summary>
        public static int AddSeePhoneLog(int houseid, int deptid, int emplid, string data)
        {
            // kind is fixed at 1 here, and the caller supplies the department.
            return tool.Execute(data, "INSERT INTO seephonelog (emplid, deptid, kind, objid) VALUES (@emplid, @deptid, 1, @houseid)", new { emplid, deptid, houseid });
        }

        /// <summary>查看电话（kind "0" 客源，"1" 房源）：今天次数已达“每日查看电话上限”返回 -1，否则记下这次查看并返回 0</summary>
        public static int LookPhone(int emplid, string kind, string id, string data)
        {
            if (Common.LookPhone(emplid, id, data) == -1)
            {
                return -1;
            }
            // The department is copied from the employee row by INSERT … SELECT. An unknown emplid
            // inserts nothing but still returns 0.
            tool.Execute(data, @"INSERT INTO seephonelog (emplid, deptid, kind, objid)
                SELECT @emplid, deptid, @kind, @id FROM employee WHERE emplid = @emplid",
                new { emplid, kind = Convert.ToInt32(kind), id = Convert.ToInt32(id) });
            return 0;
        }
    }
}
