/*
 * Deletes a chr row only when chrid, kind and emplid all match. It returns the affected count,
 * which is 0 for someone else's row.
 */
namespace GJL.APP.Compoent
{
    /// <summary>客户与房源的关联（经纪人维护的房源）</summary>
    public partial class CHRDAL
    {
        /// <summary>解除本人维护的一条关联</summary>
        public static int delCHR(int chrid, int kind, int emplid, string data)
        {
            return tool.Execute(data, "DELETE FROM chr WHERE chrid = @chrid AND kind = @kind AND emplid = @emplid", new { chrid, kind, emplid });
        }
    }
}
