/*
 * Returns every name/value pair of one parameter group from the parameter table, ordered by sort
 * then id.
 */
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>某一组参数（如“工作总结”“新增客源”）的名称与值</summary>
        public static IList<ParameterModel> getParameterList(string kind, string data)
        {
            return tool.QueryList<ParameterModel>(data, "SELECT pname, pvalue FROM parameter WHERE kind = @kind ORDER BY sort, id", new { kind });
        }
    }
}
