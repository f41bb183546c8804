/*
 * Backs two posts that come before a phone call. DoubleCall checks the caller's token and gathers
 * the client number, approval record, virtual line and employee record. It then asks the remote
 * calling service to connect the call and saves a talk record inside a TransactionScope that
 * commits only after that save. CheckIsHf works out a status flag for a task, where status 1 adds
 * a prompt saying the employee's phone will be connected to the owner's. Both actions answer
 * through PlatformApi.getReturnData with a numeric code and a message.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Mvc;
using Microsoft.Net.Helper;
using GJL.APP.Compoent;
using GJL.APP.Domain;
using Newtonsoft.Json;
using System.Transactions;

namespace EvneTix.Controllers
{
    public class HaoDunController : Controller
    {
        /// <summary>
        /// 双拨接口
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult DoubleCall(string taskname, string token, string workid)
        {
            // code starts at 200 and changes only on failure, so the success path returns 200
            // without setting it again.
            int code = 200;
            string message = "";
            // erp is never filled in, so the extend1 and extend2 sent to the service are whatever
            // ErpCallInfo holds after construction.
            ErpCallInfo erp = new ErpCallInfo();

            CallInfo cInfo = new CallInfo();
            ReturnModelData rmd = new ReturnModelData();
            //1.绑定双拨业务
            //2.拨打客户号码
            //3.拨打员工虚拟号码 
            //4.生成通话记录
            using (TransactionScope ts = new TransactionScope())
            {
                // Disposing the scope without Complete rolls back any work enlisted in it. That
                // covers every early return and the catch below, so only a saved talk record
                // reaches Complete.
                string Called_Num = "";

                try
                {
                    string timestamp = "";


                    // Malformed JSON throws into the catch below, while a JSON null leaves emp
                    // null and leads to the invalid-parameter reply.
                    GJL.APP.Domain.Employee emp = JsonConvert.DeserializeObject<GJL.APP.Domain.Employee>(token);
                    //token 为登录所得 token 的 JSON 原文，其 Base64 须是该员工最近一次登录的 token
                    if (emp != null) emp = CommonDAL.getToken(emp.EmplID, Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(token)));

                    // Only an employee that getToken returns with a positive EmplID gets past this
                    // point.
                    if (emp != null && emp.EmplID > 0)
                    {

                        #region 获取的参数字段

                        //获取客户号码
                        int deptID = 0;
                        // deptID is filled by reference, but the saved record takes its department
                        // from empInfo.
                        Called_Num = HaoDunDAL.GetCusPhone(emp.data, workid, taskname,ref deptID);

                        //查询审核消息
                        GJL.APP.Domain.ProceNewsInfo pInfo = HaoDunDAL.GetSpInfo(taskname, workid, emp.data);

                        //获取虚拟号码信息
                        GJL.APP.Domain.PhoneInfo phInfo = HaoDunDAL.GetPhoneInfo(emp.EmplID.ToString(),emp.data);

                        //获取该员工的信息
                        GJL.APP.Domain.Employee empInfo = HaoDunDAL.GetEmployeeInfo(emp.EmplID.ToString(), emp.data);
                       
                        // Each guard below rejects a returned object whose key field is empty,
                        // answering code 300 with its own message. The guards test only non-null
                        // results.
                        if (empInfo != null&&string.IsNullOrEmpty(empInfo.EmplName))
                        {
                            code = 300;
                            message = "员工信息不存在";
                            return Json(Microsoft.Net.Helper.PlatformApi.getReturnData(code, "", message));
                        }

                        if (pInfo != null && string.IsNullOrEmpty(pInfo.CreateTime))
                        {
                            code = 300;
                            message = "审批消息不存在";
                            return Json(Microsoft.Net.Helper.PlatformApi.getReturnData(code, "", message));
                        }

                        if (phInfo != null && string.IsNullOrEmpty(phInfo.Calling_Display))
                        {
                            code = 300;
                            message = "该员工没有绑定虚拟号码";
                            return Json(Microsoft.Net.Helper.PlatformApi.getReturnData(code, "", message));
                        }


                        // An empty client number ends the request before any remote call is made.
                        if (string.IsNullOrEmpty(Called_Num))
                        {

                            code = 300;
                            message = "没有获取到客户电话";
                            return Json(Microsoft.Net.Helper.PlatformApi.getReturnData(code, "", message));
                        }


                        


                        #endregion

                        //创建号码签名
                        cInfo.msgdgt = CommonTool.GenerateDGT( ref timestamp);

                        // GenerateDGT hands back the timestamp it signed through the ref argument,
                        // so ts is copied after that call to match msgdgt.
                        cInfo.ts = timestamp;

                        cInfo.userId = CommonTool.haodunId;

                        //获取subid
                        cInfo.subid = phInfo.Subid;
                        //拨打客户电话


                        cInfo.callee = Called_Num  ;
                        cInfo.extend1 = erp.extend1;
                        cInfo.extend2 = erp.extend2;


                        // Sends cInfo as a JSON POST to the calling service with HaoDunDAL's
                        // default headers and parses the reply. Anything thrown by SendRequest or
                        // by the parse lands in the catch.
                        rmd = JsonConvert.DeserializeObject<ReturnModelData>(CommonTool.SendRequest("application/json;charset=UTF-8", "post", CommonTool.callhaodunurl, JsonConvert.SerializeObject(cInfo), HaoDunDAL.GetDefaultHeaders));


                        // The service reports success with code 0. Any other code becomes a 300
                        // reply carrying the service's msg, and nothing is saved.
                        if (rmd.code == 0)
                        {
                            rmd.code = 200;

                            // rmd.data is serialized and parsed again to turn its loosely typed
                            // content into a CallBackInfo, whose callId ties the saved record to
                            // the call.
                            CallBackInfo callBack = JsonConvert.DeserializeObject<CallBackInfo>(JsonConvert.SerializeObject(rmd.data));

                            //组合数据

                            Talk_Detail td1 = new Talk_Detail
                            {
                                //客户电话
                                Called_Num = Called_Num,
                                CallId = callBack.callId,
                                //员工虚拟号码外显     
                                Calling_Display = phInfo.Calling_Display,
                                //员工真实号码
                                Calling_Num = phInfo.Phone,
                                CreateTime = pInfo.CreateTime,
                                TaskID = pInfo.TaskID.ToString(),
                                WorkID = pInfo.WorkID.ToString(),
                                EmplID = empInfo.EmplID,
                                EmplName = empInfo.EmplName,
                                DeptID = empInfo.DeptID.ToString()
                            };

                            // Complete follows the save, so the record commits only once it has
                            // been written. If AddCallInfo throws, the scope rolls back and the
                            // reply is the generic failure.
                            HaoDunDAL.AddCallInfo(td1, emp.data);
                            ts.Complete();
                        }
                        else
                        {
                            code = 300;
                            message = "双拨失败：" + rmd.msg;
                        }
                    }
                    else
                    {

                        // Reached when the token's EmplID has no matching stored login.
                        code = 300;
                        message = "请求参数不合法";
                    }


                }
                catch (Exception ex)
                {

                    // Only the exception message is logged, and the client gets a fixed failure
                    // text without it.
                    CommonTool.Debug("双拨异常：", ex.Message);
                    code = 300;
                    message = "双拨失败";

                }
            }
           

            return Json(Microsoft.Net.Helper.PlatformApi.getReturnData(code, "", message));
        }


        /// <summary>
        /// Returns data = status. The status comes from a cascade of checks that stops at the first
        /// one passed, and only a task that reaches the last stage without passing can get 1.
        /// </summary>
        [HttpPost]
        public ActionResult CheckIsHf(string workid, string taskname, string token)
        {

            // Short codes from the client are first mapped to task names. "gjType" becomes one of
            // the four names checked below, while "-1" to "-4" map to names outside that list, so
            // they end with status 0.
            if (taskname == "gjType"  || taskname == "-1" || taskname == "-2" || taskname == "-3" || taskname == "-4")
            {

                if (taskname == "-1")
                {
                    taskname = "带看租赁";
                }

                if (taskname == "-2")
                {
                    taskname = "带看出售";
                }

                if (taskname == "-3")
                {
                    taskname = "成交租赁";
                }


                if (taskname == "-4")
                {
                    taskname = "成交出售";
                }

                if (taskname == "gjType")
                {
                    taskname = "客源销售";
                }

               
            }

            string msg = string.Empty;
            int code = 0;

            GJL.APP.Domain.Employee emp = new GJL.APP.Domain.Employee();

            int status = 0;
            // When SettingController.isStop is anything but "0", code becomes -3 and no checks
            // run. A token that fails to deserialize gives code -1 instead.
            if(SettingController.isStop=="0")
            {
                try
                {

                    emp = tool.deSerializerModel(token);

                }
                catch
                {

                    code = -1;

                }
            }
            else
            {
                code = -3;
            }


            if (code == 0)
            {


                // Names other than these four skip every check and get status 0.
                if (taskname == "新增房源"  || taskname == "新增客源"  || taskname == "房源探索" || taskname == "客源销售")
                {

                    //获取任务信息
                    GJL.APP.Domain.TaskType ti = XinfangBaobeiDAL.GetTaskTypeInfo(taskname, emp.data);
                    int taskid = ti.TaskID;
                    GJL.APP.Domain.cs tss = new GJL.APP.Domain.cs();
                    // Only tasks 10 and 11 load a cs record. For any other task, tss stays
                    // default-constructed, so gjid, cusid and houseid keep their default values.
                    if (taskid == 11 || taskid == 10)
                    {

                        tss = HaoDunDAL.getgj(taskid, workid, emp.data);
                    }
                    int gjid = tss.gjid;
                    int cusid = tss.CustomerID;
                    int houseid = tss.HouseID;
                    //只针对大客户

                    if (gjid == 14 || gjid == 135 || gjid == 136 || gjid == 137 || gjid == 138 || gjid == 139 || gjid == 140 || gjid == 141 || gjid == 142 || gjid == 143
                        || taskid == 18 || taskid == 25)
                    {


                        // The setting must be exactly "1" for the checks to run, and any other
                        // value gives status 0.
                        string enable = CommonDAL.getCompanyInfo("3个100%启用", emp.data);

                        //检查3个100%是否启用

                        if (enable == "1")
                        {
                            // is100 names the stage still to run. Each stage either passes,
                            // setting status 0 and leaving is100 unchanged so no later stage
                            // matches, or moves is100 on; a stage that does not apply to the task
                            // id simply advances. Example: task 25 failing stages 1 to 4 reaches
                            // stage 5, where gettszt(3) returning 2 passes it.
                            int is100 = 1;

                            if (is100 == 1)
                            {
                                //检查新增单任务优先级

                                if (HaoDunDAL.getTask(ti.TaskID, Convert.ToInt32(workid), emp.data) >= 1)
                                {
                                    status = 0;

                                }
                                else
                                {
                                    is100 = 2;
                                }

                            }


                            //检查通话记录  90%
                            if (is100 == 2)
                            {

                                string custel1 = "";
                                string custel2 = "";
                                GJL.APP.Domain.ShenHe shi = new GJL.APP.Domain.ShenHe();

                                // Tasks 25 and 10 check the client's numbers, with task 10 finding
                                // the client by cusid and task 25 by workid. Tasks 18 and 11 check
                                // the owner's numbers.
                                if (taskid == 25 || taskid == 10)
                                {
                                    GJL.APP.Domain.talklogic t1 = HaoDunDAL.CustomerInfo(1, taskid == 10 ? cusid.ToString() : workid, emp.data);

                                    if(t1!=null)
                                    {
                                        custel1 = t1.CustomerTel1;
                                        custel2 = t1.CustomerTel2;

                                        shi = HaoDunDAL.getshenhe(custel1, custel2, emp.EmplID, emp.data); 

                                    }
                                    else
                                    {
                                        // Without client data, shi stays the default ShenHe, which
                                        // is not null, so the talk-time test below still runs on
                                        // it.
                                        is100 = 3;
                                    }
  
                                }

                                else if (taskid == 18 || taskid == 11)
                                {
                                    string houid = workid;

                                    if (taskid == 11)
                                    {
                                        // Task 11 looks the owner up by the house ID from its cs
                                        // record, while task 18 uses workid directly.
                                        houid = houseid.ToString();
                                    }


                                    GJL.APP.Domain.talklogic t2 = HaoDunDAL.CustomerInfo(2, houid, emp.data);


                                    if (t2 != null)
                                    {
                                        custel1 = t2.OwnerTel1;
                                        custel2 = t2.OwnerTel2;

                                        shi = HaoDunDAL.getshenhe(custel1, custel2, emp.EmplID, emp.data); 
                                    }
                                    else
                                    {
                                        is100 = 3;
                                    }
                                }


                                if (shi != null)
                                {
                                    // Example: task 10 with a 6-second call passes (6 >= 5), while
                                    // task 11 with 12 seconds does not (12 < 20) and moves to
                                    // stage 3.
                                    int time = Convert.ToInt32(shi.Talk_Time);
                                    //存在通话，客源销售通话时间不少于5秒，其余不少于20秒

                                    if ((taskid == 10 && time >= 5) || (taskid != 10 && time >= 20))
                                    {
                                        status = 0;
                                    }
                                    else
                                    {
                                        is100 = 3;
                                    }
                                }
                                else
                                {
                                    is100 = 3;
                                }
                            }


                            //检查租售
                            if (is100 == 3)
                            {
                                // Stage 3 applies only to task 11 and needs both gettszt counts,
                                // for first arguments 1 and 2, to be above zero.
                                if (taskid == 11)
                                {

                                    int s1 = HaoDunDAL.gettszt(1, workid, emp.data);

                                    int s2 = HaoDunDAL.gettszt(2, workid, emp.data);

                                    if (s1 > 0 && s2 > 0)
                                    {
                                        status = 0;
                                    }
                                    else
                                    {
                                        is100 = 4;
                                    }

                                }
                                else
                                {
                                    is100 = 4;

                                }

                            }

                            //检查客户是否成交
                            if (is100 == 4)
                            {

                                int ts = 0;
                                // Task 25 checks for a deal by workid and task 10 by the client ID
                                // from its cs record. A count above zero passes.
                                if (taskid == 25 || taskid == 10)
                                {

                                    if (taskid == 25)
                                    {
                                        ts = Convert.ToInt32(workid);
                                    }
                                    else
                                    {
                                        ts = cusid;
                                    }

                                    if (HaoDunDAL.getcj(ts, emp.data) > 0)
                                    {
                                        status = 0;
                                    }
                                    else
                                    {
                                        is100 = 5;
                                    }
                                }

                                else
                                {
                                    is100 = 5;
                                }


                            }


                            if (is100 == 5)
                            {

                                if (taskid == 25)
                                {
                                    // This check and the later gettszt, checkxz and lyts checks
                                    // need a count above 1, so a single match does not pass.
                                    if (HaoDunDAL.gettszt(3, workid, emp.data) > 1)
                                    {
                                        status = 0;
                                    }
                                    else
                                    {
                                        is100 = 6;
                                    }
                                }
                                else
                                {
                                    is100 = 6;
                                }

                            }

                            if (is100 == 6)
                            {

                                if (taskid == 10)
                                {

                                    // Stage 6 applies only to task 10 and passes on any getdzpk
                                    // match for the client, employee and workid.
                                    if (HaoDunDAL.getdzpk(cusid, emp.EmplID, workid, emp.data) > 0)
                                    {
                                        status = 0;
                                    }
                                    else
                                    {
                                        is100 = 7;
                                    }


                                }
                                else
                                {
                                    is100 = 7;

                                }

                            }

                            if (is100 == 7)
                            {

                                if (taskid == 25)
                                {

                                    if (HaoDunDAL.checkxz(Convert.ToInt32(workid), emp.data) > 1)
                                    {
                                        status = 0;
                                    }
                                    else
                                    {
                                        is100 = 8;
                                    }



                                }
                                else
                                {
                                    is100 = 8;
                                }
                            }

                            if (is100 == 8)
                            {

                                if (taskid == 10)
                                {

                                    if (HaoDunDAL.gettszt(4, workid, emp.data) > 1)
                                    {
                                        status = 0;
                                    }
                                    else
                                    {
                                        is100 = 9;
                                    }
                                }
                                else
                                {
                                    is100 = 9;

                                }

                            }


                            if (is100 == 9)
                            {
                                // Stage 9 applies to every task and depends only on the employee.
                                int rs = HaoDunDAL.lyts(emp.EmplID, emp.data);

                                if (rs > 1)
                                {
                                    status = 0;
                                }
                                else
                                {
                                    is100 = 10;
                                }
                            }


                            if (is100 == 10)
                            {

                                // Only task 11 can still pass at the last stage: the ydf record's
                                // emplID must equal its sprID or the current employee. Everything
                                // else, including a missing record, ends with status 1.
                                if (taskid == 11)
                                {
                                    GJL.APP.Domain.ydf yt = HaoDunDAL.getshenhe(workid, emp.data);

                                    if (yt != null)
                                    {
                                        if (yt.emplID == yt.sprID || yt.emplID == emp.EmplID)
                                        {
                                            status = 0;

                                        }
                                        else
                                        {
                                            status = 1;
                                        }


                                    }
                                    else
                                    {
                                        status = 1;
                                    }
                                }
                                else
                                {
                                    status = 1;
                                }

                            }





                        }
                        else
                        {
                            status = 0;

                        }

                    }

                    else
                    {
                        status = 0;

                    }

                }

                else
                {
                    status = 0;
                }




                // Both statuses return code 200, and only status 1 adds the prompt, which embeds
                // emp.Phone from the token.
                if (status == 0)
                {

                    code = 200;
                }

                if (status == 1)
                {
                    code = 200;
                    msg = "系统将自动将您号码为[" + emp.Phone + "]的手机和业主电话连通，请拿起您的手机接听。如您的号码有误或已经换号，请立即联系人事部修改。您准备好了吗?";
                }




            }

            // For codes -1 and -3, status is still 0 and msg is empty, so only code tells those
            // cases apart from a pass.
            return Json(Microsoft.Net.Helper.PlatformApi.getReturnData(code, new { data = status }, msg));


        }
    }
}
