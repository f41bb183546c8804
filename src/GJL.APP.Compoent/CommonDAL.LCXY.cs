/*
 * Data access for the learning academy: nested categories, ordered topics, per-employee completion
 * in lcxy_schedule, exams graded from stored answer strings, study time and training ratings.
 * Topics are ordered by sort then id throughout, so the first, previous and next topic and the
 * counts agree. Progress written by addSchedule is what the category, topic and exam queries count
 * back as haslearnnum. SubmitExam grades through examList and stores the answer string, and
 * getWaitExamModel with kind 3 reads that string back through the same examList to show the
 * answers again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GJL.APP.Domain;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 学院：分类、课程、学习进度、考试、学习时长、培训评价
    /// </summary>
    public partial class CommonDAL
    {
        /// <summary>cid 下的分类及本人进度；mainName 为 cid 的名称</summary>
        public static IList<LCXYCategoryModel> getLCXYCategoryList(int emplid, int cid, out string mainName, string data)
        {
            // An unknown category gives an empty mainName rather than null.
            mainName = (string)tool.Scalar(data, "SELECT title FROM lcxy_category WHERE id = @cid", new { cid }) ?? "";
            // For each child category, topicnum counts its topics and haslearnnum counts this
            // employee's completed ones. firsttopicid is the first topic by sort then id, or null
            // when the category has no topics.
            return tool.QueryList<LCXYCategoryModel>(data, @"SELECT c.id, c.title,
                (SELECT count(*) FROM lcxy_topic t WHERE t.categoryid = c.id) AS topicnum,
                (SELECT count(*) FROM lcxy_schedule s WHERE s.categoryid = c.id AND s.emplid = @emplid) AS haslearnnum,
                (SELECT t.id FROM lcxy_topic t WHERE t.categoryid = c.id ORDER BY t.sort, t.id LIMIT 1) AS firsttopicid
                FROM lcxy_category c WHERE c.parentid = @cid ORDER BY c.sort, c.id", new { emplid, cid });
        }

        /// <summary>分类 cid 中的课程 nowid，前后课程与本人进度；list 为课后小测。没有时 TopicTitle 为空</summary>
        public static LCXYTopicModel getLCXYTopicModel(int cid, int emplid, int nowid, out IList<TopicTestModel> list, string data)
        {
            // The quiz list is filled even when the topic query below finds nothing.
            list = tool.QueryList<TopicTestModel>(data, "SELECT id, topicid, question, options, answer FROM lcxy_test WHERE topicid = @nowid ORDER BY id", new { nowid });
            // Topics of cid are numbered rn by sort then id. For nowid at rn 3, beforeid is the rn
            // 2 id and nextid is the rn 4 id, with 0 at either end. beforeisanswer is 1 for the
            // first topic and otherwise counts whether the employee finished the previous topic;
            // nowisanswer does the same for the current one. A nowid outside cid yields no row,
            // and the method then returns an empty model.
            return tool.QueryModel<LCXYTopicModel>(data, @"WITH t AS (SELECT id, title, text, content, contenttype, row_number() OVER (ORDER BY sort, id) AS rn
                    FROM lcxy_topic WHERE categoryid = @cid),
                s AS (SELECT topicid FROM lcxy_schedule WHERE emplid = @emplid AND categoryid = @cid)
                SELECT n.id AS topicid, n.title AS topictitle, n.text AS topictext, n.content AS topiccontent, n.contenttype,
                coalesce((SELECT id FROM t WHERE rn = n.rn - 1), 0) AS beforeid,
                coalesce((SELECT id FROM t WHERE rn = n.rn + 1), 0) AS nextid,
                (SELECT count(*) FROM s WHERE s.topicid = n.id) AS nowisanswer,
                CASE WHEN n.rn = 1 THEN 1 ELSE (SELECT count(*) FROM s JOIN t b ON b.id = s.topicid WHERE b.rn = n.rn - 1) END AS beforeisanswer,
                (SELECT count(*) FROM s) AS haslearnnum, (SELECT count(*) FROM t) AS topicnum
                FROM t n WHERE n.id = @nowid", new { cid, emplid, nowid }) ?? new LCXYTopicModel();
        }

        /// <summary>记下已学完的课程，新记下返回 1</summary>
        public static int addSchedule(int categoryId, int emplid, int deptid, int topicId, string data)
        {
            // The conflict clause on (emplid, topicid) makes a repeated completion do nothing, so
            // haslearnnum counts each topic once per employee.
            return tool.Execute(data, @"INSERT INTO lcxy_schedule (emplid, deptid, categoryid, topicid) VALUES (@emplid, @deptid, @categoryId, @topicId)
                ON CONFLICT (emplid, topicid) DO NOTHING", new { emplid, deptid, categoryId, topicId });
        }

        /// <summary>分类的试卷与本人进度、最近成绩；kind 1 考前，2 考试（list 为试题），3 成绩（list 为试题及本人最近的答案）</summary>
        public static ExamDataModel getWaitExamModel(int cid, int emplid, int kind, out IList<ExamModel> list, string data)
        {
            // score is this employee's latest result for the bag, by highest id. The LEFT JOIN
            // keeps the category even when it has no exam bag, and an unknown cid gives an empty
            // model.
            ExamDataModel model = tool.QueryModel<ExamDataModel>(data, @"SELECT c.id AS categoryid, c.title AS categorytitle, b.id AS bagid, b.title AS bagtitle,
                (SELECT t.id FROM lcxy_topic t WHERE t.categoryid = c.id ORDER BY t.sort, t.id LIMIT 1) AS firsttopicid,
                (SELECT count(*) FROM lcxy_topic t WHERE t.categoryid = c.id) AS topicnum,
                (SELECT count(*) FROM lcxy_schedule s WHERE s.categoryid = c.id AND s.emplid = @emplid) AS haslearnnum,
                (SELECT r.score FROM lcxy_examresult r WHERE r.bagid = b.id AND r.emplid = @emplid ORDER BY r.id DESC LIMIT 1) AS score
                FROM lcxy_category c LEFT JOIN lcxy_exambag b ON b.categoryid = c.id WHERE c.id = @cid", new { cid, emplid }) ?? new ExamDataModel();
            // Kind 1, or any value other than 2 and 3, leaves list empty.
            list = new List<ExamModel>();
            if (kind == 2)
            {
                // Empty content means no answers, so every MyAnswer is empty.
                list = examList(model.BagID, "", data);
            }
            else if (kind == 3)
            {
                // Only the newest submission's content is reused, the same row the score above
                // comes from.
                string content = (string)tool.Scalar(data, "SELECT content FROM lcxy_examresult WHERE bagid = @bagid AND emplid = @emplid ORDER BY id DESC LIMIT 1",
                    new { bagid = model.BagID, emplid }) ?? "";
                list = examList(model.BagID, content, data);
            }
            return model;
        }

        /// <summary>试卷的试题，按答卷（“题号:答案|题号:答案”）判对错</summary>
        static IList<ExamModel> examList(int bagid, string content, string data)
        {
            // Content "12:A|13:B" becomes {"12":"A","13":"B"}. Pieces without exactly one colon
            // are dropped, and a repeated question id makes ToDictionary throw.
            var answers = content.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split(':'))
                .Where(x => x.Length == 2).ToDictionary(x => x[0], x => x[1]);
            var list = tool.QueryList<ExamModel>(data, "SELECT id, question, options, answer, score FROM lcxy_exam WHERE bagid = @bagid ORDER BY id", new { bagid });
            foreach (ExamModel e in list)
            {
                string my;
                // A question with no answer gets an empty MyAnswer. IsRight needs an exact,
                // case-sensitive match with the stored answer.
                e.MyAnswer = answers.TryGetValue(e.ID.ToString(), out my) ? my : "";
                e.IsRight = e.MyAnswer == e.Answer ? 1 : 0;
            }
            return list;
        }

        /// <summary>交卷：判分并记下成绩；返回试题及对错</summary>
        public static IList<ExamModel> SubmitExam(int emplid, int deptid, int categoryId, string examContent, out ExamDataModel examData, int bagId, string bagTitle, string data)
        {
            // Grading uses the bag's current questions; correct answers on questions worth 5 and
            // 10 give a score of 15.
            IList<ExamModel> list = examList(bagId, examContent ?? "", data);
            int score = list.Where(x => x.IsRight == 1).Sum(x => x.Score);
            // Every submission adds a new row, so retakes keep their history and later reads take
            // the highest id.
            tool.Execute(data, @"INSERT INTO lcxy_examresult (emplid, deptid, categoryid, bagid, bagtitle, score, content)
                VALUES (@emplid, @deptid, @categoryId, @bagId, @bagTitle, @score, @content)",
                new { emplid, deptid, categoryId, bagId, bagTitle = bagTitle ?? "", score, content = examContent ?? "" });
            // examData carries only these four fields; the category title and topic counts stay at
            // their defaults.
            examData = new ExamDataModel { CategoryID = categoryId, BagID = bagId, BagTitle = bagTitle, Score = score };
            return list;
        }

        /// <summary>记下学习时长（分钟）</summary>
        public static int addStudyTime(int emplid, int minutes, int deptid, string data)
        {
            // Each call inserts a new row; minutes are not summed here.
            return tool.Execute(data, "INSERT INTO lcxy_studytime (emplid, deptid, minutes) VALUES (@emplid, @deptid, @minutes)", new { emplid, deptid, minutes });
        }

        /// <summary>本人尚未评价的培训及讲师</summary>
        public static IList<TeacherModel> getTeacherList(int emplid, string data)
        {
            // Plans this employee has already rated in lcxy_pxpj are left out, and the newest plan
            // date comes first.
            return tool.QueryList<TeacherModel>(data, @"SELECT p.id AS pxplanid, p.title, p.teacher FROM lcxy_pxplan p
                WHERE NOT EXISTS (SELECT 1 FROM lcxy_pxpj j WHERE j.pxplanid = p.id AND j.emplid = @emplid) ORDER BY p.plandate DESC, p.id", new { emplid });
        }

        /// <summary>培训评价：总分、五项评语与五项得分、意见</summary>
        public static int Exam(int fenshu, string t1, string t2, string t3, string t4, string t5, int n1, int n2, int n3, int n4, int n5, string OpinionsInfo, int pxplanId, int emplid, string data)
        {
            // Null text fields are stored as empty strings; fenshu is stored as given, alongside
            // n1 to n5.
            return tool.Execute(data, @"INSERT INTO lcxy_pxpj (pxplanid, emplid, fenshu, t1, t2, t3, t4, t5, n1, n2, n3, n4, n5, opinions)
                VALUES (@pxplanId, @emplid, @fenshu, @t1, @t2, @t3, @t4, @t5, @n1, @n2, @n3, @n4, @n5, @opinions)",
                new { pxplanId, emplid, fenshu, t1 = t1 ?? "", t2 = t2 ?? "", t3 = t3 ?? "", t4 = t4 ?? "", t5 = t5 ?? "", n1, n2, n3, n4, n5, opinions = OpinionsInfo ?? "" });
        }
    }
}
