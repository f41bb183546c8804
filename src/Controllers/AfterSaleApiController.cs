/*
 * Exposes two POST actions for after-sale records: a list for the current employee, and one
 * record's detail with attachment links and per-step colour flags. Both check
 * SettingController.isStop and the token as the other controllers do. Instead of returning early,
 * they always pass the resulting code to PlatformApi.getReturnData, so a failed login still gets a
 * response with empty data.
 */
using ApiModel;
using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace EvneTix.Controllers
{
    public class AfterSaleApiController : Controller
    {
        [HttpPost]
        public ActionResult getAfterSaleList(string token)
        {
            int code = 0;
            Employee emp = new Employee();
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    code = -1;
                }
            }
            else
            {
                code = -3;
            }
            AfterSaleModel cxmodel = new AfterSaleModel();
            IList<AfterSaleModel> Results = new List<AfterSaleModel>();
            if (code == 0)
            {
                // The list is loaded with a fixed 0 argument. When code is not 0, Results stays
                // the empty list, so total is 0.
                Results = AfterSaleDAL.getAfterSaleList(emp.EmplID, 0, out cxmodel, emp.data);
            }
            return Json(PlatformApi.getReturnData(code, new { total = Results.Count, rows = Results,Success=1 }, ""));
        }

        [HttpPost]
        public ActionResult getAfterSaleDetail(int id,string token)
        {
            int code = 0;
            Employee emp = new Employee();
            if (EvneTix.Controllers.SettingController.isStop == "0")
            {
                try
                {
                    emp = tool.deSerializerModel(token);
                }
                catch
                {
                    code = -1;
                }
            }
            else
            {
                code = -3;
            }
            AfterSaleDetail results = new AfterSaleDetail();
            List<ProcessFJModel> FJList = new List<ProcessFJModel>();
            List<AfterSaleColorModel> ColorList = new List<AfterSaleColorModel>();
            if (code == 0)
            {
                IList<AfterSaleBZ> bzList;
                IList<FJInfo> fjlist;
                // The "main" and 0 arguments are fixed. The two out lists supply the steps and
                // attachments used below.
                results = AfterSaleDAL.getAfterSaleDetail(id, out bzList, out fjlist, "main", 0, emp.data);
                string FTPstr = emp.Ftp;
                // Attachment URLs are an optional "/" plus Ftp, then "/sh/", the record id and the
                // stored file name. For example, Ftp "files", id 42 and Xtwjm "a.jpg" give
                // "/files/sh/42/a.jpg", and an empty Ftp gives "/sh/42/a.jpg".
                if (!string.IsNullOrEmpty(emp.Ftp))
                {
                    FTPstr = "/" + emp.Ftp;
                }
                foreach (var info in fjlist)
                {
                    ProcessFJModel model = new ProcessFJModel();
                    model.FjName = info.Fjmc;
                    model.FjUrl = FTPstr + "/sh/" + id + "/" + info.Xtwjm;
                    FJList.Add(model);
                }
                foreach (AfterSaleBZ model in bzList)
                {
                    AfterSaleColorModel nmodel = new AfterSaleColorModel();
                    nmodel.ProceCode = model.ProceCode;
                    // Colour 2 marks a step that has started but not ended. Colour 1 is set
                    // afterwards for a completed step, so it overrides 2, and other steps keep the
                    // model's default. StartTime and EndTime must not be null, or Length throws.
                    if (model.StartTime.Length > 0 && model.EndTime.Length == 0)
                    {
                        nmodel.Color = 2;
                    }
                    if (model.ProceResult == "完成")
                    {
                        nmodel.Color = 1;
                    }
                    ColorList.Add(nmodel);
                }
            }
            return Json(PlatformApi.getReturnData(code, new { detail = PlatformApi.ConvertNullToEmpty<AfterSaleDetail>(results), FJList = FJList, ColorList = PlatformApi.ConvertNullToEmptyInList<ApiModel.AfterSaleColorModel>(ColorList) }, ""));
        }
    }
}
