/*
 * Renders the default view for the Privacy action, with no model passed in.
 */
using System.Web.Mvc;
namespace EvneTix.Controllers
{
    public class AboutController : Controller
    {
        // GET: About
        public ActionResult Privacy()
        {
            return View();
        }
    }
}
