/*
 * One follow-up record per row, with its time, employee, type and content. HouseID is text here,
 * not an int as in the other models.
 */
namespace GJL.APP.Domain
{
    /// <summary>客户跟进记录</summary>
    public class CustomerGJModel
    {
        public int AutoID { get; set; }
        public string CreateTime { get; set; }
        public string EmplName { get; set; }
        public int gjid { get; set; }
        public string gjInfo { get; set; }
        public string gjType { get; set; }
        public string HouseID { get; set; }
        public string Mode { get; set; }
    }
}
