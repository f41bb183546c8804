using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>
        /// 由员工编号取回登录时保存的 token（见 addToken）还原的员工；没有登录过为空的 Employee
        /// </summary>
        public static Employee getToken(int emplid, string data)
        {
            string token = (string)tool.Scalar(data, "SELECT token FROM apptoken WHERE emplid = @emplid", new { emplid });
            return token == null ? new Employee() : tool.deSerializerModel(token);
        }
    }
}
