using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>按员工编号读取登录信息（分享进来的 H5 页面用），带上城市参数</summary>
        public static Employee getToken(int emplid, string data)
        {
            string emplacco = (string)tool.Scalar(data, "SELECT emplacco FROM employee WHERE emplid = @emplid", new { emplid });
            Employee emp = emplacco == null ? new Employee() : Common.GetToken(data, emplacco, "");
            emp.data = data;
            return emp;
        }
    }
}
