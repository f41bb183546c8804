/*
 * Answers department-tree requests: loading the organisation tree by kind, and searching it by
 * keyword. Each action returns department and employee lists side by side. Every action checks
 * SettingController.isStop and the token with tool.deSerializerModel, mapping failures to -3 or
 * -1. On success it passes the caller's EmplID, DutyName and data value to the DAL.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;

namespace EvneTix.Controllers
{
    public class DepartmentController : Controller
    {
        /// <summary>
        /// 新增加载部门树的接口，打开获取门店和职能的那个接口
        /// </summary>
        /// <param name="token"></param>
        /// <param name="loadkind">0-默认；1-门店；2-职能；</param>
        /// <param name="deptId"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult LoadDeptTree(string token,int loadkind, int deptId)
        {
            int status = 0;
            Employee empmodel = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    empmodel = tool.deSerializerModel(token);
                }
                catch
                {
                    status = -1;
                }
            }
            else {
                status = -3;
            }
            // businessType tells the client which tree was loaded: 1 for the default load,
            // otherwise loadkind itself, so loadkind 2 reports 2.
            int businessType = 0;
            IList<DepartmentTreeModel> dtList = new List<DepartmentTreeModel>();
            IList<EmployeeTreeModel> eList = new List<EmployeeTreeModel>();
            if (status == 0)
            {
                // The default load ignores deptId and asks for kind 0 with id 0.
                if (loadkind == 0)
                {
                    eList = DepartmentDAL.loadDepartmentTree(0, empmodel.EmplID, 0, out dtList, empmodel.DutyName, empmodel.data);
                    businessType = 1;
                }
                else
                {
                    eList = DepartmentDAL.loadDepartmentTree(loadkind, empmodel.EmplID, deptId, out dtList, empmodel.DutyName, empmodel.data);
                    businessType = loadkind;
                }
            }
            return Json(PlatformApi.getReturnData(status, new { businessType, dtree = dtList, etree = eList }));
        }

        /// <summary>
        /// Searches departments and employees by keyword. Employees come back through an out
        /// parameter, so the DAL always assigns esList and the empty list made first is replaced.
        /// </summary>
        [HttpPost]
        public ActionResult SearchDeptTree(string token,string key)
        {
            int status = 0;
            Employee empmodel = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    empmodel = tool.deSerializerModel(token);
                }
                catch
                {
                    status = -1;
                }
            }
            else
            {
                status = -3;
            }
            IList<EmployeeSearchModel> esList = new List<EmployeeSearchModel>();
            IList<DepartmentSearchModel> dsList = new List<DepartmentSearchModel>();
            if (status == 0)
            {
                dsList = CommonDAL.guishuSearch(key, empmodel.EmplID, out esList, empmodel.DutyName, empmodel.data);
            }
            return Json(PlatformApi.getReturnData(status, new { esList, dsList }));
        }

        /// <summary>
        /// Works like SearchDeptTree, but guishuSearch2 takes esList by ref, so it receives the
        /// empty list made above and may fill or replace it.
        /// </summary>
        [HttpPost]
        public ActionResult SearchDeptTree2(string token, string key)
        {
            int status = 0;
            Employee empmodel = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    empmodel = tool.deSerializerModel(token);
                }
                catch
                {
                    status = -1;
                }
            }
            else
            {
                status = -3;
            }
            IList<EmployeeSearchModel> esList = new List<EmployeeSearchModel>();
            IList<DepartmentSearchModel> dsList = new List<DepartmentSearchModel>();
            if (status == 0)
            {
                dsList = CommonDAL.guishuSearch2(key, empmodel.EmplID, ref esList, empmodel.DutyName, empmodel.data);
            }
            return Json(PlatformApi.getReturnData(status, new { esList, dsList }));
        }
    }
}
