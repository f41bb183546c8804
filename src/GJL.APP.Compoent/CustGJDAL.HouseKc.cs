/*
 * Records a house survey's written content in two steps. A survey whose pictime falls within the
 * last ten minutes returns -1. Otherwise content and kctime are stamped on a row that matches
 * survey, house and employee and still has a null kctime; no such row gives -2.
 */
namespace GJL.APP.Compoent
{
    public partial class CustGJDAL
    {
        /// <summary>
        /// 提交勘察内容。type：-1 照片保存不到 10 分钟，-2 没有可提交的勘察（不是本人的或已提交过），1 成功
        /// </summary>
        public static void updateHouseKc(int emplid, int houseid, int kcid, string content, string data, out int type)
        {
            object early = tool.Scalar(data, "SELECT 1 FROM housekc WHERE kcid = @kcid AND pictime > now() - interval '10 minutes'", new { kcid });
            if (early != null)
            {
                type = -1;
                return;
            }
            int n = tool.Execute(data, @"UPDATE housekc SET content = @content, kctime = now()
                WHERE kcid = @kcid AND houseid = @houseid AND emplid = @emplid AND kctime IS NULL", new { kcid, houseid, emplid, content });
            type = n > 0 ? 1 : -2;
        }
    }
}
