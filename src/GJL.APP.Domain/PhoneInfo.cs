/*
 * Virtual-number data for one employee, all three values held as strings.
 */
namespace GJL.APP.Domain
{
    /// <summary>
    /// 员工的虚拟号码：外显号码、双拨的 subid、员工真实号码
    /// </summary>
    public class PhoneInfo
    {
        public string Calling_Display { get; set; }
        public string Subid { get; set; }
        public string Phone { get; set; }
    }
}
