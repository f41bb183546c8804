/*
 * Renders the rotate view after decoding the file name ('!' becomes '/', '$' becomes '.') and
 * passes the rotation value through unchanged.
 */
using EvneTix.Models;
using GJL.APP.Domain;
using GJL.APP.Compoent;
using System;
using System.Web;
using System.Web.Mvc;

namespace EvneTix.Controllers
{
    public class RotateController : Controller
    {
        public ActionResult Index(string filename, int rotate)
        {
            // Example: "img!a$jpg" becomes "img/a.jpg".
            ViewBag.filename = filename.Replace('!', '/').Replace('$', '.');
            ViewBag.rotate = rotate;
            return View();
        }
    }
}
