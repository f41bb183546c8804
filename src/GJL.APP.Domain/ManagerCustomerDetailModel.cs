/*
 * One customer's details as a manager sees them; Birth and AddTime hold dates as text, not
 * DateTime.
 */
namespace GJL.APP.Domain
{
    /// <summary>客户详细（管理查看）</summary>
    public class ManagerCustomerDetailModel
    {
        public string Birth { get; set; }
        public string CustomerName { get; set; }
        public string EmplName { get; set; }
        public int CustID { get; set; }
        public string Phone { get; set; }
        public string AddTime { get; set; }
    }
}
