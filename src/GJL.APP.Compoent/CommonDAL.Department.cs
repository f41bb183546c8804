/*
 * Adapts guishuSearch for callers that hold a ref employee list: it passes an empty string as the
 * duty name, then copies the out list into esList and returns the departments.
 */
using System.Collections.Generic;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class CommonDAL
    {
        /// <summary>
        /// 归属搜索（全公司）：名称含 key 的部门（返回）与姓名、工号含 key 的员工（esList，不含停用），不限本部门
        /// </summary>
        public static IList<DepartmentSearchModel> guishuSearch2(string key, int emplid, ref IList<EmployeeSearchModel> esList, string dutyName, string data)
        {
            IList<EmployeeSearchModel> list;
            IList<DepartmentSearchModel> depts = guishuSearch(key, emplid, out list, "", data);
            esList = list;
            return depts;
        }
    }
}
