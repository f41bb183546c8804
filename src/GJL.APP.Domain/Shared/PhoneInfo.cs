namespace GJL.APP.Domain
{
    /// <summary>
    /// 员工的虚拟号码：显示号码、号码绑定编号、员工本人手机
    /// </summary>
    public class PhoneInfo
    {
        public string Calling_Display { get; set; }
        public string Subid { get; set; }
        public string Phone { get; set; }
    }
}
