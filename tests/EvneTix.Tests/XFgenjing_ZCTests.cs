/*
 * Calls SearchNewFang with a login token and checks the first row found for a building, unit and
 * room. The area and district fields hold joined names, and HouseID is -1. An unknown building
 * gives the failure message, and a bad token gives the login error.
 */
using System.Collections;
using System.Collections.Generic;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    public class XFgenjing_ZCTests
    {
        [Fact]
        public void SearchNewFangFindsRoomsOfTheBuilding()
        {
            string token = Site.Token();
            var r = Site.Json(Site.Make<XFgenjing_ZCController>().SearchNewFang(token, "示例", "101", "1栋", "1单元"));
            var row = (Dictionary<string, object>)((ArrayList)r["data"])[0];
            Assert.Equal("城区-中心-示例花园", row["BuiltArea"]);
            Assert.Equal("1栋/1单元/101", row["DistrictName"]);
            Assert.Equal(-1, row["HouseID"]);
            Assert.Equal("操作失败", Site.Json(Site.Make<XFgenjing_ZCController>().SearchNewFang(token, "没有的楼盘", "", "", ""))["info"]);
            Assert.Equal("登录数据有误", Site.Json(Site.Make<XFgenjing_ZCController>().SearchNewFang("bad", "", "", "", ""))["info"]);
        }
    }
}
