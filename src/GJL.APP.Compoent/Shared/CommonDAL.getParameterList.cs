using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>系统参数（如“工作总结”的字数）</summary>
        public static IList<ParameterModel> getParameterList(string name, string data)
        {
            return tool.QueryList<ParameterModel>(data, "SELECT pname, pvalue FROM parameter WHERE pname = @name", new { name });
        }
    }
}
