namespace GJL.APP.Domain
{
    /// <summary>
    /// 城市数据库：一个城市一个库，空的 dataSource/uid/pwd 取 Web.config 的默认值
    /// </summary>
    public class City
    {
        public string dataSource { get; set; }
        public string uid { get; set; }
        public string pwd { get; set; }
        public string database { get; set; }
    }
}
