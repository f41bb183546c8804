/*
 * Lookup actions that build pick lists of areas, districts, metro lines and buildings for a
 * client. Every action first applies the same gate: the global SettingController.isStop must be
 * "0" and the token must deserialize into an Employee. Otherwise the response is code 300 with a
 * message chosen by the flag (-1 or -3). On success, data from CommonDAL is reshaped into a
 * Hashtable with code, msg and data keys, which MVC serializes to JSON. GetArea and GetQuyu_ZC
 * nest the data as Group → ChildList → ChildName, with an "不限" entry at the head of every level.
 * AreaDistrictList and GetNewHouselist return flat projections and turn DAL exceptions into code
 * 300 messages.
 */
using ApiModel;
using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Mvc;

namespace EvneTix.Controllers
{
    /// <summary>
    /// Holds no fields; each action builds its own Hashtable and reads em.data from the
    /// deserialized token for every DAL call.
    /// </summary>
    public class CommonController : Controller
    {
        /// <summary>
        /// Returns two Groups: the first built from areas (AreaName → DistrictName), the second
        /// from metro lines (LineName → StoName). citycode plays no part in the query; GetAreaInfo
        /// receives 0 and em.data.
        /// </summary>
        [HttpPost]
        /// <summary>
        /// 获取区域板块列表
        /// </summary>
        /// <param name="citycode"></param>
        /// <returns></returns>
        public ActionResult GetArea(string citycode, string token)
        {
            int flags = 0;
            Employee em = new Employee();
            if (SettingController.isStop == "0")
            {
                //token序列化
                try
                {
                    em = tool.deSerializerModel(token);
                }
                catch
                {
                    flags = -1;
                }
            }
            else
            {
                //程序升级中
                flags = -3;
            }
            // Response envelope with code 200 or 300, msg and data; kept as a Hashtable so the
            // same keys serialize as plain JSON properties.
            Hashtable ht = new Hashtable();
            IList<AreaModel> arealist;
            IList<MetroModel> metrolist;
            if (flags == 0)
            {
                //到访区域
                CommonDAL.GetAreaInfo(0, em.data, out arealist, out metrolist);
                // areaList ends up with exactly two Groups, area first, metro second; a client
                // reading them by position depends on this order.
                List<Group> areaList = new List<Group>();
                List<ChildList> groupList = new List<ChildList>();
                Group group = new Group();
                group.grouplist = groupList;
                ChildList childList = new ChildList();
                childList.groupname = "不限";
                childList.childlist.Add(new ChildName
                {
                    childname = "不限"
                });
                // The first ChildList of each Group is a lone "不限" group with a single "不限" child,
                // so the client always has an "any" choice even when the DAL returns nothing.
                groupList.Add(childList);
                // One ChildList per distinct AreaName. Each one starts with its own "不限" child,
                // followed by every district whose AreaName matches. Example: rows
                // (A,d1),(A,d2),(B,d3) give A:[不限,d1,d2] and B:[不限,d3].
                foreach (string m in arealist.Select(m => m.AreaName).Distinct())
                {
                    ChildList childList2 = new ChildList();
                    childList2.groupname = m;
                    childList2.childlist.Add(new ChildName
                    {
                        childname = "不限"
                    });
                    // Rescans the whole arealist for each distinct name, so the cost grows with
                    // names times rows.
                    foreach (AreaModel item in arealist.Where(item => item.AreaName == m))
                    {
                        childList2.childlist.Add(new ChildName
                        {
                            childname = item.DistrictName
                        });
                    }
                    groupList.Add(childList2);
                }
                areaList.Add(group);

                // Builds the metro Group the same way, grouping stations (StoName) under their
                // LineName.
                List<ChildList> groupList2 = new List<ChildList>();
                Group group2 = new Group();
                group2.grouplist = groupList2;
                ChildList childList3 = new ChildList();
                childList3.groupname = "不限";
                childList3.childlist.Add(new ChildName
                {
                    childname = "不限"
                });
                groupList2.Add(childList3);
                foreach (string m in metrolist.Select(m => m.LineName).Distinct())
                {
                    ChildList childList4 = new ChildList();
                    childList4.groupname = m;
                    childList4.childlist.Add(new ChildName
                    {
                        childname = "不限"
                    });
                    foreach (MetroModel item in metrolist.Where(item => item.LineName == m))
                    {
                        childList4.childlist.Add(new ChildName
                        {
                            childname = item.StoName
                        });
                    }
                    groupList2.Add(childList4);
                }
                areaList.Add(group2);

                // Replaces null child names with "" so every childname serializes as a string; the
                // "不限" entries are never null, so only DAL values are affected.
                foreach (var item in areaList)
                {
                    foreach (var item1 in item.grouplist)
                    {
                        foreach (var item2 in item1.childlist)
                        {
                            if (null == item2.childname)
                            {
                                item2.childname = "";
                            }
                        }
                    }
                }
                ht["code"] = 200;
                ht["msg"] = "查询成功";
                ht["data"] = areaList;
            }
            else
            {
                // flags can only be -1 or -3 here, so one of the two messages is always set.
                ht["code"] = 300;
                if (-1 == flags)
                {
                    ht["msg"] = "身份验证失效";
                }
                else if (-3 == flags)
                {
                    ht["msg"] = "系统升级中，请稍后重试";
                }
                ht["data"] = "";
            }
            // AllowGet lets MVC write the JSON even for a GET request, although [HttpPost] already
            // restricts which requests reach the action.
            return Json(ht, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// A cut-down GetArea: it asks GetAreaInfo with 1 instead of 0 and returns only the area
        /// Group. It does not apply the null-to-"" pass on child names.
        /// </summary>
        [HttpPost]
        /// <summary>
        /// 获取区域专用
        /// </summary>
        /// <param name="citycode"></param>
        /// <returns></returns>
        public ActionResult GetQuyu_ZC(string citycode, string token)
        {
            int flags = 0;
            Employee em = new Employee();
            if (SettingController.isStop == "0")
            {
                //token序列化
                try
                {
                    em = tool.deSerializerModel(token);
                }
                catch
                {
                    flags = -1;
                }
            }
            else
            {
                //程序升级中
                flags = -3;
            }
            Hashtable ht = new Hashtable();
            IList<AreaModel> arealist;
            IList<MetroModel> metrolist;
            if (flags == 0)
            {
                //到访区域
                CommonDAL.GetAreaInfo(1, em.data, out arealist, out metrolist);
                // areaList holds one Group here, so the client gets a single-element array.
                List<Group> areaList = new List<Group>();
                List<ChildList> groupList = new List<ChildList>();
                Group group = new Group();
                group.grouplist = groupList;
                ChildList childList = new ChildList();
                childList.groupname = "不限";
                childList.childlist.Add(new ChildName
                {
                    childname = "不限"
                });
                groupList.Add(childList);
                foreach (string m in arealist.Select(m => m.AreaName).Distinct())
                {
                    ChildList childList2 = new ChildList();
                    childList2.groupname = m;
                    childList2.childlist.Add(new ChildName
                    {
                        childname = "不限"
                    });
                    foreach (AreaModel item in arealist.Where(item => item.AreaName == m))
                    {
                        childList2.childlist.Add(new ChildName
                        {
                            childname = item.DistrictName
                        });
                    }
                    groupList.Add(childList2);
                }
                areaList.Add(group);

                // metrolist is filled by GetAreaInfo, but no metro Group is built from it in this
                // action.
                ht["code"] = 200;
                ht["msg"] = "查询成功";
                ht["data"] = areaList;
            }
            else
            {
                ht["code"] = 300;
                if (-1 == flags)
                {
                    ht["msg"] = "身份验证失效";
                }
                else if (-3 == flags)
                {
                    ht["msg"] = "系统升级中，请稍后重试";
                }
                ht["data"] = "";
            }
            return Json(ht, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 获取区域列表
        /// </summary>
        /// <param name="type">1=板块 2=商圈</param>
        /// <param name="pid">查询商圈必传板块ID</param>
        /// <returns></returns>
        public ActionResult AreaDistrictList(int type, string token, int pid = 0)
        {
            // Flat list of either areas or districts. type 1 returns AreaName/AreaID pairs, and
            // any other value returns DistrictName/DistrictID pairs. pid goes to the DAL
            // unchanged, with 0 as its default. This action has no verb attribute.
            int flags = 0;
            Employee em = new Employee();
            if (SettingController.isStop == "0")
            {
                //token序列化
                try
                {
                    em = tool.deSerializerModel(token);
                }
                catch
                {
                    flags = -1;
                }
            }
            else
            {
                //程序升级中
                flags = -3;
            }
            Hashtable ht = new Hashtable();
            // ar is assigned on every path inside the success branch; the failure branch returns
            // early instead, so the final return always has a value.
            ActionResult ar;
            if (flags == 0)
            {
                try
                {
                    // ToList runs the query inside the try, so DAL failures reach the catch below
                    // instead of surfacing during serialization.
                    List<AreaModel> areas = CommonDAL.GetAreaDistrictList(type, em.data, pid).ToList();
                    // Only exactly 1 selects areas; 0, 2 or any other number falls to the district
                    // projection.
                    if (type == 1)
                    {
                        var list = areas.Select(m => new { m.AreaName, m.AreaID }).ToList();
                        ht["code"] = 200;
                        ht["msg"] = "成功";
                        ht["data"] = list;
                        // DenyGet makes MVC refuse to serialize this JSON for a GET request, so
                        // every response from this action is meant for POST.
                        ar = Json(ht, JsonRequestBehavior.DenyGet);
                    }
                    else
                    {
                        var list = areas.Select(m => new { m.DistrictName, m.DistrictID }).ToList();
                        ht["code"] = 200;
                        ht["msg"] = "成功";
                        ht["data"] = list;
                        ar = Json(ht, JsonRequestBehavior.DenyGet);
                    }
                }
                catch (Exception ex)
                {
                    // The exception message is returned as msg with code 300 and an empty data
                    // string, matching the shape of the token failures.
                    ht["code"] = 300;
                    ht["msg"] = ex.Message;
                    ht["data"] = "";
                    ar = Json(ht, JsonRequestBehavior.DenyGet);
                }
            }
            else
            {
                ht["code"] = 300;
                if (-1 == flags)
                {
                    ht["msg"] = "身份验证失效";
                }
                else if (-3 == flags)
                {
                    ht["msg"] = "系统升级中，请稍后重试";
                }
                ht["data"] = "";
                return Json(ht, JsonRequestBehavior.DenyGet);
            }
            return ar;
        }

        /// <summary>
        /// Building list filtered by the bound GlNewHouse model, which is handed to the DAL as-is
        /// together with em.data.
        /// </summary>
        [HttpPost]
        /// <summary>
        /// 获取楼盘常用列表
        /// </summary>
        /// <returns></returns>
        public ActionResult GetNewHouselist(GlNewHouse model, string token)
        {
            int flags = 0;
            Employee em = new Employee();
            if (SettingController.isStop == "0")
            {
                //token序列化
                try
                {
                    em = tool.deSerializerModel(token);
                }
                catch
                {
                    flags = -1;
                }
            }
            else
            {
                //程序升级中
                flags = -3;
            }
            Hashtable ht = new Hashtable();
            ActionResult ar;
            if (flags == 0)
            {
                try
                {
                    var models = CommonDAL.GetNewHouseList(model, em.data);

                    // Projects each row to the fields the client needs. BuildName is the district
                    // name prefixed onto the building name, e.g. "d1" + "Tower" becomes "d1Tower";
                    // a null part concatenates as empty.
                    var list = models.Select(m => new { BuildName = m.DistrictName + m.BuildName, m.AreaName, m.DzName, m.dyname, m.fhname, m.BuildID }).ToList();
                    ht["code"] = 200;
                    ht["msg"] = "成功";
                    ht["data"] = list;
                    ar = Json(ht, JsonRequestBehavior.AllowGet);
                }
                catch (Exception ex)
                {
                    // Exceptions from the DAL or the projection become code 300 with the exception
                    // message, and the response is still sent with AllowGet.
                    ht["code"] = 300;
                    ht["msg"] = ex.Message;
                    ht["data"] = "";
                    ar = Json(ht, JsonRequestBehavior.AllowGet);
                }
            }
            else
            {
                ht["code"] = 300;
                if (-1 == flags)
                {
                    ht["msg"] = "身份验证失效";
                }
                else if (-3 == flags)
                {
                    ht["msg"] = "系统升级中，请稍后重试";
                }
                // On the gate failure path, data carries the submitted token back instead of the
                // empty string used by the other actions.
                ht["data"] = token;
                return Json(ht, JsonRequestBehavior.AllowGet);
            }
            return ar;
        }
    }
}
