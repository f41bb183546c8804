/*
 * Carries a new customer's name both combined in CustomerName and split into FirstName and
 * Lastname; nothing here keeps the two forms in agreement.
 */
namespace ApiModel
{
    /// <summary>新增（完善）客源：CustomerName 为“姓,名”</summary>
    public class EditCustomerModel
    {
        public string CustomerName { get; set; }
        public string FirstName { get; set; }
        public string Lastname { get; set; }
        public string CustomerTel1 { get; set; }
        public string Cclass { get; set; }
    }
}
