namespace GJL.APP.Domain
{
    /// <summary>本人的工作总结：ugc 总结内容，yelp 点评，YCeateTime 点评时间（未点评为 1900.01.01）</summary>
    public class SelfDOCModel
    {
        public int ID { get; set; }
        public string Ugc { get; set; }
        public string Yelp { get; set; }
        public string YEmplName { get; set; }
        public string CreateTime { get; set; }
        public string YCeateTime { get; set; }
    }
}
