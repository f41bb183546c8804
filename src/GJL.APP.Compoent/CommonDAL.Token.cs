using System;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>H5 页面登录：token 须为该员工最近一次登录所得，否则返回空的 Employee</summary>
        public static Employee getToken(int emplid, string token)
        {
            try
            {
                Employee emp = tool.deSerializerModel(token);
                object n = tool.Scalar(emp.data, "SELECT count(*) FROM apptoken WHERE emplid = @emplid AND token = @token", new { emplid, token });
                return emp.EmplID == emplid && Convert.ToInt32(n) > 0 ? emp : new Employee();
            }
            catch (Exception)
            {
                return new Employee();
            }
        }
    }
}
