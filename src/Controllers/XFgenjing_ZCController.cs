/*
 * Searches new-build housing units for an employee identified by a token and returns them as
 * HouseListModel rows. After the isStop and token checks, NewBuildDAL.SearchNewFang runs with the
 * employee's data value and the four name filters. Each hit is flattened into a list row with most
 * fields blanked.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System;

using Microsoft.Net.Helper;

using GJL.APP.Domain;
using GJL.APP.Compoent;

using ApiModel;

namespace EvneTix.Controllers
{
    public class XFgenjing_ZCController : Controller
    {
        #region 搜索 验证新房/置顶

        //搜索新房
        [HttpPost]
        public ActionResult SearchNewFang(string token, string bname, string fhname, string dzname, string dyname, int kind = 1)
        {
            int status = 0;
            Employee user = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    //检查用户TOKEN是否失效
                    user = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    status = -1;
                }
            }
            else
            {
                status = -3;
            }


            if (status == 0)
            {
                IList<NewBuild> result = null;
                try
                {
                    // The filters are passed as bname, dyname, fhname, dzname, which is a
                    // different order from the action's parameters.
                    result = NewBuildDAL.SearchNewFang(user.data, bname, dyname, fhname, dzname);
                }
                catch (Exception)
                {
                    // Any failure in the search is reported as a parameter error with code -1 and
                    // an empty list.
                    return this.Json(PlatformApi.getReturnDataInfo(-1, "参数错误", new List<HouseListModel>()));
                }

                if (result.Count > 0)
                {
                    IList<HouseListModel> res = new List<HouseListModel>();
                    string name = "", title = "";
                    foreach (var item in result)
                    {
                        // For example, area "A", district "B" and build "C" give "A-B-C", which is
                        // stored in BuiltArea; the unit path "Dz/dy/fh" goes into DistrictName.
                        name = item.AreaName + "-" + item.DistrictName + "-" + item.BuildName;
                        title = item.DzName + "/" + item.dyname + "/" + item.fhname;
                        HouseListModel house = new HouseListModel();
                        house.dyname = "";
                        house.fhname = "";
                        house.fang = 0;
                        house.ting = 0;
                        house.Housezx = "";
                        house.Price = "";
                        house.SKInfo = 0;
                        house.Housetz = "";
                        house.isWt = 0;
                        house.isChoose = false;
                        house.dzname = "";
                        house.BuildID = item.BuildID;
                        house.BuildName = item.BuildName;
                        house.BuiltArea = name;
                        house.DistrictName = title;
                        house.HouseNo = item.BuildFhID.ToString();
                        // HouseID is -1 whatever kind is.
                        if (kind == 0)
                        {
                            house.HouseID = -1;
                        }
                        else
                        {
                            house.HouseID = -1;
                        }
                        res.Add(house);
                    }
                    return this.Json(PlatformApi.getReturnDataInfo(200, "操作成功", res));
                }
                else
                {
                    // An empty result still returns code 200, with the "操作失败" message and the
                    // empty list.
                    return this.Json(PlatformApi.getReturnDataInfo(200, "操作失败", result));
                }
            }
            else
            {
                if (status == -1)
                {
                    return this.Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", ""));
                }
                else if (status == -3)
                {
                    return this.Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", ""));
                }
                else
                {
                    return this.Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", ""));
                }
            }
        }
        #endregion

    }
}
