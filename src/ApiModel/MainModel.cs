/*
 * Builds the home page payload. MainModel groups focus, power, display, badge and notice sections,
 * plus the newest entrust and an ispass string. Its constructor creates the five section objects,
 * but Entrust is left null. The file also holds pending-work counts, the city list, performance
 * totals and detail rows, the caller's own counts and house and customer lists, and notices.
 * Counts are ints, while amounts, scores and times are strings.
 */
using System.Collections.Generic;

namespace ApiModel
{
    /// <summary>主页</summary>
    public class MainModel
    {
        /// <summary>
        /// Each section is created here so that setting model.Power.New or model.Bubble.Mine right
        /// after construction cannot throw; dropping one of these lines leaves that section null.
        /// </summary>
        public MainModel()
        {
            Focus = new MainFocus();
            Power = new MainPower();
            Show = new MainShow();
            Bubble = new MainBubble();
            Notice = new MainNotice();
        }

        public MainFocus Focus { get; set; }
        public MainPower Power { get; set; }
        public MainShow Show { get; set; }
        public MainBubble Bubble { get; set; }
        public MainNotice Notice { get; set; }
        /// <summary>
        /// Entrust is not created in the constructor, so it stays null until set, and every reader
        /// must check it for null before using ID or Phone.
        /// </summary>
        public EntrustModel Entrust { get; set; }
        /// <summary>
        /// ispass is a string, not a bool, so its allowed values are decided by the code that sets
        /// it.
        /// </summary>
        public string ispass { get; set; }
    }

    public class MainFocus
    {
        public int FocusPower { get; set; }
        public int FocusID { get; set; }
        public string FocusMsg { get; set; }
    }

    public class MainPower
    {
        /// <summary>
        /// New, Business, ESF, Customer, YYGL and AfterSale each have a string field further down
        /// with the same name plus Notice; QSK, Rent, YJ, Mp_Xianshi and Ajtxcount have no such
        /// partner.
        /// </summary>
        public int New { get; set; }
        public int Business { get; set; }
        public int ESF { get; set; }
        public int QSK { get; set; }
        public int Rent { get; set; }
        public int Customer { get; set; }
        public int YYGL { get; set; }
        public int YJ { get; set; }
        public int AfterSale { get; set; }
        public int Mp_Xianshi { get; set; }
        public int Ajtxcount { get; set; }
        /// <summary>
        /// Iskq and Iskqts are strings, unlike the integer fields above.
        /// </summary>
        public string Iskq { get; set; }
        public string Iskqts { get; set; }
        public string NewNotice { get; set; }
        public string BusinessNotice { get; set; }
        public string ESFNotice { get; set; }
        public string CustomerNotice { get; set; }
        public string YYGLNotice { get; set; }
        public string AfterSaleNotice { get; set; }
    }

    public class MainShow
    {
        /// <summary>
        /// All four display values are strings, including DescDays and Score, so no numeric format
        /// is enforced here.
        /// </summary>
        public string DescDays { get; set; }
        public string Score { get; set; }
        public string Achievement { get; set; }
        public string MainFaceImage { get; set; }
    }

    public class MainBubble
    {
        /// <summary>
        /// These badge counts reuse the names New, Business, YYGL and AfterSale from MainPower but
        /// are separate ints, so a power value and a badge with the same name can differ. Mine has
        /// no MainPower counterpart.
        /// </summary>
        public int New { get; set; }
        public int Business { get; set; }
        public int YYGL { get; set; }
        public int AfterSale { get; set; }
        public int Mine { get; set; }
    }

    public class MainNotice
    {
        /// <summary>
        /// Because the constructor creates this object empty, an ID of 0 with a null NoticeUrl is
        /// what an unset notice looks like.
        /// </summary>
        public int ID { get; set; }
        public string NoticeUrl { get; set; }
    }

    /// <summary>待办数</summary>
    public class MineWaitNumModel
    {
        /// <summary>
        /// YYSPNum and YYGLNum repeat the names of the two GuanliNum_ZC fields; each of the six
        /// counts defaults to 0.
        /// </summary>
        public int YYSPNum { get; set; }
        public int YYGLNum { get; set; }
        public int afterSaleNum { get; set; }
        public int KcNum { get; set; }
        public int HouseRwNum { get; set; }
        public int SpNum { get; set; }
    }

    /// <summary>最新一条未回电的委托</summary>
    public class EntrustModel
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Content { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>城市</summary>
    public class SysLoginModel
    {
        public int ID { get; set; }
        public string CityName { get; set; }
        /// <summary>
        /// Each city row carries its own DBName and Url as strings.
        /// </summary>
        public string DBName { get; set; }
        public string Url { get; set; }
    }

    /// <summary>业绩合计</summary>
    public class SumDistrModel
    {
        public string DistrSum { get; set; }
    }

    /// <summary>
    /// Holds the same string DistrSum as SumDistrModel and adds an int Count beside it.
    /// </summary>
    public class DetailSumDistrModel
    {
        public string DistrSum { get; set; }
        public int Count { get; set; }
    }

    /// <summary>业绩明细</summary>
    public class DistrDetailModel
    {
        public int ID { get; set; }
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public string DeptName { get; set; }
        /// <summary>
        /// Distr is a string, like DistrSum, so any arithmetic across rows needs each value parsed
        /// first.
        /// </summary>
        public string Distr { get; set; }
        public string SignDate { get; set; }
    }

    /// <summary>我的：房客源与跟进数</summary>
    public class MyDetail
    {
        /// <summary>
        /// myTotal, houseNum and customerNum are ints, while te and positionName are strings; these
        /// names start in lower case, unlike most types in this file.
        /// </summary>
        public int myTotal { get; set; }
        public string te { get; set; }
        public string positionName { get; set; }
        public int houseNum { get; set; }
        public int customerNum { get; set; }
    }

    public class Housrces_ZC
    {
        public int HouseID { get; set; }
        public string BuildName { get; set; }
        /// <summary>
        /// Fang and Ting are ints, while Area, Price and AddTime are strings, so ordering by Price
        /// compares text unless the values are parsed.
        /// </summary>
        public int Fang { get; set; }
        public int Ting { get; set; }
        public string Area { get; set; }
        public string Price { get; set; }
        public string AddTime { get; set; }
    }

    public class TouristsList_ZC
    {
        public int CustID { get; set; }
        public string CustName { get; set; }
        public string Phone { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>通知</summary>
    public class NewsInfo
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Url { get; set; }
        public string AddTime { get; set; }
        /// <summary>
        /// Category is a free string rather than an enum, so its values are set by whatever fills
        /// the notice.
        /// </summary>
        public string Category { get; set; }
        public string Info { get; set; }
    }
}
