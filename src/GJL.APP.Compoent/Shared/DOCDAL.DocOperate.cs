using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    public partial class DOCDAL
    {
        /// <summary>
        /// 工作总结：operateKind 1 写总结 ugc（返回新编号，今天已写过为 -1），2 重做 docId 的总结，3 由操作人点评 docId（yelp）；
        /// 2、3 返回改动的条数，其他 operateKind 为 0
        /// </summary>
        public static int DocOperate(string ugc, int emplid, string emplname, string yelp, int opEmplid, string opEmplname, int operateKind, int docId, string data)
        {
            if (operateKind == 1)
            {
                object n = tool.Scalar(data, "SELECT count(*) FROM doc WHERE emplid = @emplid AND createtime >= current_date", new { emplid });
                if (System.Convert.ToInt32(n) > 0)
                {
                    return -1;
                }
                return (int)tool.Scalar(data, @"INSERT INTO doc (emplid, emplname, deptid, ugc)
                    SELECT @emplid, @emplname, deptid, @ugc FROM employee WHERE emplid = @emplid RETURNING id", new { emplid, emplname, ugc = ugc ?? "" });
            }
            if (operateKind == 2)
            {
                return tool.Execute(data, "UPDATE doc SET ugc = @ugc, createtime = now() WHERE id = @docId AND emplid = @emplid", new { ugc = ugc ?? "", docId, emplid });
            }
            if (operateKind == 3)
            {
                return tool.Execute(data, "UPDATE doc SET yelp = @yelp, yemplid = @opEmplid, yemplname = @opEmplname, ycreatetime = now() WHERE id = @docId",
                    new { yelp = yelp ?? "", opEmplid, opEmplname, docId });
            }
            return 0;
        }
    }
}
