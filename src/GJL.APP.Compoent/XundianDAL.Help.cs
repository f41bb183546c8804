/*
 * Maps an incoming display number to its virtual-phone record and the phone of the employee who
 * owns it. An unknown number yields an empty PhoneInfo, and null input is searched as an empty
 * string.
 */
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class XundianDAL
    {
        /// <summary>来电查询：虚拟号码对应的员工号码</summary>
        public static PhoneInfo GetPhoneInfo(string Calling_Display, string data)
        {
            return tool.QueryModel<PhoneInfo>(data, @"SELECT v.calling_display, v.subid, e.phone FROM virtualphone v
                JOIN employee e ON e.emplid = v.emplid WHERE v.calling_display = @Calling_Display",
                new { Calling_Display = Calling_Display ?? "" }) ?? new PhoneInfo();
        }
    }
}
