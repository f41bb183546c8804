/*
 * Checks whether emplpower has at least one row for this employee, module and power; duplicate
 * rows still give true.
 */
namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>员工是否有某模块（如“APP”“售后”）下的某项权限</summary>
        public static bool isHavePower(string module, string power, int emplid, string data)
        {
            object n = tool.Scalar(data, "SELECT count(*) FROM emplpower WHERE emplid = @emplid AND module = @module AND power = @power",
                new { emplid, module, power });
            return System.Convert.ToInt32(n) > 0;
        }
    }
}
