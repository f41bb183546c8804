/*
 * Tests VideoController's create, refresh, info and play-auth actions, each test on a house row of
 * its own. NewVideo inserts a house, calls GetConfig with a login token and returns the video id
 * from RequestId. The tests check that the id is stored on the house and reused by later calls.
 * They also check that unknown ids, a bad token and another city's token are refused with code 300
 * or an error message.
 */
using System.Collections.Generic;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    /// <summary>House videos through the VOD SDK stand-in.</summary>
    public class VideoTests
    {
        /// <summary>
        /// Throws if the response has no data object, so a failed call shows up before any field
        /// assertion runs.
        /// </summary>
        static Dictionary<string, object> Data(Dictionary<string, object> r) { return (Dictionary<string, object>)r["data"]; }

        static string NewVideo(string token, out int house)
        {
            // RETURNING yields the new house's id, so no other test touches this house.
            house = (int)Site.Scalar("INSERT INTO house (buildid) VALUES (1) RETURNING houseid");
            var r = Site.Json(Site.Make<VideoController>().GetConfig(token, "6", house.ToString()));
            Assert.Equal(200, r["code"]);
            return (string)Data(r)["RequestId"];
        }

        [Fact]
        public void GetConfigCreatesAVideoOnceAndThenRefreshesIt()
        {
            string token = Site.Token();
            int house;
            string vid = NewVideo(token, out house);
            Assert.Equal(vid, Site.Scalar("SELECT videoid FROM house WHERE houseid = @house", new { house }));
            var again = Site.Json(Site.Make<VideoController>().GetConfig(token, "6", house.ToString()));
            Assert.Equal(200, again["code"]);
            Assert.Equal(vid, Data(again)["RequestId"]);
            Assert.False(string.IsNullOrEmpty((string)Data(again)["UploadAuth"]));
        }

        [Fact]
        public void RefreshConfigGivesANewUploadAuthOrTheError()
        {
            string token = Site.Token();
            int house;
            string vid = NewVideo(token, out house);
            var r = Site.Json(Site.Make<VideoController>().RefreshConfig(token, vid));
            Assert.Equal(vid, Data(r)["RequestId"]);
            Assert.False(string.IsNullOrEmpty((string)Data(r)["UploadAddress"]));
            // The house now points at an id the video service does not know. The refresh fails
            // there, and the service's error code comes back inside info.
            Site.Sql("UPDATE house SET videoid = 'nope' WHERE houseid = @house", new { house });
            var gone = Site.Json(Site.Make<VideoController>().RefreshConfig(token, "nope"));
            Assert.Equal(300, gone["code"]);
            Assert.Contains("InvalidVideo.NotFound", (string)gone["info"]);
        }

        [Fact]
        public void RefreshConfigRefusesAVideoOfAnotherCity()
        {
            int house;
            string vid = NewVideo(Site.Token(), out house);
            // This second login uses City with remy replaced by cdremy, giving a token for another
            // city. The video made under the first city is then reported as missing.
            var login = Site.Json(Site.Make<SettingController>().Login("100001", "abc123", "", Site.City.Replace("remy", "cdremy"), Site.Img, "img"));
            var r = Site.Json(Site.Make<VideoController>().RefreshConfig((string)Data(login)["Token"], vid));
            Assert.Equal(300, r["code"]);
            Assert.Equal("视频不存在", r["info"]);
        }

        [Fact]
        public void VideoInfoAndPlayAuth()
        {
            string token = Site.Token();
            int house;
            string vid = NewVideo(token, out house);
            var info = Site.Json(Site.Make<VideoController>().GetVideoInfo(token, vid));
            Assert.Equal(200, info["code"]);
            // A video that was created but never uploaded reports Uploading.
            Assert.Equal("Uploading", Data(info)["Status"]);
            var play = Site.Json(Site.Make<VideoController>().GetPlayAuth(token, vid));
            Assert.Equal(200, play["code"]);
            Assert.Equal("this is a sample title", Data(play)["Title"]);
            Assert.False(string.IsNullOrEmpty((string)Data(play)["PlayAuth"]));
        }

        [Fact]
        public void ABadTokenOrAnUnknownVideoIsRefused()
        {
            Assert.Equal("登录数据有误", Site.Json(Site.Make<VideoController>().GetPlayAuth("bad", "x"))["info"]);
            Assert.Equal(300, Site.Json(Site.Make<VideoController>().GetVideoInfo(Site.Token(), "nope"))["code"]);
        }
    }
}
