/*
 * Reads the mopan button flag and counts unhandled mortgage reminders, where a plain employee sees
 * only their own and anyone else sees their whole department.
 */
using System;
using System.Collections.Generic;
using ApiModel;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 磨盘与按揭提醒
    /// </summary>
    public partial class MopanDAL
    {
        /// <summary>是否显示磨盘按钮</summary>
        public static object MP_Xianshi(int emplid, string data)
        {
            return tool.Scalar(data, "SELECT xianshi FROM mp_quanxian WHERE emplid = @emplid", new { emplid }) ?? 0;
        }

        /// <summary>未处理的按揭提醒数；经理看本部门的</summary>
        public static int SelectAjtxCount(int emplid, string dutyName, string data)
        {
            // Only the exact duty name 员工 takes the personal query; any other value, null
            // included, counts the reminders of every employee who shares emplid's deptid.
            string sql = dutyName == "员工"
                ? "SELECT count(*) FROM ajtx WHERE isdone = 0 AND emplid = @emplid"
                : "SELECT count(*) FROM ajtx a JOIN employee e ON e.emplid = a.emplid WHERE a.isdone = 0 AND e.deptid = (SELECT deptid FROM employee WHERE emplid = @emplid)";
            return Convert.ToInt32(tool.Scalar(data, sql, new { emplid }));
        }
    }
}
