namespace GJL.APP.Domain
{
    /// <summary>参数：某一组（如“工作总结”“新增客源”）下的名称与值</summary>
    public class ParameterModel
    {
        public string Pname { get; set; }
        public string Pvalue { get; set; }
    }
}
