/*
 * Request and reply shapes for a two-way calling service, plus rows read around a call: talk
 * records, approval notices, the follow-up and phone numbers involved, talk time and approver. The
 * reply declares data as object, so content such as the call ID that CallBackInfo holds must be
 * converted again after the reply is parsed. Several IDs are strings in the call records but ints
 * elsewhere.
 */
namespace GJL.APP.Domain
{
    /// <summary>双拨请求（发往号盾）</summary>
    public class CallInfo
    {
        /// <summary>
        /// Every request field is a string, including ts, so numbers go out as JSON text.
        /// </summary>
        public string msgdgt { get; set; }
        public string ts { get; set; }
        public string userId { get; set; }
        public string subid { get; set; }
        public string callee { get; set; }
        public string extend1 { get; set; }
        public string extend2 { get; set; }
    }

    /// <summary>双拨的扩展字段</summary>
    public class ErpCallInfo
    {
        public string extend1 { get; set; }
        public string extend2 { get; set; }
    }

    /// <summary>号盾的应答：code 0 为受理</summary>
    public class ReturnModelData
    {
        public int code { get; set; }
        public string msg { get; set; }
        public object data { get; set; }
    }

    /// <summary>应答 data：通话编号</summary>
    public class CallBackInfo
    {
        public string callId { get; set; }
    }

    /// <summary>通话记录</summary>
    public class Talk_Detail
    {
        public string CallId { get; set; }
        public string Called_Num { get; set; }
        public string Calling_Display { get; set; }
        public string Calling_Num { get; set; }
        public string CreateTime { get; set; }
        public string TaskID { get; set; }
        /// <summary>
        /// WorkID, TaskID and DeptID are strings here, although the other models use int for them.
        /// </summary>
        public string WorkID { get; set; }
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public string DeptID { get; set; }
    }

    /// <summary>审批消息</summary>
    public class ProceNewsInfo
    {
        public string CreateTime { get; set; }
        public int TaskID { get; set; }
        public int WorkID { get; set; }
    }

    /// <summary>跟进：跟进类型、客户、房源</summary>
    public class cs
    {
        /// <summary>
        /// gjid, CustomerID and HouseID read 0 when absent, since ints cannot be null.
        /// </summary>
        public int gjid { get; set; }
        public int CustomerID { get; set; }
        public int HouseID { get; set; }
    }

    /// <summary>客户电话与业主电话</summary>
    public class talklogic
    {
        public string CustomerTel1 { get; set; }
        public string CustomerTel2 { get; set; }
        public string OwnerTel1 { get; set; }
        public string OwnerTel2 { get; set; }
    }

    /// <summary>员工与该电话的通话时长（秒）</summary>
    public class ShenHe
    {
        /// <summary>
        /// Talk time in whole seconds; a NULL column leaves 0.
        /// </summary>
        public int Talk_Time { get; set; }
    }

    /// <summary>审批的提交人与审批人</summary>
    public class ydf
    {
        public int emplID { get; set; }
        public int sprID { get; set; }
    }
}
