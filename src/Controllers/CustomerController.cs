/*
 * Serves JSON endpoints for customer records: manager and personal customer lists, a customer
 * detail with its follow-up history, removing an agent relation, area and district lookups, moving
 * a private customer to public, public-customer search and the customer source list. Each action
 * first requires SettingController.isStop to be "0", which otherwise gives status -3. It then
 * rebuilds the calling Employee from the token with tool.deSerializerModel, and a throw there
 * gives status -1. Only on status 0 are the DAL classes queried, each time with the employee's
 * data value. Results are wrapped by PlatformApi.getReturnData, or by getReturnDataInfo with 200
 * for success and 100 for refusals and errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;


namespace EvneTix.Controllers
{
    public class CustomerController : Controller
    {
        //获取客户管理列表
        [HttpPost]
        public ActionResult getManagerList(string token, string dealtype, string fang, double leastprice, double highestprice, double minacreage, double maxacreage, string searchkey, int jiedian, int jiedianmemo, int leastfloor, int highestfloor)
        {
            // status stays 0 only when the service is running and the token deserializes; any
            // other value skips the query below.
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
            int recordCount = 0;
            IList<CustomerListModel> modellist = new List<CustomerListModel>();
            if (status == 0)
            {
                int istalk = 0;
                // A jiedian of -1 is rewritten before the query: istalk becomes 1, jiedianmemo
                // becomes the caller's DeptID and jiedian becomes 1, so a request (-1, 7) reaches
                // the DAL as (1, DeptID).
                if (jiedian == -1)
                {
                    istalk = 1;
                    jiedianmemo = empmodel.DeptID;
                    jiedian = 1;
                }

                // Page size is fixed at 100 and page 1; recordCount is filled through ref by the
                // DAL, while num is only the number of rows on this page.
                modellist = CustomerDAL.getManagerCustomerList(empmodel.EmplID, dealtype, "有效", fang, leastprice, highestprice, minacreage, maxacreage, searchkey, jiedian, jiedianmemo, leastfloor, highestfloor, 100, 1, ref recordCount, istalk, empmodel.DutyName, empmodel.data);
            }
            // The status goes out as is, so a failed token yields -1 or -3 with num 0 and an empty
            // list.
            return Json(PlatformApi.getReturnData(status, new { num = modellist.Count, list = modellist, recordCount }));
        }

        /// <summary>
        /// Runs the same query as getManagerList, but pages by selectNum and pageIndex (default 20
        /// and 1) and also passes ctype to the DAL.
        /// </summary>
        public ActionResult getManagerList1(string token, string dealtype, string fang, double leastprice, double highestprice, double minacreage, double maxacreage, string searchkey, int jiedian, int jiedianmemo, int leastfloor, int highestfloor,int ctype, int selectNum = 20, int pageIndex=1)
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
            int recordCount = 0;
            IList<CustomerListModel> modellist = new List<CustomerListModel>();
            // A DutyName starting with "实习" may not request ctype 1 or 3; this refusal reuses
            // status -3, so it shares the trainee reply below with a stopped service.
            if (status == 0 && empmodel.DutyName.Substring(0, 2) == "实习")
            {
                if (ctype == 1 || ctype ==3)
                {
                    status = -3;
                }
            }
            if (status == 0)
            {
                int istalk = 0;
                if (jiedian == -1)
                {
                    istalk = 1;
                    jiedianmemo = empmodel.DeptID;
                    jiedian = 1;
                }

                modellist = CustomerDAL.getManagerCustomerList(empmodel.EmplID, dealtype, "有效", fang, leastprice, highestprice, minacreage, maxacreage, searchkey, jiedian, jiedianmemo, leastfloor, highestfloor, selectNum,pageIndex, ref recordCount, istalk, empmodel.DutyName, ctype, empmodel.data);
            }
            else
            {
                // Failures are answered through getReturnDataInfo with code 100 and a message, so
                // callers of this action see 100 rather than -1 or -3.
                if (status == -1)
                    return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
                if (status == -3)
                    return Json(PlatformApi.getReturnDataInfo(100, "亲，实习身份，只能看自己的私客哟！", ""));
                else
                    return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
            return Json(PlatformApi.getReturnData(status, new { num = modellist.Count, list = modellist, recordCount }));
        }

        //获取个人客户列表
        [HttpPost]
        public ActionResult getList(string token, string dealtype, string statu)
        {
            // Gives an unpaged personal list filtered by dealtype and statu; recordCount is always
            // sent as 1 whatever the row count.
            int status = 0; Employee empmodel = new Employee();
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
            IList<CustomerListModel> modellist = new List<CustomerListModel>();
            if (status == 0)
            {
                modellist = CommonDAL.getCustomerList(empmodel.EmplID, dealtype, statu, empmodel.data);
            }
            return Json(PlatformApi.getReturnData(status, new { num = modellist.Count, list = modellist, recordCount = 1 }));
        }

        //获取个人客户列表
        [HttpPost]
        public ActionResult getList1(string token, string dealtype, string statu,int ctype, int selectNum = 20, int pageIndex=1)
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
            int recordCount = 0;
            IList<CustomerListModel> modellist = new List<CustomerListModel>();
            // This trainee check reads Statu "见习" rather than DutyName and runs whatever the
            // status is; with ctype 1 or 3 it sets -3, so the request gets the trainee message.
            if (empmodel.Statu == "见习")
            {
                if (ctype == 1 || ctype == 3)
                {
                    status = -3;
                }
            }
            if (status == 0)
            {
                // ctype, selectNum and pageIndex shape the page, and the DAL returns the total
                // through recordCount.
                modellist = CommonDAL.getCustomerList(empmodel.EmplID, dealtype, statu, ctype, selectNum, pageIndex, ref recordCount,empmodel.data);
            }
            else
            {
                if (status == -1)
                    return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
                if (status == -3)
                    return Json(PlatformApi.getReturnDataInfo(100, "亲，实习身份，只能看自己的私客哟！", ""));
                else
                    return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
            return Json(PlatformApi.getReturnData(status, new { num = modellist.Count, list = modellist, recordCount }));
        }

        /// <summary>
        /// 客户详细
        /// </summary>
        /// <param name="token"></param>
        /// <param name="id"></param>
        /// <param name="kind"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult getDetail(string token, int id, int kind)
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
            // These defaults stay empty when status is not 0, so a failed call still returns all
            // three keys.
            var modelCD = new ManagerCustomerDetailModel();
            List<ApiModel.CusGJModel> cuslist = new List<ApiModel.CusGJModel>();
            IList<HouseModel> jjrHouseList = new List<HouseModel>();
            if (status == 0)
            {
                IList<CustomerGJModel> customerGJList = null;
                // kind 0 loads through CommonDAL.getCustomerDetail and copies the result into a
                // ManagerCustomerDetailModel, blanking EmplName. Any other kind asks
                // CustomerDAL.getManagerCustomerDetail with the id as a string. Both paths fill
                // customerGJList and jjrHouseList.
                if (kind == 0)
                {
                    modelCD = PlatformApi.ConvertModelToModel<ManagerCustomerDetailModel, CustomerDetailModel>(CommonDAL.getCustomerDetail(empmodel.EmplID, id, out customerGJList, out jjrHouseList, 0, empmodel.data));
                    modelCD.EmplName = "";
                }
                else
                    modelCD = CustomerDAL.getManagerCustomerDetail("" +id, empmodel.EmplID, ref customerGJList, ref jjrHouseList, empmodel.data);
                // An empty CustomerName is treated as no record: Birth is left as loaded and no
                // follow-up entries are built.
                if (!string.IsNullOrEmpty(modelCD.CustomerName))
                {
                    // Birth is replaced by an age string from tool.GetAge, or by "0" when no birth
                    // value is stored.
                    if (string.IsNullOrEmpty(modelCD.Birth))
                        modelCD.Birth = "0";
                    else
                        modelCD.Birth = "" + tool.GetAge(modelCD.Birth);
                    //获取跟进记录
                    ApiModel.CusGJModel cusgjModel;
                    foreach (var cusinfo in customerGJList)
                    {
                        cusgjModel = new ApiModel.CusGJModel();
                        cusgjModel.CreateTime = cusinfo.CreateTime;
                        cusgjModel.EmplName = cusinfo.EmplName;
                        cusgjModel.gjInfo = string.Empty;
                        // Only entries with gjid 113 get an mgjInfo line with a fixed asterisk
                        // mask; every other entry leaves mgjInfo empty.
                        if (cusinfo.gjid == 113) //误操作
                            cusgjModel.mgjInfo = cusinfo.gjType + "：电话号码错误，**********";
                        else
                            cusgjModel.mgjInfo = "";
                        // gjInfo is overwritten here, so only this form reaches the client: the
                        // type, a full-width colon, then the text.
                        cusgjModel.gjInfo = "" + cusinfo.gjType + "：" + cusinfo.gjInfo;
                        cusgjModel.Mode = cusinfo.Mode;
                        // House ids are split out only when AutoID is 0: "-1" is removed, then the
                        // comma list is split dropping empties. For example "-1,12,34" becomes
                        // ",12,34" and then ["12","34"]. HouseIDs refers to the same list.
                        if (cusinfo.AutoID == 0)
                        {
                            cusgjModel.HouseID = cusinfo.HouseID.Replace("-1", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            cusgjModel.HouseIDs = cusgjModel.HouseID;
                        }
                        cuslist.Add(cusgjModel);
                    }
                }
            }
            // custinfo carries the detail after ConvertNullToEmpty and custInfo carries the
            // follow-up list; the two keys differ only in letter case.
            return Json(PlatformApi.getReturnData(status, new { custinfo = PlatformApi.ConvertNullToEmpty(modelCD), custInfo = cuslist, chrList = jjrHouseList }));
        }
        /// <summary>
        /// 已维护房源属性解除经纪人规定
        /// </summary>
        /// <param name="token"></param>
        /// <param name="chrid"></param>
        /// <param name="kind"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult delRelation(string token, int chrid, int kind)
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
            if (status == 0)
            {
                // The outcome of delCHR is not read, so status 0 is reported whenever the token
                // checks passed.
                CHRDAL.delCHR(chrid, kind, empmodel.EmplID, empmodel.data);
            }
            return Json(PlatformApi.getReturnData(status, ""));
        }

        /// <summary>
        /// 获取所有的区域
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult getAreas(string token)
        {
            int status = 0;
            Employee loginInfo = new Employee();
            IList<ApiModel.CustomerAreaModel> customerAreaList = new List<ApiModel.CustomerAreaModel>();
            if (SettingController.isStop == "0")
            {
                try
                {
                    loginInfo = tool.deSerializerModel(token);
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
            if (status == 0)
            {
                // The area list depends only on the caller's data value, not on the employee.
                customerAreaList = CommonDAL.getCustomerAreaList(loginInfo.data);
            }
            return Json(PlatformApi.getReturnData(status, customerAreaList));
        }

        /// <summary>
        /// 获取所有区域下的板块
        /// </summary>
        /// <param name="token"></param>
        /// <param name="areaId"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult getDistrict(string token, int areaId)
        {
            int status = 0;
            Employee loginInfo = new Employee();
            IList<ApiModel.CustomerDistrictModel> customerDistList = new List<ApiModel.CustomerDistrictModel>();
            if (SettingController.isStop == "0")
            {
                try
                {
                    loginInfo = tool.deSerializerModel(token);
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
            if (status == 0)
            {
                // Districts are selected by areaId alone within the caller's data value.
                customerDistList = CommonDAL.getCustomerDistrictList(areaId, loginInfo.data);
            }
            return Json(PlatformApi.getReturnData(status, customerDistList));
        }

        /// <summary>
        /// 私客转公客
        /// </summary>
        /// <param name="token"></param>
        /// <param name="customerID"></param>
        /// <returns></returns>
        public ActionResult updCusto(string token, int customerID)
        {
            // m serves as both status and reply code: 0 on success, -1 and -3 from the token
            // checks, and 300 or 400 from the guards below.
            int m = 0;
            string mesg = "";
            Employee empmodel = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    empmodel = tool.deSerializerModel(token);
                }
                catch
                {
                    m = -1;
                }
            }
            else
            {
                m = -3;
            }
            if (m == 0)
            {
                // PdGsr returning 0 stops the move with code 300 before the customer type is read.
                if (CustomerDAL.PdGsr(customerID, empmodel.EmplID, empmodel.data) == 0)
                {
                    mesg = "你无权操作别人的私客！";//非管理员
                    m = 300;
                    return Json(PlatformApi.getReturnData(m, "", mesg));
                }
                // A customer whose type is already "公客" gets code 400 and no transfer.
                if (CustomerDAL.getCustomerType(customerID, empmodel.data) == "公客")
                {
                    m = 400;
                    mesg = "该客源已成功转为私客！";
                    return Json(PlatformApi.getReturnData(m, "", mesg));
                }
                // CustomerSzZ performs the move, recording the caller's department id and name and
                // employee id and name; its result is not read.
                CustomerDAL.CustomerSzZ(empmodel.DeptID, empmodel.EmplID, customerID, empmodel.DeptName, empmodel.EmplName, empmodel.data);
            }
            return Json(PlatformApi.getReturnData(m, ""));
        }
        //获取公客sql
        public ActionResult selcusgkOld(string token, string gkmh = "")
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
            // modellist stays null in the early refusals, so those replies carry a null data
            // value.
            IList<CustomerListModel> modellist = null;
            if (status == 0)
            {
                // The try also covers the role check, so a DutyName shorter than two characters
                // throws into the catch and returns code 100 with the exception text.
                try
                {
                    // Trainees, by the DutyName prefix "实习" or the Statu "见习", may not search
                    // public customers.
                    if (empmodel.DutyName.Substring(0, 2) == "实习" || empmodel.Statu == "见习")
                    {
                        return Json(PlatformApi.getReturnDataInfo(100, "亲，实习身份只能查询自己的私客哟！", modellist));
                    }
                    if (gkmh == "" || string.IsNullOrEmpty(gkmh))
                    {
                        return Json(PlatformApi.getReturnDataInfo(100, "亲，请输入你要查询的公客关键信息哟，比如姓名，电话！", modellist));
                    }
                    // After spaces are stripped, a digits-only key is searched as a phone when it
                    // is 11 digits (mode 0) and as a customer number otherwise (mode 1). Any other
                    // key is searched as text (mode 2).
                    gkmh = System.Text.RegularExpressions.Regex.Replace(gkmh, " ", "");//切掉空格
                    System.Text.RegularExpressions.Regex cy = new System.Text.RegularExpressions.Regex("^[0-9]*$");
                    if (cy.IsMatch(gkmh))//判断是否为数字
                    {
                        // Leading zeros vanish in the ToInt64 round trip, so "01234567890" has
                        // length 10 and goes to mode 1. A digit string too long for Int64, or a
                        // key of only spaces that is now empty, throws and is answered by the
                        // catch.
                        if (Math.Abs(System.Convert.ToInt64(gkmh)).ToString().Length == 11)//电话
                        {
                            modellist = CustomerDAL.SelectCuGkjs(gkmh, 0, empmodel.data);
                        }
                        else//客源编号
                        {
                            modellist = CustomerDAL.SelectCuGkjs(gkmh, 1, empmodel.data);
                        }
                    }
                    else
                    {
                        modellist = CustomerDAL.SelectCuGkjs(gkmh, 2, empmodel.data);
                    }
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", modellist));
                }
                catch (Exception ex)
                {
                    modellist = new List<CustomerListModel>();
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, modellist));
                }
            }
            else
            {
                // Here -3 is answered with a system upgrade message.
                if (status == -1)
                    return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));

                if (status == -3)
                    return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
                else
                    return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }
        //获取公客sql
        public ActionResult selcusgk(string token, string gkmh = "")
        {
            // Follows the same flow as selcusgkOld, except that each search goes through
            // SelectCuGkjsNew, which also receives the caller's EmplID.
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
            IList<CustomerListModel> modellist = null;
            if (status == 0)
            {
                try
                {
                    if (empmodel.DutyName.Substring(0, 2) == "实习" || empmodel.Statu == "见习")
                    {
                        return Json(PlatformApi.getReturnDataInfo(100, "亲，实习身份只能查询自己的私客哟！", modellist));
                    }
                    if (gkmh == "" || string.IsNullOrEmpty(gkmh))
                    {
                        return Json(PlatformApi.getReturnDataInfo(100, "亲，请输入你要查询的公客关键信息哟，比如姓名，电话！", modellist));
                    }
                    gkmh = System.Text.RegularExpressions.Regex.Replace(gkmh, " ", "");//切掉空格
                    System.Text.RegularExpressions.Regex cy = new System.Text.RegularExpressions.Regex("^[0-9]*$");
                    if (cy.IsMatch(gkmh))//判断是否为数字
                    {
                        if (Math.Abs(System.Convert.ToInt64(gkmh)).ToString().Length == 11)//电话
                        {
                            modellist = CustomerDAL.SelectCuGkjsNew(gkmh, 0,empmodel.EmplID, empmodel.data);
                        }
                        else//客源编号
                        {
                            modellist = CustomerDAL.SelectCuGkjsNew(gkmh, 1,empmodel.EmplID, empmodel.data);
                        }
                    }
                    else
                    {
                        modellist = CustomerDAL.SelectCuGkjsNew(gkmh, 2, empmodel.EmplID, empmodel.data);
                    }
                    return Json(PlatformApi.getReturnDataInfo(200, "操作成功", modellist));
                }
                catch (Exception ex)
                {
                    modellist = new List<CustomerListModel>();
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, modellist));
                }
            }
            else
            {
                if (status == -1)
                    return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));

                if (status == -3)
                    return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
                else
                    return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }

        //客源来源
        [HttpPost]
        public ActionResult customerSource(string token)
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
            if (status == 0)
            {
                // A DAL error returns code 100 with the exception message and an empty list;
                // success returns code 200 with the sources.
                IList<CustomerCource> cusSource = null;
                try
                {
                    cusSource = CustomerDAL.CustomerCource(empmodel.data);
                }
                catch (Exception ex)
                {
                    cusSource = new List<CustomerCource>();
                    return Json(PlatformApi.getReturnDataInfo(100, ex.Message, cusSource));
                }
                return Json(PlatformApi.getReturnDataInfo(200, "操作成功", cusSource));
            }
            else
            {
                if (status == -1)
                    return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
                // In this action -3 comes only from a stopped service, hence the upgrade wording.
                if (status == -3)
                    return Json(PlatformApi.getReturnDataInfo(100, "亲，该功能正在升级中，带来的不便请谅解", ""));
                else
                    return Json(PlatformApi.getReturnDataInfo(100, "亲，你的身份验证失效，请重新登录", ""));
            }
        }
    }
}
