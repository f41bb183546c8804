/*
 * Follow-up task shapes: one task, the total, finished and unfinished counts for a summary, and
 * the house or customer being followed up.
 */
namespace GJL.APP.Domain
{
    /// <summary>跟进任务</summary>
    public class CustGJRenwuModel
    {
        public int ID { get; set; }
        /// <summary>
        /// RwMode and IsFinish are integers, so a NULL column reads as 0.
        /// </summary>
        public int RwMode { get; set; }
        public string Content { get; set; }
        public int IsFinish { get; set; }
        public string EndTime { get; set; }
    }

    public class GenjinNumModel
    {
        public int Total { get; set; }
        public int Finished { get; set; }
        public int Unfinished { get; set; }
    }

    /// <summary>跟进对象（房源或客源）</summary>
    public class GjInfo
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string DealType { get; set; }
        public string HouseUse { get; set; }
    }
}
