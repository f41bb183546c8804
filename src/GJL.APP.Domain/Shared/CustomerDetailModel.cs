namespace GJL.APP.Domain
{
    /// <summary>客户详细</summary>
    public class CustomerDetailModel
    {
        public string Birth { get; set; }
        public string CustomerName { get; set; }
    }
}
