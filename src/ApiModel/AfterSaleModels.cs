/*
 * Holds one after-sale step code together with its integer color value.
 */
namespace ApiModel
{
    /// <summary>售后步骤的颜色：1 已完成，2 进行中</summary>
    public class AfterSaleColorModel
    {
        public string ProceCode { get; set; }
        public int Color { get; set; }
    }
}
