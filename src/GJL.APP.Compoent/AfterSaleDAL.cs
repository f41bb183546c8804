/*
 * Serves the after-sale workflow: case lists, case details, and closing individual steps. Each
 * afterSaleSubmit overload is chosen by its model type and fixes one step code. It calls finish,
 * which first closes the open aftersale_bz row for that step. Only if that succeeds does finish
 * run the step's optional update on the aftersale row. Some overloads then read the buyer/seller
 * contact columns through customers. Their out strings are filled only when finish returned "1"
 * and stay empty otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 售后：售后单列表、详情与各步骤的提交
    /// </summary>
    public partial class AfterSaleDAL
    {
        /// <summary>本人（经办、按揭、权证、税务）参与的售后单；kind 0 为全部，cxmodel 为空的查询条件</summary>
        public static IList<AfterSaleModel> getAfterSaleList(int emplid, int kind, out AfterSaleModel cxmodel, string data)
        {
            // cxmodel is always a new, empty model, so the caller gets no filter values back from
            // it.
            cxmodel = new AfterSaleModel();
            // The case is listed if the employee appears in any of the five role columns.
            // procename is the name of the most recently started step that has not ended, or null
            // when no step is open.
            return tool.QueryList<AfterSaleModel>(data, @"SELECT a.workid, a.contid, a.address, a.paymode, a.addtime,
                (SELECT b.procename FROM aftersale_bz b WHERE b.workid = a.workid AND b.starttime IS NOT NULL AND b.endtime IS NULL
                 ORDER BY b.starttime DESC LIMIT 1) AS procename
                FROM aftersale a WHERE @emplid IN (a.shjbrid, a.ajzyid, a.ajswid, a.qzzyid, a.swid) ORDER BY a.addtime DESC", new { emplid });
        }

        /// <summary>
        /// 售后单详情。code 为“main”时 bz 是全部步骤、fj 是全部附件；为步骤代码（A01…D03）时 bz、fj 只取该步骤，
        /// StartTime/EndTime 为该步骤的时间。contId 为页面带来的合同号，查询不用。
        /// </summary>
        public static AfterSaleDetail getAfterSaleDetail(int workId, out IList<AfterSaleBZ> bz, out IList<FJInfo> fj, string code, int contId, string data)
        {
            // If no case matches, an empty AfterSaleDetail is returned instead of null, and the
            // step and attachment queries still run.
            AfterSaleDetail info = tool.QueryModel<AfterSaleDetail>(data, "SELECT * FROM aftersale WHERE workid = @workId", new { workId }) ?? new AfterSaleDetail();
            string bzSql = @"SELECT b.procecode, b.procename, b.starttime, b.endtime, b.proceresult, b.remark, e.emplname
                FROM aftersale_bz b LEFT JOIN employee e ON e.emplid = b.emplid WHERE b.workid = @workId";
            // Only the exact string "main" selects the whole-case view. Any other value is taken
            // as a step code, and an unknown code yields empty lists with no step times set.
            if (code == "main")
            {
                bz = tool.QueryList<AfterSaleBZ>(data, bzSql + " ORDER BY b.procecode", new { workId });
                fj = tool.QueryList<FJInfo>(data, "SELECT fjmc, xtwjm FROM aftersale_fj WHERE workid = @workId ORDER BY id", new { workId });
            }
            else
            {
                // Ordering by starttime puts the most recently started row for this step last. The
                // lines below copy that row's times into info.
                bz = tool.QueryList<AfterSaleBZ>(data, bzSql + " AND b.procecode = @code ORDER BY b.starttime", new { workId, code });
                fj = tool.QueryList<FJInfo>(data, "SELECT fjmc, xtwjm FROM aftersale_fj WHERE workid = @workId AND procecode = @code ORDER BY id", new { workId, code });
                if (bz.Count > 0)
                {
                    // Example: if a step has rows started at t1 and then t2, info gets t2's start
                    // and end. The end stays null if that run is still open.
                    info.StartTime = bz[bz.Count - 1].StartTime;
                    info.EndTime = bz[bz.Count - 1].EndTime;
                }
            }
            return info;
        }

        /// <summary>结束进行中的步骤，再按 sql 记下本步的结果；步骤不在进行中时不改任何数据</summary>
        static string finish(string code, AfterSaleSubmitModel info, string sql, string data)
        {
            // This matches only a started, unfinished row of this step. It marks the row 完成 and
            // records the submitter, with a null Remark stored as an empty string. The returned
            // count tells whether a row was closed.
            int n = tool.Execute(data, @"UPDATE aftersale_bz SET endtime = now(), proceresult = '完成', emplid = @EmplId, remark = coalesce(@Remark, '')
                WHERE workid = @WorkID AND procecode = @code AND starttime IS NOT NULL AND endtime IS NULL",
                new { info.WorkID, info.EmplId, Remark = info.Remark ?? "", code });
            // Zero rows means the step was never started, is already finished, or the workid is
            // wrong. The message is returned and the follow-up sql is skipped, so the case row is
            // untouched.
            if (n == 0)
            {
                return "该步骤不在进行中";
            }
            if (sql != null)
            {
                // info is the parameter object, so every @name in sql must match a property of the
                // submitted model, such as WorkID, DataStatu, ajzyId, Swfkresult or Qzzyid. The
                // row count of this statement is not examined.
                tool.Execute(data, sql, info);
            }
            // "1" is the success marker that withBank and the D01/D03 overloads compare against
            // before reading contacts.
            return "1";
        }

        /// <summary>买卖双方的手机、邮箱与贷款银行</summary>
        static DataRow customers(int workId, string data)
        {
            // Taking Rows[0] directly means a workid with no aftersale row raises an index
            // exception instead of returning null.
            return tool.Query(data, "SELECT qfkhphone, kfkhphone, qfkhmail, kfkhmail, bankname FROM aftersale WHERE workid = @workId", new { workId }).Rows[0];
        }

        public static string afterSaleSubmit(AfterSaleSubmitA01Model info, string data)
        {
            // A01 closes its step and then stamps jstime on the case.
            return finish("A01", info, "UPDATE aftersale SET jstime = now() WHERE workid = @WorkID", data);
        }

        public static string afterSaleSubmit(AfterSaleSubmitA02Model info, string data)
        {
            return finish("A02", info, "UPDATE aftersale SET finishtime = now() WHERE workid = @WorkID", data);
        }

        public static string afterSaleSubmit(AfterSaleSubmitA03Model info, string data)
        {
            // A03 also stores the model's DataStatu value along with datafinishtime.
            return finish("A03", info, "UPDATE aftersale SET datastatu = @DataStatu, datafinishtime = now() WHERE workid = @WorkID", data);
        }

        public static string afterSaleSubmit(AfterSaleSubmitA04Model info, string data)
        {
            // With a null sql, A04 only closes the step row and changes nothing on the case.
            return finish("A04", info, null, data);
        }

        public static string afterSaleSubmit(AfterSaleSubmitA05Model info, string data)
        {
            return finish("A05", info, "UPDATE aftersale SET zjfinishtime = now() WHERE workid = @WorkID", data);
        }

        public static string afterSaleSubmit(AfterSaleSubmitA06Model info, string data)
        {
            return finish("A06", info, "UPDATE aftersale SET jjfinishtime = now() WHERE workid = @WorkID", data);
        }

        /// <summary>银行审批通过；成功时给出买方（kfkh）、卖方（qfkh）的手机</summary>
        public static string afterSaleSubmit(AfterSaleSubmitA07Model info, out string kfkhMess, out string qfkhMess, string data)
        {
            string bankName;
            // The out parameters are passed by name, so kfkhMess still receives the buyer phone
            // even though withBank lists the seller first. A07 also records the model's ajzyId on
            // the case, and the bank name read by withBank is discarded.
            return withBank("A07", info, "UPDATE aftersale SET zstime = now(), ajzyid = @ajzyId WHERE workid = @WorkID", out qfkhMess, out kfkhMess, out bankName, data);
        }

        public static string afterSaleSubmit(AfterSaleSubmitA08Model info, string data)
        {
            return finish("A08", info, "UPDATE aftersale SET qdyhttime = now() WHERE workid = @WorkID", data);
        }

        public static string afterSaleSubmit(AfterSaleSubmitA09Model info, string data)
        {
            return finish("A09", info, "UPDATE aftersale SET dyzljstime = now() WHERE workid = @WorkID", data);
        }

        public static string afterSaleSubmit(AfterSaleSubmitA10Model info, string data)
        {
            return finish("A10", info, "UPDATE aftersale SET dyzlhyhtime = now() WHERE workid = @WorkID", data);
        }

        /// <summary>银行放款；成功时给出卖方、买方的手机和贷款银行</summary>
        public static string afterSaleSubmit(AfterSaleSubmitA11Model info, out string qfkhMess, out string kfkhMess, out string bankName, string data)
        {
            // A11 returns the loan bank along with both phones once the loan step closes.
            return withBank("A11", info, "UPDATE aftersale SET fktime = now() WHERE workid = @WorkID", out qfkhMess, out kfkhMess, out bankName, data);
        }

        /// <summary>结束步骤；成功时带出卖方、买方的手机和贷款银行</summary>
        static string withBank(string code, AfterSaleSubmitModel info, string sql, out string qfkhMess, out string kfkhMess, out string bankName, string data)
        {
            // All outs start as empty strings, because out parameters must be assigned and callers
            // should see blanks when the step did not close.
            qfkhMess = kfkhMess = bankName = "";
            string str = finish(code, info, sql, data);
            if (str == "1")
            {
                DataRow row = customers(info.WorkID, data);
                // Each column is cast to string, so a NULL value in the database (DBNull) makes
                // the cast throw after the step has already been closed.
                qfkhMess = (string)row["qfkhphone"];
                kfkhMess = (string)row["kfkhphone"];
                bankName = (string)row["bankname"];
            }
            return str;
        }

        public static string afterSaleSubmit(AfterSaleSubmitA12Model info, string data)
        {
            return finish("A12", info, null, data);
        }

        public static string afterSaleSubmit(AfterSaleSubmitB01Model info, string data)
        {
            return finish("B01", info, null, data);
        }

        public static string afterSaleSubmit(AfterSaleSubmitB02Model info, string data)
        {
            return finish("B02", info, null, data);
        }

        public static string afterSaleSubmit(AfterSaleSubmitB03Model info, string data)
        {
            return finish("B03", info, null, data);
        }

        public static string afterSaleSubmit(AfterSaleSubmitC01Model info, string data)
        {
            return finish("C01", info, null, data);
        }

        public static string afterSaleSubmit(AfterSaleSubmitC02Model info, string data)
        {
            return finish("C02", info, "UPDATE aftersale SET zxdydjtime = now() WHERE workid = @WorkID", data);
        }

        /// <summary>税务反馈，定下权证专员；成功时给出买方、卖方的手机</summary>
        public static string afterSaleSubmit(AfterSaleSubmitC03Model info, out string kfkhMess, out string qfkhMess, string data)
        {
            string bankName;
            // C03 stores the tax feedback, with null stored as an empty string, and sets qzzyid
            // from the model. As with A07, the bank name is dropped.
            return withBank("C03", info, "UPDATE aftersale SET swfktime = now(), swfkresult = coalesce(@Swfkresult, ''), qzzyid = @Qzzyid WHERE workid = @WorkID", out qfkhMess, out kfkhMess, out bankName, data);
        }

        /// <summary>取证；成功时给出卖方、买方的手机和贷款银行</summary>
        public static string afterSaleSubmit(AfterSaleSubmitC04Model info, out string qfkhMess, out string kfkhMess, out string bankName, string data)
        {
            return withBank("C04", info, "UPDATE aftersale SET qztime = now() WHERE workid = @WorkID", out qfkhMess, out kfkhMess, out bankName, data);
        }

        public static string afterSaleSubmit(AfterSaleSubmitC05Model info, string data)
        {
            return finish("C05", info, "UPDATE aftersale SET bldydjtime = now() WHERE workid = @WorkID", data);
        }

        public static string afterSaleSubmit(AfterSaleSubmitC06Model info, string data)
        {
            return finish("C06", info, "UPDATE aftersale SET qdyzltime = now() WHERE workid = @WorkID", data);
        }

        public static string afterSaleSubmit(AfterSaleSubmitC07Model info, string data)
        {
            return finish("C07", info, "UPDATE aftersale SET dyzljjtime = now() WHERE workid = @WorkID", data);
        }

        /// <summary>成功时给出卖方、买方的邮箱与手机</summary>
        public static string afterSaleSubmit(AfterSaleSubmitD01Model info, out string qfkhMailMess, out string qfkhSMSMess, out string kfkhMailMess, out string kfkhSMSMess, string data)
        {
            // Here the mail and phone of both parties are read from a single customers row, but
            // only after D01 closes successfully.
            qfkhMailMess = qfkhSMSMess = kfkhMailMess = kfkhSMSMess = "";
            string str = finish("D01", info, null, data);
            if (str == "1")
            {
                DataRow row = customers(info.WorkID, data);
                qfkhMailMess = (string)row["qfkhmail"];
                qfkhSMSMess = (string)row["qfkhphone"];
                kfkhMailMess = (string)row["kfkhmail"];
                kfkhSMSMess = (string)row["kfkhphone"];
            }
            return str;
        }

        public static string afterSaleSubmit(AfterSaleSubmitD02Model info, string data)
        {
            return finish("D02", info, null, data);
        }

        /// <summary>成功时给出买方、卖方的邮箱</summary>
        public static string afterSaleSubmit(AfterSaleSubmitD03Model info, out string kfkhMailMess, out string qfkhMailMess, string data)
        {
            // D03 returns only the two e-mail addresses, under the same success condition.
            kfkhMailMess = qfkhMailMess = "";
            string str = finish("D03", info, null, data);
            if (str == "1")
            {
                DataRow row = customers(info.WorkID, data);
                kfkhMailMess = (string)row["kfkhmail"];
                qfkhMailMess = (string)row["qfkhmail"];
            }
            return str;
        }
    }
}
