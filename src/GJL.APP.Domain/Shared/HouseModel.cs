namespace GJL.APP.Domain
{
    /// <summary>客源关联的房源</summary>
    public class HouseModel
    {
        public int CHRID { get; set; }
        public int HouseID { get; set; }
        public string BuildName { get; set; }
        public string Price { get; set; }
    }
}
