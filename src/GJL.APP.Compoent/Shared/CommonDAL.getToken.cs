using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>登录时保存的 token 还原出的员工；没有登录过时为空的 Employee</summary>
        public static Employee getToken(int emplid, string data)
        {
            string token = (string)tool.Scalar(data, "SELECT token FROM apptoken WHERE emplid = @emplid", new { emplid });
            return string.IsNullOrEmpty(token) ? new Employee() : tool.deSerializerModel(token);
        }
    }
}
