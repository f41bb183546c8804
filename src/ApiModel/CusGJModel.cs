/*
 * One follow-up entry with two string lists, HouseID and HouseIDs, both null until assigned
 * because no constructor creates them.
 */
using System.Collections.Generic;

namespace ApiModel
{
    /// <summary>客户跟进（返回手机端）</summary>
    public class CusGJModel
    {
        public string CreateTime { get; set; }
        public string EmplName { get; set; }
        public string gjInfo { get; set; }
        public List<string> HouseID { get; set; }
        public List<string> HouseIDs { get; set; }
        public string mgjInfo { get; set; }
        public string Mode { get; set; }
    }
}
