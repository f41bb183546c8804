/*
 * Serves the learning pages behind /LCXY: a category tree, topic detail, exams, scores and a
 * teacher list, plus small GET endpoints that record progress, exam answers and study time. Index
 * is the entry point: it can sign the user in from an employee id and token and store that login
 * in the session under "apiInfo". Every other action reads the login back from that session entry
 * and redirects to the error page when it has no employee name. The page actions also redirect
 * while SettingController.isStop is anything other than "0". All data comes from CommonDAL, and
 * the user's data value is passed on each call.
 */
using Microsoft.Net.Helper;
using GJL.APP.Compoent;
using GJL.APP.Domain;
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using System.Text.RegularExpressions;

namespace EvneTix.Controllers
{
    public class LCXYController : Controller
    {
        //
        // GET: /LCXY/

        public ActionResult Index(string emplid,string data)
        {
            var user = new Employee();
            if (string.IsNullOrEmpty(emplid) || string.IsNullOrEmpty(data))
            {
                user = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            }
            else
            {
                user = CommonDAL.getToken(Convert.ToInt32(emplid), data);
            }
            string sError = string.Empty;
            // The stop flag is checked first, so during an upgrade the upgrade message wins even
            // when the login is also invalid.
            if (SettingController.isStop != "0")
            {
                sError = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(user.EmplName))
            {
                sError = "身份验证失效";
            }
            IList<LCXYCategoryModel> list = new List<LCXYCategoryModel>();
            if (string.IsNullOrEmpty(sError))
            {
                // The login is saved only when it came from the token path, so later actions,
                // which read only the session, see this user.
                if (!string.IsNullOrEmpty(emplid) && !string.IsNullOrEmpty(data))
                {
                    PlatformApi.storeLoginInfo<Employee>((int)SendInfo.登录, user, Response, Session, "apiInfo");
                }
                string mainName;
                // Parent id 0 asks for the top level of the category list; Cate passes its own id
                // here to list a sub-level.
                list = CommonDAL.getLCXYCategoryList(user.EmplID, 0, out mainName,user.data);
            }
            else
            {
                // Only Index adds the current path as url on the error redirect; the other actions
                // send the message alone.
                return Redirect("/error/index?str="+sError+"&url="+Request.Url.AbsolutePath);
            }
            ViewBag.list = list;
            //output html message 
            return View();
        }

        //
        // GET: /LCXY/Cate/{cateID}
        public ActionResult Cate(string id, string url)
        {
            int cid;
            if (int.TryParse(id, out cid))
            {
                var user = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
                string sError = string.Empty;
                if (SettingController.isStop != "0")
                {
                    sError = "系统升级中，请稍后重试";
                }
                else if (string.IsNullOrEmpty(user.EmplName))
                {
                    sError = "身份验证失效";
                }
                if (!string.IsNullOrEmpty(sError))
                {
                    return Redirect("/error/index?str=" + sError);
                }
                string mainName;
                // mainName is filled by the DAL and shown with the sub-category list.
                ViewBag.list = CommonDAL.getLCXYCategoryList(user.EmplID, cid, out mainName, user.data);
                ViewBag.mainName = mainName;
                ViewBag.url = url;
                return View();
            }
            else
            {
                return Redirect("/lcxy/");
            }
        }

        //
        // Get: /LCXY/Detail/{cid}/{nowid}
        public ActionResult Detail(string cid, string nowid, string url)
        {
            int icid, inowid;
            if (int.TryParse(cid, out icid) && int.TryParse(nowid, out inowid))
            {
                var user = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
                string sError = string.Empty;
                if (SettingController.isStop != "0")
                {
                    sError = "系统升级中，请稍后重试";
                }
                else if (string.IsNullOrEmpty(user.EmplName))
                {
                    sError = "身份验证失效";
                }
                if (!string.IsNullOrEmpty(sError))
                {
                    return Redirect("/error/index?str=" + sError);
                }
                IList<TopicTestModel> list;
                // Besides the topic, list receives the topic's test items, which decide below
                // whether progress is recorded automatically.
                var model = CommonDAL.getLCXYTopicModel(icid, user.EmplID, inowid, out list, user.data);
                // An empty title is treated as topic not found.
                if (string.IsNullOrEmpty(model.TopicTitle))
                { return Redirect("/lcxy/");}
                // A non-empty Ftp value gets a leading slash so the view can use it as a root
                // path; an empty or null value is passed through as it is.
                if (!string.IsNullOrEmpty(user.Ftp))
                {
                    ViewBag.ftp = "/" + user.Ftp;
                }
                else {
                    ViewBag.ftp = user.Ftp;
                }
                // Progress is written at once only when this topic is not yet answered, has no
                // test items and the topic before it is answered. The model is then updated
                // locally so the view matches the stored state. With nextID 0, the last topic in
                // the category, the learned count is raised by one as well.
                if (model.nowIsAnswer == 0 && list.Count == 0 && model.beforeIsAnswer == 1)
                {
                    CommonDAL.addSchedule(icid, user.EmplID, user.DeptID, model.TopicID,user.data);
                    model.nowIsAnswer = 1;
                    if (model.nextID == 0) { model.hasLearnNum += 1; }
                }
                // TopicContent and ContentType are parallel '|' lists paired by index. Empty
                // entries are dropped, so "a||b" and "1|2" both give two items and still match;
                // unequal counts send the user back to the root.
                var tcontent = model.TopicContent.Split(new char[] { '|' },
                                         StringSplitOptions.RemoveEmptyEntries);
                var ctype = model.ContentType.Split(new char[] { '|' },
                                         StringSplitOptions.RemoveEmptyEntries);
                if (tcontent.Length == ctype.Length)
                {
                    model.TopicContent = "";
                    model.ContentType = "";
                    // Matches a CRLF followed by one or more ASCII or full-width spaces, that is,
                    // an indented new paragraph.
                    string patternfirst = "\r\n[ 　]+";
                    if (Regex.IsMatch(model.TopicText, patternfirst))
                    {
                        model.TopicText = "　　" + model.TopicText.Trim();
                        model.TopicText = Regex.Replace(model.TopicText, patternfirst, "</br>　　");
                    }
                    else
                    {
                        patternfirst = "\r\n";
                        model.TopicText = Regex.Replace(model.TopicText, patternfirst, "</br>");
                    }
                    ViewBag.list = list;
                    ViewBag.TopicContent = tcontent;
                    ViewBag.ContentType = ctype;
                    ViewBag.categoryID = icid;
                    ViewBag.url = url;
                    return View(model);
                }
                else
                {
                    return Redirect("/lcxy/");
                }
            }
            else
            {
                return Redirect("/lcxy/");
            }
        }

        //
        // Get: /LCXY/addSchedule
        public ActionResult addSchedule(int categoryId, int testId)
        {
            var user = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            if (string.IsNullOrEmpty(user.EmplName))
            {
                return Redirect("/error/index?str=身份验证失效");
            }
            var result = CommonDAL.addSchedule(categoryId, user.EmplID, user.DeptID, testId,user.data);
            return Json(result,JsonRequestBehavior.AllowGet);
        }

        //
        // Get: /LCXY/WaitExam/
        public ActionResult waitExam(string id, string url)
        {
            var user = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string sError = string.Empty;
            if (SettingController.isStop != "0")
            {
                sError = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(user.EmplName))
            {
                sError = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(sError))
            {
                return Redirect("/error/index?str=" + sError);
            }
            int cid;
            if (int.TryParse(id, out cid))
            {
                IList<ExamModel> list;
                // The third argument selects what getWaitExamModel returns; this page uses 1, Exam
                // uses 2 and Scores uses 3. The item list is not used here.
                var model = CommonDAL.getWaitExamModel(cid, user.EmplID, 1, out list,user.data);
                ViewBag.cid = cid;
                ViewBag.url = url;
                return View(model);
            }
            else
            {
                return Redirect("/lcxy/");
            }
        }

        //
        // GET: /LCXY/Exam/
        public ActionResult Exam(string id, string url)
        {
            var user = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string sError = string.Empty;
            if (SettingController.isStop != "0")
            {
                sError = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(user.EmplName))
            {
                sError = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(sError))
            {
                return Redirect("/error/index?str=" + sError);
            }
            int cid;
            if (int.TryParse(id, out cid))
            {
                IList<ExamModel> list;
                var model = CommonDAL.getWaitExamModel(cid, user.EmplID, 2, out list,user.data);
                // An empty BagTitle is treated as no exam available, so the user is sent back to
                // the root.
                if (string.IsNullOrEmpty(model.BagTitle))
                { return Redirect("/lcxy/"); }
                ViewBag.list = list;
                ViewBag.cid = cid;
                ViewBag.url = url;
                return View(model);
            }
            else
            {
                return Redirect("/lcxy/");
            }
        }

        //
        // Get: /LCXY/SubmitExam
        public ActionResult SubmitExam(int categoryId, string examContent, int bagId, string bagTitle)
        {
            var user = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            if (string.IsNullOrEmpty(user.EmplName))
            {
                return Redirect("/error/index?str=身份验证失效");
            }
            ExamDataModel examData;
            var list = CommonDAL.SubmitExam(user.EmplID, user.DeptID, categoryId, examContent, out examData, bagId, bagTitle,user.data);
            var result = new { examData = examData, List = list };
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        //
        // GET: /LCXY/Scores/
        public ActionResult Scores(string id, string url)
        {
            var user = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string sError = string.Empty;
            if (SettingController.isStop != "0")
            {
                sError = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(user.EmplName))
            {
                sError = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(sError))
            {
                return Redirect("/error/index?str=" + sError);
            }
            int cid;
            if (int.TryParse(id, out cid))
            {
                IList<ExamModel> list;
                var model = CommonDAL.getWaitExamModel(cid, user.EmplID, 3, out list,user.data);
                // The view needs the category title and first topic id from the model, alongside
                // the score list.
                ViewBag.title = model.CategoryTitle;
                ViewBag.fid = model.FirstTopicID;
                ViewBag.list = list;
                ViewBag.cid = cid;
                ViewBag.url = url;
                return View();
            }
            else
            {
                return Redirect("/lcxy/");
            }
        }

        //
        // Get: /LCXY/addStudyTIme
        public ActionResult addStudyTIme(int minutes)
        {
            var user = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            if (string.IsNullOrEmpty(user.EmplName))
            {
                return Redirect("/error/index?str=身份验证失效");
            }
            var result = CommonDAL.addStudyTime(user.EmplID, minutes, user.DeptID,user.data);
            return Content(result+"");
        }

        //
        // Get: /LCXY/b1
        public ActionResult b1()
        {
            var user = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            string sError = string.Empty;
            if (SettingController.isStop != "0")
            {
                sError = "系统升级中，请稍后重试";
            }
            else if (string.IsNullOrEmpty(user.EmplName))
            {
                sError = "身份验证失效";
            }
            if (!string.IsNullOrEmpty(sError))
            {
                return Redirect("/error/index?str=" + sError);
            }
            // Only the teacher list for the signed-in employee is loaded; no id from the request
            // is used.
            var model = CommonDAL.getTeacherList(user.EmplID,user.data);
            return View(model);
        }

        //
        // Get: /LCXY/b1Exam
        public ActionResult b1Exam(int fenshu,string t1,string t2,string t3,string t4,string t5,int n1,int n2,int n3,int n4,int n5,string OpinionsInfo,int pxplanId)
        {
            var user = PlatformApi.getLoginInfo<Employee>(Request, Session, "apiInfo");
            if (string.IsNullOrEmpty(user.EmplName))
            {
                return Redirect("/error/index?str=身份验证失效");
            }
            var result = CommonDAL.Exam(fenshu,t1,t2,t3,t4,t5, n1, n2, n3, n4, n5, OpinionsInfo, pxplanId, user.EmplID,user.data);
            return Content(result + "");
        }
    }
}
