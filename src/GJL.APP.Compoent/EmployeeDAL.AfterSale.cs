/*
 * Looks up an after-sales employee's name and phone by id, and returns an empty model instead of
 * null when no row matches.
 */
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class EmployeeDAL
    {
        /// <summary>售后专员的姓名、电话（没有此人时为空）</summary>
        public static AfterSaleEmplModel getAfterSaleEmpl(int emplid, string data)
        {
            return tool.QueryModel<AfterSaleEmplModel>(data, "SELECT emplname, phone FROM employee WHERE emplid = @emplid", new { emplid }) ?? new AfterSaleEmplModel();
        }
    }
}
