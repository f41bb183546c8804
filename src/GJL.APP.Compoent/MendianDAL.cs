/*
 * Holds a store's id, name and address as plain properties and does no database access.
 */
namespace GJL.APP.Compoent
{
    /// <summary>
    /// 门店（巡店时选择）
    /// </summary>
    public class MendianDAL
    {
        public int MdID { get; set; }
        public string MdName { get; set; }
        public string Dizhi { get; set; }
    }
}
