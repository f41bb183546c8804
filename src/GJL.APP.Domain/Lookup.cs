/*
 * Plain data shapes for lookup lists: areas with their districts, metro lines with stops, a
 * two-level tree for filter groups, common buildings and employee rows. AreaModel and MetroModel
 * are flat, one pair per object, so an area with three districts takes three objects; Group,
 * ChildList and ChildName nest instead, each holding a list of the next.
 */
using System.Collections.Generic;

namespace GJL.APP.Domain
{
    /// <summary>板块（AreaID/AreaName）与其下的商圈（DistrictID/DistrictName）</summary>
    public class AreaModel
    {
        public int AreaID { get; set; }
        public string AreaName { get; set; }
        public int DistrictID { get; set; }
        public string DistrictName { get; set; }
    }

    /// <summary>地铁线路与站点</summary>
    public class MetroModel
    {
        public string LineName { get; set; }
        public string StoName { get; set; }
    }

    /// <summary>筛选的一组（区域或地铁）</summary>
    public class Group
    {
        /// <summary>
        /// Not initialized, so grouplist is null until a caller assigns a list.
        /// </summary>
        public List<ChildList> grouplist { get; set; }
    }

    /// <summary>组下的一项（板块或线路）及其子项</summary>
    public class ChildList
    {
        /// <summary>
        /// Starts childlist empty so items can be added at once; the public setter can still put
        /// null back.
        /// </summary>
        public ChildList()
        {
            childlist = new List<ChildName>();
        }

        public string groupname { get; set; }
        public List<ChildName> childlist { get; set; }
    }

    public class ChildName
    {
        public string childname { get; set; }
    }

    /// <summary>常用楼盘：查询条件（楼盘名）与结果（楼盘的栋座、单元、房号）</summary>
    public class GlNewHouse
    {
        public int BuildID { get; set; }
        public string BuildName { get; set; }
        public string AreaName { get; set; }
        public string DistrictName { get; set; }
        public string DzName { get; set; }
        public string dyname { get; set; }
        public string fhname { get; set; }
    }

    /// <summary>员工查询的一行</summary>
    public class EmployeeListModel
    {
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public string DeptName { get; set; }
        public string DutyName { get; set; }
        public string Phone { get; set; }
    }
}
