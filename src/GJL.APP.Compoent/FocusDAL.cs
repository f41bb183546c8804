/*
 * Decides focus push permission and timing: power is read from focuspower, and whether a push is
 * still allowed is found by counting focus rows in a time window.
 */
using System;
using System.Collections.Generic;
using ApiModel;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 聚焦房源
    /// </summary>
    public partial class FocusDAL
    {
        /// <summary>推送权限，FocusID 为本部门今天最新的聚焦</summary>
        public static int getMainFocusInfo(int deptid, string data, out int FocusID, int emplid)
        {
            // FocusID is set before the power lookup; coalesce gives 0 when the department has no
            // focus since midnight.
            FocusID = Convert.ToInt32(tool.Scalar(data, "SELECT coalesce(max(focusid), 0) FROM focus WHERE deptid = @deptid AND addtime >= current_date", new { deptid }));
            object power = tool.Scalar(data, "SELECT power FROM focuspower WHERE emplid = @emplid", new { emplid });
            return power == null ? 0 : Convert.ToInt32(power);
        }

        /// <summary>本时段内本部门尚未推送：1</summary>
        public static int isCanPubFocus(int emplid, string data, string timeBegin, string timeEnd)
        {
            // This counts pushes by the whole department the employee belongs to, and both window
            // ends are inclusive; Convert.ToDateTime throws on an empty or unparseable time.
            object n = tool.Scalar(data, @"SELECT count(*) FROM focus f JOIN employee e ON e.deptid = f.deptid
                WHERE e.emplid = @emplid AND f.addtime BETWEEN @b AND @e", new { emplid, b = Convert.ToDateTime(timeBegin), e = Convert.ToDateTime(timeEnd) });
            return Convert.ToInt32(n) == 0 ? 1 : 0;
        }

        /// <summary>有推送权限而今天没有推送：1</summary>
        public static int notPubFocus(int emplid, string emplname, string data)
        {
            // Unlike isCanPubFocus, only this employee's own pushes since midnight count; an
            // employee with no positive power row gets 0.
            object n = tool.Scalar(data, @"SELECT count(*) FROM focuspower p WHERE p.emplid = @emplid AND p.power > 0
                AND NOT EXISTS (SELECT 1 FROM focus f WHERE f.emplid = p.emplid AND f.addtime >= current_date)", new { emplid });
            return Convert.ToInt32(n) > 0 ? 1 : 0;
        }
    }
}
