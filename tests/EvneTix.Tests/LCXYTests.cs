/*
 * Tests LCXYController's course flow for a learner logged in through Index. It covers top
 * categories, a category's courses, topic details with their test questions, schedule and
 * study-time records, an exam with its scoring, and teacher evaluation. Learner adds account
 * 120012 if absent, decodes its token into an Employee and calls Index, which puts that Employee
 * into the session the later actions read. Writes made without Index are expected to redirect to
 * the error page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using EvneTix.Controllers;
using GJL.APP.Domain;
using Xunit;

namespace EvneTix.Tests
{
    public class LCXYTests
    {
        /// <summary>A learner of its own (account 120012), logged in through Index.</summary>
        static LCXYController Learner(out Employee emp)
        {
            // The row is inserted only once, so schedule and exam rows from earlier runs stay
            // under the same emplid.
            Site.Sql("INSERT INTO employee (emplacco, emplname, pwd, deptid) VALUES ('120012', '学员', upper(md5('abc123')), 2) ON CONFLICT DO NOTHING");
            string token = Site.Token("120012");
            emp = GJL.APP.Compoent.tool.deSerializerModel(token);
            var lcxy = Site.Make<LCXYController>();
            // The view Index returns is ignored; only the session login it leaves on the
            // controller matters.
            lcxy.Index(emp.EmplID.ToString(), token);
            return lcxy;
        }

        [Fact]
        public void IndexLogsInAndListsTheTopCategories()
        {
            Employee emp;
            var lcxy = Learner(out emp);
            Assert.Contains((IList<LCXYCategoryModel>)lcxy.ViewBag.list, c => c.Title == "新人入门");
            Assert.Equal(emp.EmplID, ((Employee)lcxy.Session["apiInfo"]).EmplID);
            // A token that cannot be decoded redirects to the error page with the
            // authentication-failed message.
            var bad = (RedirectResult)Site.Make<LCXYController>().Index("1", "not a token");
            Assert.StartsWith("/error/index?str=身份验证失效", bad.Url);
        }

        [Fact]
        public void CateListsTheCoursesWithTheirFirstTopic()
        {
            Employee emp;
            var lcxy = Learner(out emp);
            // Category 1 lists one course with two topics, the first being topic 1. A non-numeric
            // id redirects.
            lcxy.Cate("1", "back");
            Assert.Equal("新人入门", (string)lcxy.ViewBag.mainName);
            var course = ((IList<LCXYCategoryModel>)lcxy.ViewBag.list).Single();
            Assert.Equal(2, course.TopicNum);
            Assert.Equal(1, course.FirstTopicID);
            Assert.IsType<RedirectResult>(lcxy.Cate("x", ""));
        }

        [Fact]
        public void DetailMarksATopicWithoutTestsAsLearned()
        {
            Employee emp;
            var lcxy = Learner(out emp);
            // Topic 1 has no tests, so opening it marks it answered (nowIsAnswer 1) and sets
            // nextID to 2. Its content arrives as parallel ContentType and TopicContent arrays,
            // and joining ViewBag.ftp with the first entry gives the image path.
            var topic = (LCXYTopicModel)((ViewResult)lcxy.Detail("2", "1", "")).Model;
            Assert.Equal("认识房源", topic.TopicTitle);
            Assert.Equal(1, topic.nowIsAnswer);
            Assert.Equal(2, topic.nextID);
            Assert.Equal(new[] { "img" }, (string[])lcxy.ViewBag.ContentType);
            Assert.Equal("/img/lcxy/1.jpg", (string)lcxy.ViewBag.ftp + ((string[])lcxy.ViewBag.TopicContent)[0]);
            // Topic 2 has one test question, so it stays unanswered. Topic 99 does not exist and
            // redirects.
            var second = (LCXYTopicModel)((ViewResult)lcxy.Detail("2", "2", "")).Model;
            Assert.Equal(0, second.nowIsAnswer);
            Assert.Single((IList<TopicTestModel>)lcxy.ViewBag.list);
            Assert.IsType<RedirectResult>(lcxy.Detail("2", "99", ""));
        }

        [Fact]
        public void AddScheduleRecordsTheTopicOnce()
        {
            Employee emp;
            var lcxy = Learner(out emp);
            // Deleting first lets the first addSchedule return 1 on reruns; the repeat returns 0.
            Site.Sql("DELETE FROM lcxy_schedule WHERE emplid = @e AND topicid = 2", new { e = emp.EmplID });
            Assert.Equal(1, ((JsonResult)lcxy.addSchedule(2, 2)).Data);
            Assert.Equal(0, ((JsonResult)lcxy.addSchedule(2, 2)).Data);
        }

        [Fact]
        public void ExamPagesThenSubmitAndScores()
        {
            Employee emp;
            var lcxy = Learner(out emp);
            // waitExam shows bag 2's title and Exam lists its two questions, while bag 1
            // redirects.
            Assert.Equal("房源基础考试", ((ExamDataModel)((ViewResult)lcxy.waitExam("2", "")).Model).BagTitle);
            var exam = (ExamDataModel)((ViewResult)lcxy.Exam("2", "")).Model;
            Assert.Equal(2, ((IList<ExamModel>)lcxy.ViewBag.list).Count);
            Assert.IsType<RedirectResult>(lcxy.Exam("1", ""));

            // The answers are id:answer pairs joined by "|". Here the first pair is right and the
            // second wrong, which gives 60 in both the result and lcxy_examresult.
            var result = Site.Json(lcxy.SubmitExam(2, "1:3|2:客户", exam.BagID, exam.BagTitle));
            Assert.Equal(60, ((Dictionary<string, object>)result["examData"])["Score"]);
            Assert.Equal(60, Site.Scalar("SELECT score FROM lcxy_examresult WHERE emplid = @e ORDER BY id DESC LIMIT 1", new { e = emp.EmplID }));

            // Scores replays the answers as MyAnswer and IsRight in question order and sets fid to
            // 1.
            lcxy.Scores("2", "");
            var answers = (IList<ExamModel>)lcxy.ViewBag.list;
            Assert.Equal(new[] { "3", "客户" }, answers.Select(a => a.MyAnswer));
            Assert.Equal(new[] { 1, 0 }, answers.Select(a => a.IsRight));
            Assert.Equal(1, (int)lcxy.ViewBag.fid);
        }

        [Fact]
        public void WritesWithoutALoginGoToTheErrorPage()
        {
            var lcxy = Site.Make<LCXYController>();
            // Without a session login SubmitExam redirects to exactly this URL, and the other
            // writes redirect too.
            Assert.Equal("/error/index?str=身份验证失效", ((RedirectResult)lcxy.SubmitExam(2, "1:3", 1, "房源基础考试")).Url);
            Assert.IsType<RedirectResult>(lcxy.addSchedule(2, 2));
            Assert.IsType<RedirectResult>(lcxy.addStudyTIme(25));
            Assert.IsType<RedirectResult>(lcxy.b1Exam(90, "", "", "", "", "", 0, 0, 0, 0, 0, "", 1));
        }

        [Fact]
        public void StudyTimeIsRecorded()
        {
            Employee emp;
            var lcxy = Learner(out emp);
            // addStudyTIme answers "1" and stores one 25-minute row. count(*) is a bigint, hence
            // 1L.
            Assert.Equal("1", ((ContentResult)lcxy.addStudyTIme(25)).Content);
            Assert.Equal(1L, Site.Scalar("SELECT count(*) FROM lcxy_studytime WHERE emplid = @e AND minutes = 25", new { e = emp.EmplID }));
        }

        [Fact]
        public void TeacherEvaluationLeavesTheList()
        {
            Employee emp;
            var lcxy = Learner(out emp);
            // A new plan appears in b1's teacher list until b1Exam evaluates it and answers "1",
            // after which the plan is gone from the list.
            int plan = (int)Site.Scalar("INSERT INTO lcxy_pxplan (title, teacher) VALUES ('带看技巧', '陈老师') RETURNING id");
            Assert.Contains((IList<TeacherModel>)((ViewResult)lcxy.b1()).Model, t => t.PxPlanID == plan && t.Teacher == "陈老师");
            Assert.Equal("1", ((ContentResult)lcxy.b1Exam(90, "好", "", "", "", "", 5, 4, 0, 0, 0, "再多讲案例", plan)).Content);
            Assert.DoesNotContain((IList<TeacherModel>)((ViewResult)lcxy.b1()).Model, t => t.PxPlanID == plan);
        }
    }
}
