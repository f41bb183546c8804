/*
 * One team member's work summary, holding every field of SelfDOCModel plus EmplID, EmplName and
 * DeptName, though it does not derive from it.
 */
namespace GJL.APP.Domain
{
    /// <summary>团队工作总结</summary>
    public class TeamDOCModel
    {
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public string DeptName { get; set; }
        public string Ugc { get; set; }
        public string CeateTime { get; set; }
        public string Yelp { get; set; }
        public string YelpName { get; set; }
        public int ID { get; set; }
        public string YCeateTime { get; set; }
    }
}
