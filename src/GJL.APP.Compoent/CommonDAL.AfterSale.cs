/*
 * Holds the platform code 3 for the after-sales system, the kind value passed when login
 * information is stored.
 */
namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>保存登录信息时的平台（见 PlatformApi.storeLoginInfo 的 kind）</summary>
        public static class ApiSystemType
        {
            public const int 售后系统 = 3;
        }
    }
}
