/*
 * Two id-and-name pairs for areas and their districts; CustomerDistrictModel carries no AreaID, so
 * which area a list belongs to comes from the request.
 */
namespace ApiModel
{
    /// <summary>客户表单的区域</summary>
    public class CustomerAreaModel
    {
        public int AreaID { get; set; }
        public string AreaName { get; set; }
    }

    /// <summary>区域下的板块</summary>
    public class CustomerDistrictModel
    {
        public int DistrictID { get; set; }
        public string DistrictName { get; set; }
    }
}
