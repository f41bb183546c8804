/*
 * Shapes for the 默盘 feature: the result of starting a round, record rows, per-employee
 * participation counts, a permission and current-round summary, and per-employee accuracy.
 */
namespace ApiModel
{
    /// <summary>发起默盘的结果：Id 为返回码，Strs 为提示或已在默盘中的员工</summary>
    public class MP_FaqiModel
    {
        /// <summary>
        /// Id is a return code whose values are not defined here, and Strs is one string, so any
        /// list of employees it carries comes packed into a single value.
        /// </summary>
        public int Id { get; set; }
        public string Strs { get; set; }
    }

    /// <summary>默盘记录</summary>
    public class MPproc_ListModel
    {
        public int JiluID { get; set; }
        public int MpID { get; set; }
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public string BuildName { get; set; }
        public string Hx { get; set; }
        public string Dz { get; set; }
        public string Dy { get; set; }
        public string Fh { get; set; }
        public string Jm { get; set; }
        public string Tn { get; set; }
        public string Bj { get; set; }
        /// <summary>
        /// IsZq is an int flag, not a bool, while every other descriptive field in the row is a
        /// string.
        /// </summary>
        public int IsZq { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>本轮默盘的参与员工与记录数</summary>
    public class MP_AllYGModel
    {
        public int MpID { get; set; }
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public int Count { get; set; }
    }

    /// <summary>默盘权限：显示、可发起，以及参与中的和自己发起的默盘</summary>
    public class MPproc_QuanxianModel2
    {
        public int EmplID { get; set; }
        public int Xianshi { get; set; }
        public int Faqi { get; set; }
        /// <summary>
        /// MpID and FqMpID are separate ints, so both can be set at once, and 0 is what an unset
        /// value looks like.
        /// </summary>
        public int MpID { get; set; }
        public int FqMpID { get; set; }
    }

    /// <summary>默盘正确率</summary>
    public class MP_ZQL
    {
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public int Count { get; set; }
        /// <summary>
        /// ZQL is a string beside an int Count, so the rate arrives as text already formatted by
        /// whoever fills it.
        /// </summary>
        public string ZQL { get; set; }
    }
}
