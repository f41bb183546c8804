/*
 * Adds and removes erpreg rows, passing city through as tool's first argument. A conflicting
 * emplacco is skipped by ON CONFLICT DO NOTHING, which gives 0 rows and the already-registered
 * message. Removal matches on emplname, so every row with that name is deleted, and null arguments
 * become empty strings.
 */
namespace GJL.APP.Compoent
{
    public partial class Common
    {
        /// <summary>注册：员工代码、员工名称、测量或工厂</summary>
        public static string RegisterErp(string emplacco, string emplname, string city, string xz)
        {
            int rows = tool.Execute(city, @"INSERT INTO erpreg (emplacco, emplname, xz) VALUES (@emplacco, @emplname, @xz)
                ON CONFLICT (emplacco) DO NOTHING", new { emplacco = emplacco ?? "", emplname = emplname ?? "", xz = xz ?? "" });
            return rows > 0 ? "注册成功" : "该员工代码已注册";
        }

        /// <summary>注销：按员工名称删除注册</summary>
        public static string delErpInfo(string emplname, string city)
        {
            int rows = tool.Execute(city, "DELETE FROM erpreg WHERE emplname = @emplname", new { emplname = emplname ?? "" });
            return rows > 0 ? "注销成功" : "没有该账户";
        }
    }
}
