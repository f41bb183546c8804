/*
 * Renders the error view, placing the caller-supplied message string in ViewBag.error.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace EvneTix.Controllers
{
    public class ErrorController : Controller
    {
        // GET: /Error/

        public ActionResult Index(string str)
        {
            ViewBag.error = str;
            return View();
        }

    }
}
