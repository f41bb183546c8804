/*
 * Row shapes for customer screens: a list entry with contact, type, counts, price, area, floor and
 * handling employee, and an ID–name pair for customer sources.
 */
namespace GJL.APP.Domain
{
    /// <summary>客户列表项</summary>
    public class CustomerListModel
    {
        public int CustomerID { get; set; }
        public string CustomerName { get; set; }
        public string Phone { get; set; }
        public string CustType { get; set; }
        public string DealType { get; set; }
        public int fang { get; set; }
        /// <summary>
        /// Price and Area are decimal, so numeric columns convert without being rounded to
        /// integers.
        /// </summary>
        public decimal Price { get; set; }
        public decimal Area { get; set; }
        public int Floor { get; set; }
        public string EmplName { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>客源来源</summary>
    public class CustomerCource
    {
        public int SourceID { get; set; }
        public string SourceName { get; set; }
    }
}
