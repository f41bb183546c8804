/*
 * One personal work summary with its review; every date is text, so 1900.01.01 is matched as a
 * string.
 */
namespace GJL.APP.Domain
{
    /// <summary>个人工作总结（日期为 yyyy.MM.dd，未点评为 1900.01.01）</summary>
    public class SelfDOCModel
    {
        public string Ugc { get; set; }
        public string CeateTime { get; set; }
        public string Yelp { get; set; }
        public string YelpName { get; set; }
        public int ID { get; set; }
        public string YCeateTime { get; set; }
    }
}
