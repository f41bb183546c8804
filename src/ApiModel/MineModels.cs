/*
 * Shapes for the caller's own page and approval work. MineModel bundles profile strings, a power
 * section, a count section and a list of ints. The other types cover the caller's applications,
 * approval records, process and approver lists, and leave requests with their approval result.
 * MineModel's constructor creates power, num and LineNum, so none of them is null right after
 * construction. Qjts is a double, and the other dates and times are strings.
 */
using System.Collections.Generic;

namespace ApiModel
{
    /// <summary>我的</summary>
    public class MineModel
    {
        public MineModel()
        {
            // Creating the two sections and the list here lets callers set power.Rizhi or call
            // LineNum.Add at once, while the four profile strings stay null.
            power = new MinePower();
            num = new MineNum();
            LineNum = new List<int>();
        }

        public string joinus { get; set; }
        public string isdownload { get; set; }
        public string qrcode { get; set; }
        public string headimg { get; set; }
        public MinePower power { get; set; }
        public MineNum num { get; set; }
        /// <summary>
        /// LineNum has no fixed length set here; it starts empty, not null.
        /// </summary>
        public List<int> LineNum { get; set; }
    }

    public class MinePower
    {
        public int ProcePower { get; set; }
        /// <summary>
        /// Ajxx is the only string in a section of ints, so it is tested as text, not as a number.
        /// </summary>
        public string Ajxx { get; set; }
        public int XunDian { get; set; }
        public int NewHouse { get; set; }
        public int YJ { get; set; }
        public int Service { get; set; }
        public int Rizhi { get; set; }
        public int Work { get; set; }
    }

    public class MineNum
    {
        public int SP { get; set; }
        public int GJ { get; set; }
        public int KC { get; set; }
        public int GJRW { get; set; }
        public int Mine { get; set; }
    }

    /// <summary>我的申请</summary>
    public class ProcessModel
    {
        /// <summary>
        /// WorkID appears on both ProcessModel and SPJLModel under the same name and type.
        /// </summary>
        public int WorkID { get; set; }
        public string TaskName { get; set; }
        public string Content { get; set; }
        public string Statu { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>审批记录（审批人查看）</summary>
    public class SPJLModel
    {
        public int WorkID { get; set; }
        public string TaskName { get; set; }
        public string EmplName { get; set; }
        /// <summary>
        /// Result and Spyj are strings, and SpTime and TjTime are separate strings, so the order of
        /// the two times is not checked here.
        /// </summary>
        public string Result { get; set; }
        public string Spyj { get; set; }
        public string SpTime { get; set; }
        public string TjTime { get; set; }
    }

    /// <summary>流程内容</summary>
    public class TaskProcmodel
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>流程内容下的审批流程</summary>
    public class Processspmodel
    {
        /// <summary>
        /// Processspmodel carries no TaskProcmodel ID, so the process a list belongs to comes from
        /// the request.
        /// </summary>
        public int ProceID { get; set; }
        public string ProceName { get; set; }
    }

    /// <summary>审批人</summary>
    public class SpEmpModel
    {
        public int EmplID { get; set; }
        public string EmplName { get; set; }
    }

    /// <summary>请假详细</summary>
    public class LeaveModel
    {
        public int ID { get; set; }
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public string Qjlb { get; set; }
        public string Qjqsrq { get; set; }
        public string Qjqssj { get; set; }
        public string Qjjsrq { get; set; }
        public string Qjjssj { get; set; }
        /// <summary>
        /// Qjts is a double, so fractional values such as 0.5 fit, and it is not computed from the
        /// date and time strings around it here.
        /// </summary>
        public double Qjts { get; set; }
        public string Qjsy { get; set; }
        public string SpName { get; set; }
        public string Spyj { get; set; }
        public string Spjg { get; set; }
        public string AddTime { get; set; }
    }

    /// <summary>待我审批的请假</summary>
    public class qjspList
    {
        /// <summary>
        /// qjspList repeats a subset of LeaveModel's fields, including the double Qjts, without
        /// inheriting from it, so a change to one shape must be copied to the other.
        /// </summary>
        public int ID { get; set; }
        public string EmplName { get; set; }
        public string Qjlb { get; set; }
        public string Qjqsrq { get; set; }
        public string Qjjsrq { get; set; }
        public double Qjts { get; set; }
        public string Spjg { get; set; }
        public string AddTime { get; set; }
    }
}
