/*
 * Calls the static senders of SettingController after Site.Standin. It then searches Site.Sent for
 * the requests recorded at each path and reads their form fields through Fields. sendSMS and
 * sendSMSData take their arguments as a string array. PushNotifi takes a house id and a price and
 * reads the rest of the house from the database.
 */
using System.Collections.Generic;
using System.Linq;
using EvneTix.Controllers;
using Xunit;

namespace EvneTix.Tests
{
    /// <summary>The SMS and push senders reach the stand-in services.</summary>
    public class SenderTests
    {
        static Dictionary<string, object> Fields(Dictionary<string, object> record) { return (Dictionary<string, object>)record["fields"]; }

        [Fact]
        public void SmsThroughTheAliyunClientArrives()
        {
            Site.Standin();
            // The array holds the text, the phone number and a code, in that order.
            SettingController.sendSMS(new[] { "您的验证码 3141", "13811110001", "SMS_1" });
            Assert.Contains(Site.Sent("/sendsms").Select(Fields), f => (string)f["phone"] == "13811110001" && (string)f["data"] == "您的验证码 3141");
        }

        [Fact]
        public void SmsThroughTheServiceClientArrivesOnlyForAnEmployee()
        {
            Site.Standin();
            // The third entry is the employee id. With "0" nothing is sent, and with "7" the
            // request carries emplID 7.
            SettingController.sendSMSData(new[] { "跟进已审核 5926", "13811110002", "0", "跟进" });
            SettingController.sendSMSData(new[] { "跟进已审核 5927", "13811110002", "7", "跟进" });
            var sent = Site.Sent("/Service1").Select(Fields).Where(f => (string)f["mobile"] == "13811110002").ToList();
            Assert.DoesNotContain(sent, f => (string)f["smsInfo"] == "跟进已审核 5926");
            Assert.Contains(sent, f => (string)f["smsInfo"] == "跟进已审核 5927" && (string)f["emplID"] == "7");
        }

        [Fact]
        public void HousePushCarriesTheHouseFromTheDatabase()
        {
            Site.Standin();
            int house = (int)Site.Scalar("INSERT INTO house (buildid, fang, ting, price) VALUES (1, 2, 1, 880000) RETURNING houseid");
            SettingController.PushNotifi(1, house, 880000m, true, System.Web.HttpUtility.UrlDecode(Site.City));
            var push = Site.Sent("/push/HouseNotifi").Select(Fields).Last(f => (string)f["houseId"] == house.ToString());
            // size is built from fang and ting, here 2 and 1.
            Assert.Equal("2室1厅", push["size"]);
            Assert.Equal("示例花园", push["buildName"]);
            // The price is formatted with the N format of the current culture.
            Assert.Equal(880000m.ToString("N"), push["price"]);
        }
    }
}
