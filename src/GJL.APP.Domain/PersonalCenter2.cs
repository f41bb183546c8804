/*
 * Data shapes for service orders and house surveys, as list rows and as details. Each detail type
 * derives from its list type and adds only employee fields, so a detail object can be passed
 * wherever a list row is expected.
 */
namespace GJL.APP.Domain
{
    /// <summary>服务（维修）单</summary>
    public class ServiceModel
    {
        public int FuwuID { get; set; }
        public string Address { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// Status is free text here, not a number or enum.
        /// </summary>
        public string Statu { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>服务单详情：登记人姓名、电话</summary>
    public class ServiceDetailModel : ServiceModel
    {
        public string EmplName { get; set; }
        public string Phone { get; set; }
    }

    /// <summary>服务单的处理过程</summary>
    public class ServiceProcessModel
    {
        public string Content { get; set; }
        public string EmplName { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>房屋勘察（列表）</summary>
    public class HouseKCListModel
    {
        public int HouseKcID { get; set; }
        public int HouseID { get; set; }
        public string BuildName { get; set; }
        public string Content { get; set; }
        public string KcTime { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>房屋勘察详情</summary>
    public class HouseKCDetailModel : HouseKCListModel
    {
        public string EmplName { get; set; }
    }
}
