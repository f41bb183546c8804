namespace Microsoft.Net.Helper
{
    /// <summary>
    /// 保存登录信息的来源（同 PlatformApi.PlantFormType：2 手机版）
    /// </summary>
    public enum SendInfo
    {
        登录 = 2
    }
}
