/*
 * Serves the entrust page for a house, sends SMS verification codes, and saves an entrust only
 * when its code matches. Each action turns a database name into a data-source string with
 * ParasEncrypt on a City that carries just that name, and passes it to the DAL calls. checkphone
 * must run before AddEntrust: it records the code and its expiry under the phone with type "6",
 * and AddEntrust reads them back under the same key.
 */
using GJL.APP.Compoent;
using GJL.APP.Domain;
using System;
using System.Threading;
using System.Web;
using System.Web.Mvc;

namespace EvneTix.Controllers
{
    public class EntrustController : Controller
    {
        public ActionResult Index(string emplid, string houseid, int did)
        {
            string companyName;
            // getDataBase maps did to a database name and hands back the company name through the
            // out parameter; the database name both selects the data source and goes to the view
            // as ViewBag.city.
            string citySource = SysLoginDAL.getDataBase(did, out companyName);
            string dbsource = GJL.APP.DBUtility.tool.ParasEncrypt(new GJL.APP.Domain.City { database = citySource, dataSource = "", pwd = "", uid = "" });
            ViewBag.emplid = emplid;
            ViewBag.houseid = houseid;
            ViewBag.city = citySource;
            ViewBag.cityName = string.Format(SettingController.companyFullName, companyName);
            GJL.APP.Domain.FangDetail fangDetail = new GJL.APP.Domain.FangDetail();
            // type goes by ref into SingleFang; when houseid is null or empty it stays 0 and the
            // view gets an empty FangDetail, never null.
            int type = 0;
            if (!string.IsNullOrEmpty(houseid))
            {
                fangDetail = EntrustDAL.SingleFang(houseid, dbsource, ref type);
            }

            ViewBag.companyShortName = CommonDAL.getCompanyInfo("公司名称", dbsource);
            ViewBag.num = type;
            ViewBag.fang = fangDetail;
            return View();
        }

        public ActionResult AddEntrust(GJL.APP.Domain.EntrustInfo eo, string cy)
        {
            string dbsource = GJL.APP.DBUtility.tool.ParasEncrypt(new GJL.APP.Domain.City { database = cy, dataSource = "", pwd = "", uid = "" });
            string errno = "";
            Reguser regsms = new Reguser { phone = eo.entrustphone, type = "6" };
            UserModel ummodel = SMSDAL.informYzm(regsms, dbsource);
            // loginTime holds the expiry that checkphone set ten minutes ahead: a code sent at
            // 09:00 expires at 09:10, so a submission at 09:11 is told to request a code.
            if (ummodel == null || (ummodel != null && ummodel.yzm == null) || Convert.ToDateTime(ummodel.loginTime) < System.DateTime.Now)
            {
                errno = "请点击发送验证码";
            }
            else if (ummodel.yzm != eo.yzm)
            {
                // Once the code is deleted, a retry falls into the first branch, so the user has
                // to request a fresh code.
                errno = "验证码错误";
                //验证码只能试一次
                SMSDAL.deleteYzm(regsms, dbsource);
            }
            if (string.IsNullOrEmpty(errno))
            {
                // An empty string from AddEntrust counts as success; the code is deleted only
                // then, so a failed save can be retried with the same code.
                errno = EntrustDAL.AddEntrust(eo, dbsource);
                if (string.IsNullOrEmpty(errno))
                {
                    SMSDAL.deleteYzm(regsms, dbsource);
                }
            }
            return Json(errno, JsonRequestBehavior.AllowGet);
        }

        public ActionResult EntrustDetail(string id, string dbname)
        {
            // An empty dbname falls back to the database "remy" for the data source, while dbname
            // itself is passed unchanged to EntrustDetail.
            string dbsource = GJL.APP.DBUtility.tool.ParasEncrypt(new GJL.APP.Domain.City { database = string.IsNullOrEmpty(dbname) ? "remy" : dbname, dataSource = "", pwd = "", uid = "" });
            GJL.APP.Domain.EntrustDetail eo = EntrustDAL.EntrustDetail(id, dbname, dbsource);
            ViewBag.eo = eo;
            return View();
        }

        //发送验证码
        public ActionResult checkphone(string phone, string type, string cy,string cityname,string shortName)
        {
            //首先判断是否能查到该手机号的验证码并且验证码是否过期,如果没有查到或者已经过期，需要重新添加验证码，调用短信接口
            string dbsource = GJL.APP.DBUtility.tool.ParasEncrypt(new GJL.APP.Domain.City { database = cy, dataSource = "", pwd = "", uid = "" });
            Reguser regsms = new Reguser();
            regsms.phone = phone;
            regsms.type = "6";
            UserModel ummodel = SMSDAL.informYzm(regsms, dbsource);
            bool isYzm = false;
            string str = "发送成功";
            if (ummodel == null)
            {
                //如果从当前手机号和短信类型中查不到数据，就可以向该号码发送短信
                isYzm = true;
            }
            else
            {
                // An unexpired code is reused and not texted again; only an expired one is deleted
                // and replaced.
                if (Convert.ToDateTime(ummodel.loginTime) < System.DateTime.Now)
                {
                    //先删除过期验证码
                    SMSDAL.deleteYzm(regsms, dbsource);
                    //过期的时候重新生成
                    isYzm = true;
                }
            }
            string yzm;
            if (isYzm)
            {
                ummodel = new UserModel();
                //发送短信
                string time = System.DateTime.Now.AddMinutes(10).ToString("yyyy-MM-dd HH:mm:ss");
                yzm = SMSDAL.GetRandomint(4);
                ummodel.loginTime = time;
                regsms.logintime = time;
                ummodel.yzm = yzm;
                regsms.yzm = yzm;
                SMSDAL.sendyzm(regsms, dbsource);
            }
            else
            {
                yzm = ummodel.yzm;
            }
            string message = "yzm:" + yzm;
            // sendSMS receives the message, phone and template code on its own thread, started
            // only for a new code, so the reply never waits for the text; repeat requests within
            // ten minutes send nothing yet still get "发送成功".
            System.Threading.Thread addthread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(SettingController.sendSMS));
            if (isYzm)
            {
                addthread.Start(new string[] { message, phone, "SMS_TEMPLATE_CODE" });
            }
            return Json(str, JsonRequestBehavior.AllowGet);
        }
	}
}
