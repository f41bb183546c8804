namespace GJL.APP.Domain
{
    /// <summary>客源详细</summary>
    public class CustomerDetailModel
    {
        public int CustID { get; set; }
        public string CustomerName { get; set; }
        public string Phone { get; set; }
        public string Birth { get; set; }
        public string EmplName { get; set; }
        public string AddTime { get; set; }
    }
}
