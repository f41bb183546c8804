/*
 * A poster template and, when shared, the house and agent shown on it. Ints and decimals stay 0
 * when a row carries only template columns.
 */
namespace GJL.APP.Domain
{
    /// <summary>
    /// 海报：模板，以及分享时的房源和经纪人
    /// </summary>
    public class HBInfo
    {
        public int MbID { get; set; }
        public string MbName { get; set; }
        public string MbImg { get; set; }
        public int HouseID { get; set; }
        public string BuildName { get; set; }
        public int Fang { get; set; }
        public int Ting { get; set; }
        public decimal Area { get; set; }
        public decimal Price { get; set; }
        public string EmplName { get; set; }
        public string Phone { get; set; }
    }
}
