/*
 * Shapes for the learning academy: category progress, a lesson with its neighbours and answer
 * state, lesson quizzes, exam questions with the learner's answers, exam summaries per category,
 * and trainings awaiting a teacher rating. Progress is carried as two counts, learned out of
 * total, for example HasLearnNum 3 of TopicNum 10. Lessons link to each other by IDs.
 */
namespace GJL.APP.Domain
{
    /// <summary>
    /// 学院分类及本人学习进度
    /// </summary>
    public class LCXYCategoryModel
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public int TopicNum { get; set; }
        public int HasLearnNum { get; set; }
        public int FirstTopicID { get; set; }
    }

    /// <summary>
    /// 一节课程：正文、附件（| 分隔，ContentType 与之一一对应）、前后课程与进度
    /// </summary>
    public class LCXYTopicModel
    {
        public int TopicID { get; set; }
        public string TopicTitle { get; set; }
        public string TopicText { get; set; }
        /// <summary>
        /// Splitting TopicContent and ContentType on | gives two arrays of equal length that are
        /// read by index.
        /// </summary>
        public string TopicContent { get; set; }
        public string ContentType { get; set; }
        public int beforeID { get; set; }
        public int nextID { get; set; }
        /// <summary>
        /// nowIsAnswer and beforeIsAnswer are integers for this lesson and the previous one; a NULL
        /// column reads 0.
        /// </summary>
        public int nowIsAnswer { get; set; }
        public int beforeIsAnswer { get; set; }
        public int hasLearnNum { get; set; }
        public int TopicNum { get; set; }
    }

    /// <summary>
    /// 课程后的小测题
    /// </summary>
    public class TopicTestModel
    {
        public int ID { get; set; }
        public int TopicID { get; set; }
        public string Question { get; set; }
        public string Options { get; set; }
        public string Answer { get; set; }
    }

    /// <summary>
    /// 试题（Options 以 | 分隔），考后带上本人答案
    /// </summary>
    public class ExamModel
    {
        public int ID { get; set; }
        public string Question { get; set; }
        public string Options { get; set; }
        public string Answer { get; set; }
        public int Score { get; set; }
        /// <summary>
        /// For a question not yet answered, when ToModel fills from NULL columns, MyAnswer stays
        /// null and IsRight stays 0.
        /// </summary>
        public string MyAnswer { get; set; }
        public int IsRight { get; set; }
    }

    /// <summary>
    /// 分类的试卷、学习进度与本人最近成绩
    /// </summary>
    public class ExamDataModel
    {
        public int CategoryID { get; set; }
        public string CategoryTitle { get; set; }
        public int BagID { get; set; }
        public string BagTitle { get; set; }
        public int FirstTopicID { get; set; }
        public int TopicNum { get; set; }
        public int HasLearnNum { get; set; }
        /// <summary>
        /// Score is an integer; without a result it reads 0 when the column is NULL.
        /// </summary>
        public int Score { get; set; }
    }

    /// <summary>
    /// 待评价的培训及讲师
    /// </summary>
    public class TeacherModel
    {
        /// <summary>
        /// Identifies the training plan to rate, with its title and teacher name as plain text.
        /// </summary>
        public int PxPlanID { get; set; }
        public string Title { get; set; }
        public string Teacher { get; set; }
    }
}
