/*
 * One named system parameter; the value is kept as text.
 */
namespace GJL.APP.Domain
{
    /// <summary>系统参数</summary>
    public class ParameterModel
    {
        public string Pname { get; set; }
        public string Pvalue { get; set; }
    }
}
