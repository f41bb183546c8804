/*
 * Serves two POST actions that return a mail list as JSON for the employee named by a token. Each
 * action first sets a status: -3 when the stop flag is not "0", -1 when the token cannot be
 * deserialized, and 0 otherwise. The list lookup runs only at status 0, and the result is wrapped
 * by PlatformApi.getReturnData together with that status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using GJL.APP.Domain;
using GJL.APP.Compoent;
using ApiModel;
using Microsoft.Net.Helper;
namespace EvneTix.Controllers
{
    public class MailController : Controller
    {
        [HttpPost]
        public ActionResult getMailList(string key, string token)
        {
            int status = 0;
            Employee emp = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    status = -1;
                }
            }
            else {
                status = -3;
            }
            // The list starts empty so that a failed call still reports alllength 0 and an empty
            // list.
            IList<MailModel> list = new List<MailModel>();
            if (status == 0)
            {
               
                list = Common.GetApiMailModelList(key, emp.data);
            }
            return Json(PlatformApi.getReturnData(status, new { alllength = list.Count, list = list ,version=1}, ""));
        }

        [HttpPost]
        public ActionResult getMailList_HZ(string key, string token)
        {
            int status = 0;
            Employee emp = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    status = -1;
                }
            }
            else
            {
                status = -3;
            }
            IList<MailModel_HZ> list = new List<MailModel_HZ>();
            // total is filled by the out parameter only at status 0 and stays 0 otherwise.
            // alllength is the number of rows actually returned.
            int total = 0;
            if (status == 0)
            {

                list = Common.GetApiMailModelList_HZ(key, emp.data, emp.EmplID, out total);
            }
            return Json(PlatformApi.getReturnData(status, new { alllength = list.Count, list = list, version = 1,total=total }, ""));
        }
    }
}
