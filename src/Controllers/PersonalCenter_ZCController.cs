/*
 * Serves six POST actions for a personal-center client, each returning JSON built by
 * PlatformApi.getReturnDataInfo with 200 on success and 100 otherwise. Every action runs the same
 * gate first: if SettingController.isStop is not "0" the request is refused with flag -3;
 * otherwise the token is turned into an Employee by tool.deSerializerModel, and any exception
 * there sets flag -1. Only with flag 0 does an action reach its data layer (Common, DOCDAL,
 * CustGJRenwuDAL, NoticeDAL), passing _user.data so each call works against the user's own company
 * data. Results are reshaped in the controller before serialization, such as null strings blanked,
 * placeholder dates cleared or file URLs encoded.
 */
using ApiModel;
using GJL.APP.Compoent;
using GJL.APP.DBUtility;
using tool = GJL.APP.Compoent.tool;
using GJL.APP.Domain;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Configuration;
using System.IO;
using Microsoft.Net.Helper;


namespace EvneTix.Controllers
{
    /// <summary>
    /// Holds no fields; all per-request state comes from the token, so actions share nothing but
    /// the static SettingController.isStop switch.
    /// </summary>
    public class PersonalCenter_ZCController : Controller
    {
        /// <summary>
        /// Lists the user's houses from Common.GetMySC, fills in each house's detail route and,
        /// when the company setting read into zt is "1", a per-house isCanSK state taken from
        /// Common.RobSKNew.
        /// </summary>
        [HttpPost]
        public ActionResult GetMySC(string token)
        {
            int flag = 0;
            Employee _user = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    _user = tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }
            if (flag == 0)
            {
                IList<RobSkHouse> sc_house = new List<RobSkHouse>();

                // _user.data is URL-decoded and parsed as JSON into City; the same raw _user.data
                // is also passed to every data call below.
                City city = new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<City>(System.Web.HttpUtility.UrlDecode(_user.data));
                string scjsq = "24";
                // The company parameter read here becomes scjsq, which GetMySC receives as its
                // second argument.
                scjsq = CommonDAL.GetCompanyParameterInfo("首勘倒计时", _user.data);
                string zt = "2";
                zt = CommonDAL.getCompanyInfo("首勘认证", _user.data);
                // The last GetMySC argument is 2 when either the parsed city database (compared
                // upper-cased) or the user's dbname equals FZREMY, and 1 otherwise.
                if (city.database.ToUpper() == "FZREMY" || _user.dbname == "FZREMY")
                {
                    sc_house = Common.GetMySC(_user.EmplID, scjsq, _user.data, 2);
                }
                else
                {
                    sc_house = Common.GetMySC(_user.EmplID, scjsq, _user.data, 1);
                }
                for (int i = 0; i < sc_house.Count; i++)
                {
                    // Null BuildID, DutyName and maxPage become empty strings so the JSON carries
                    // "" instead of null.
                    if (sc_house[i].BuildID == null)
                    {
                        sc_house[i].BuildID = "";
                    }
                    if (sc_house[i].DutyName == null)
                    {
                        sc_house[i].DutyName = "";
                    }
                    if (sc_house[i].maxPage == null)
                    {
                        sc_house[i].maxPage = "";
                    }
                    // maxPage is overwritten on every house with a route chosen by price unit: a
                    // PriceDW of 万 selects FangDeatil, any other unit selects FangDetailRent.
                    if (sc_house[i].PriceDW.ToString() == "万")
                    {
                        sc_house[i].maxPage = "/PersonalCenter_ZC/FangDeatil";
                    }
                    else
                    {
                        sc_house[i].maxPage = "/PersonalCenter_ZC/FangDetailRent";
                    }
                    if (zt == "1")
                    {
                        SkHelperNew helper = new SkHelperNew();
                       
                        // RobSKNew is called once per house with 0 as its third argument, so a
                        // list of n houses makes n extra data calls when zt is "1".
                        helper = Common.RobSKNew(_user.EmplID, sc_house[i].HouseID.ToString(), 0, _user.data);
                        // num maps to isCanSK as: -2 or -6 gives 2, -3 gives 3, -4 or -5 gives 1,
                        // 0 gives 0. Other negative values and any positive num leave isCanSK as
                        // GetMySC set it.
                        if (helper.num <= 0)
                        {
                            if (helper.num == -2)
                            {
                                sc_house[i].isCanSK = 2;
                            }
                            else if (helper.num == -3)
                            {
                                sc_house[i].isCanSK = 3;
                            }
                            else if (helper.num == -5 || helper.num == -4)
                            {
                                sc_house[i].isCanSK = 1;
                            }
                            else if (helper.num == -6)
                            {
                                sc_house[i].isCanSK = 2;
                            }
                            else if(helper.num == 0)
                            {
                                sc_house[i].isCanSK = 0;
                            }

                        }
                    }
                }
                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", sc_house));
            }
            else if (flag == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }


        /// <summary>
        /// Clears the user's records through Common.ClearAll, keyed by the user's EmplID.
        /// </summary>
        [HttpPost]
        public ActionResult ClearAll(string token)
        {
            int flag = 0;
            Employee _user = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    _user = tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }
            if (flag == 0)
            {
                int n = Common.ClearAll(_user.EmplID, _user.data);
                // Success needs at least one affected row; a result of 0 or below, including an
                // empty list to clear, is reported with the network-trouble message.
                if (n > 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "清空成功", ""));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "当前网络环境差，请稍后再试！", ""));
                }

            }
            else if (flag == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }


        /// <summary>
        /// Pages work summaries for a date range: kind selects personal or team lists and nowpage
        /// the page, with a page size of 20.
        /// </summary>
        [HttpPost]
        public ActionResult Summary(string token, string begintime = "", string endtime = "", string kind = "1", string nowpage = "1")
        {
            int flag = 0;
            Employee _user = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    _user = tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }
            if (flag == 0)
            {
                int total;
                IList<TeamDOCModel> TDocList;
                int emplid = 0;
                // With kind "2" the employee filter passed to loadDocList is 0, while the user's
                // own EmplID is still passed in its separate argument; any other kind filters by
                // the user.
                if (kind != "2")
                {
                    emplid = _user.EmplID;
                }

                // kind and nowpage go through Convert.ToInt32, which throws FormatException on
                // non-numeric text, and this call sits outside the token try block. total and
                // TDocList come back as out values together with the returned DocList.
                IList<SelfDOCModel> DocList = DOCDAL.loadDocList(System.Convert.ToInt32(kind), emplid, begintime, endtime, _user.DeptID, _user.EmplID, 0, 20, System.Convert.ToInt32(nowpage), out total, out TDocList, _user.data);


                object tempDocList;
                // Only kind "1" returns the personal DocList; every other kind returns the team
                // list TDocList. For example, kind "3" filters by the user's EmplID yet answers
                // with TDocList.
                if (kind == "1")
                {
                    for (int i = 0; i < DocList.Count; i++)
                    {
                        // A YCeateTime of "1900.01.01" is cleared to "" in either list, so such
                        // records show no date to the client.
                        if (DocList[i].YCeateTime == "1900.01.01")
                        {
                            DocList[i].YCeateTime = "";
                        }
                    }
                    tempDocList = DocList;
                }
                else
                {
                    for (int i = 0; i < TDocList.Count; i++)
                    {
                        if (TDocList[i].YCeateTime == "1900.01.01")
                        {
                            TDocList[i].YCeateTime = "";
                        }
                    }
                    tempDocList = TDocList;
                }
                // The response pairs the total from loadDocList with whichever list was chosen
                // above.
                var datalist = new { Total = total, DocList = tempDocList };
                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", datalist));
            }
            else if (flag == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }


        /// <summary>
        /// Creates or changes a summary through DOCDAL.DocOperate, with operatekind and docid
        /// parsed as integers; docid defaults to "0".
        /// </summary>
        [HttpPost]
        public ActionResult AddSummary(string token, string operatekind, string docid = "0", string ugc =
"", string yelp = "")
        {
            int flag = 0;
            Employee _user = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    _user = tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }
            if (flag == 0)
            {
                // The user's EmplID and EmplName are each passed twice, in two separate argument
                // positions. Non-numeric operatekind or docid throws FormatException here.
                int res = DOCDAL.DocOperate(ugc, _user.EmplID, _user.EmplName, yelp, _user.EmplID, _user.EmplName, System.Convert.ToInt32(operatekind), System.Convert.ToInt32(docid), _user.data);
                // DocOperate's result selects the reply: above 0 is success, -1 means a summary
                // already exists for today, and any other value is reported as bad parameters.
                if (res > 0)
                {
                    return Json(PlatformApi.getReturnDataInfo(200, "添加成功", ""));
                }
                else if (res == -1)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "今天已经写过工作总结啦", ""));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "参数传入有误", ""));
                }
            }
            else if (flag == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }


        /// <summary>
        /// Returns the user's follow-up tasks from CustGJRenwuDAL.getRewuList, copied into
        /// ZCGenjinRenwuModel objects.
        /// </summary>
        [HttpPost]
        public ActionResult GetGenjinList(string token)
        {
            int flag = 0;
            Employee _user = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    _user = tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }
            if (flag == 0)
            {
                IList<GenjinRenwuModel> clist = CustGJRenwuDAL.getRewuList(_user.EmplID,_user.data);

                List<ZCGenjinRenwuModel> _clist = new List<ZCGenjinRenwuModel>();
                // Twelve fields are copied per task, keeping the same order as the source list;
                // the source id is renamed to GJId, and only these copied fields reach the client.
                for (int i = 0; i < clist.Count; i++)
                {
                    ZCGenjinRenwuModel _ZCGenjinRenwuModel = new ZCGenjinRenwuModel();
                    _ZCGenjinRenwuModel.GJId = clist[i].id;
                    _ZCGenjinRenwuModel.RwMode = clist[i].RwMode;
                    _ZCGenjinRenwuModel.Memo = clist[i].Memo;
                    _ZCGenjinRenwuModel.ToTime = clist[i].ToTime;
                    _ZCGenjinRenwuModel.Creater = clist[i].Creater;
                    _ZCGenjinRenwuModel.CreateTime = clist[i].CreateTime;
                    _ZCGenjinRenwuModel.name = clist[i].name;
                    _ZCGenjinRenwuModel.s1 = clist[i].s1;
                    _ZCGenjinRenwuModel.s2 = clist[i].s2;
                    _ZCGenjinRenwuModel.kind = clist[i].kind;
                    _ZCGenjinRenwuModel.dzname = clist[i].dzname;
                    _ZCGenjinRenwuModel.DealType = clist[i].DealType;
                    _clist.Add(_ZCGenjinRenwuModel);
                }
                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", _clist));
            }
            else if (flag == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }


        /// <summary>
        /// Pages the user's notices by nowpage, date range and category; every filter defaults to
        /// null and is passed to getmynotice as given.
        /// </summary>
        [HttpPost]
        public ActionResult Notice(string token, string nowpage = null, string startdate = null, string enddate = null, string category = null)
        {
            int flag = 0;
            Employee _user = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    _user = tool.deSerializerModel(token);
                }
                catch
                {
                    flag = -1;
                }
            }
            else
            {
                flag = -3;
            }
            if (flag == 0)
            {
                string totalrows = null;
                string authorName = null;
                // totalrows and authorName are filled through ref; only authorName is placed in
                // the response.
                IList<NewsInfo> newslist = NoticeDAL.getmynotice(nowpage, startdate, enddate, category, _user.EmplID.ToString(), null, ref totalrows, ref authorName, _user.data);
                string fileName = string.Empty;
                for (int i = 0; i < newslist.Count; i++)
                {
                    // Info is emptied on every notice, so the list is sent without that field's
                    // content.
                    newslist[i].Info = "";
                    if (newslist[i].Category == "文件")
                    {
                        // For notices in the 文件 category, the URL's file name without extension is
                        // URL-encoded in place; String.Replace changes every occurrence of that
                        // name in the URL. For example, "/up/report.pdf" encodes only "report",
                        // leaving the path and ".pdf" as they are.
                        fileName = Path.GetFileNameWithoutExtension(newslist[i].Url);
                        newslist[i].Url = newslist[i].Url.Replace(fileName, Server.UrlEncode(fileName));
                    }
                }
                // The reply pairs authorName from getmynotice with the adjusted notice list.
                var datalist = new { AuthorName = authorName, NewsList = newslist };
                return Json(PlatformApi.getReturnDataInfo(200, "查询成功", datalist));
            }
            else if (flag == -1)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
            }
            else if (flag == -3)
            {
                return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
            }
            else
            {
                return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
            }
        }


    }
}
