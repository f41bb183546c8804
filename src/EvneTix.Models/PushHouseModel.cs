/*
 * Holds a pushed house: building name and id, plus integer fang and ting values.
 */
namespace EvneTix.Models
{
    /// <summary>推送房源</summary>
    public class PushHouseModel
    {
        public string buildName { get; set; }
        public int buildID { get; set; }
        public int fang { get; set; }
        public int ting { get; set; }
    }
}
