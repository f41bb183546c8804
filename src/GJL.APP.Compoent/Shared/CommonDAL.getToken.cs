using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>H5 页由 App 打开时的登录：token 还原出的员工须是 emplid 本人，否则为 null</summary>
        public static Employee getToken(int emplid, string token)
        {
            Employee emp = tool.deSerializerModel(token);
            return emp.EmplID == emplid ? emp : null;
        }
    }
}
