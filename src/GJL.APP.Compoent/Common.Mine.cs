/*
 * Wraps the out-parameter GetMyDetail overload for callers that hold ref variables: it runs that
 * overload, copies its three outputs into the ref slots and returns its list.
 */
using System.Collections.Generic;
using ApiModel;

namespace GJL.APP.Compoent
{
    public partial class Common
    {
        /// <summary>我的房源、客源和最近跟进（以 ref 传回；others 不用）</summary>
        public static IList<MyDetail> GetMyDetail(int emplid, string type, string isZP, string data, int kind, ref IList<Housrces_ZC> houses, ref IList<TouristsList_ZC> tourists, ref string count, IList<MyDetail> others = null)
        {
            IList<Housrces_ZC> h;
            IList<TouristsList_ZC> t;
            string c;
            IList<MyDetail> list = GetMyDetail(emplid, type, isZP, data, kind, out h, out t, out c);
            houses = h;
            tourists = t;
            count = c;
            return list;
        }
    }
}
