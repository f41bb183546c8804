/*
 * Account lookup result for password recovery, showing the name and department but no ID or
 * password.
 */
namespace GJL.APP.Domain
{
    /// <summary>
    /// 忘记密码：按账号查到的员工
    /// </summary>
    public class EmployeePwd
    {
        public string EmplAcco { get; set; }
        public string EmplName { get; set; }
        public string DeptName { get; set; }
    }
}
