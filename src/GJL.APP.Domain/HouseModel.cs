/*
 * Links a customer to a house through CHRID and carries the house's name, layout counts, area and
 * price. Decimals keep fractional area and price.
 */
namespace GJL.APP.Domain
{
    /// <summary>客户关联的房源</summary>
    public class HouseModel
    {
        public int CHRID { get; set; }
        public int HouseID { get; set; }
        public string BuildName { get; set; }
        public int fang { get; set; }
        public int ting { get; set; }
        public decimal area { get; set; }
        public decimal price { get; set; }
    }
}
