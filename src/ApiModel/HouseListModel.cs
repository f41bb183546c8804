/*
 * One row of a house list, mixing integer keys, display strings and flags.
 */
namespace ApiModel
{
    /// <summary>房源列表项</summary>
    public class HouseListModel
    {
        public int HouseID { get; set; }
        public string HouseNo { get; set; }
        public int BuildID { get; set; }
        public string BuildName { get; set; }
        public string BuiltArea { get; set; }
        public string DistrictName { get; set; }
        public string dyname { get; set; }
        public string dzname { get; set; }
        /// <summary>
        /// fang and ting are ints while BuiltArea and Price are strings, so sorting by price or
        /// area compares text unless the values are parsed.
        /// </summary>
        public int fang { get; set; }
        public string fhname { get; set; }
        public string Housetz { get; set; }
        public string Housezx { get; set; }
        /// <summary>
        /// isChoose is a bool but isWt is an int, so the two flags are tested differently; they
        /// default to false and 0.
        /// </summary>
        public bool isChoose { get; set; }
        public int isWt { get; set; }
        public string Price { get; set; }
        public int SKInfo { get; set; }
        public int ting { get; set; }
    }
}
