/*
 * Two shapes for a staff directory row. MailModel_HZ repeats MailModel's fields and adds DeptID
 * and PositionName without inheriting from it, so a change to one must be copied to the other by
 * hand.
 */
namespace ApiModel
{
    /// <summary>通讯录的一行</summary>
    public class MailModel
    {
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public string DeptName { get; set; }
        public string DutyName { get; set; }
        public string Phone { get; set; }
    }

    /// <summary>通讯录（_HZ 版）的一行：另有部门编号与职位</summary>
    public class MailModel_HZ
    {
        public int EmplID { get; set; }
        public string EmplName { get; set; }
        public int DeptID { get; set; }
        public string DeptName { get; set; }
        public string DutyName { get; set; }
        public string PositionName { get; set; }
        public string Phone { get; set; }
    }
}
