/*
 * Registers HandleErrorAttribute globally, so unhandled exceptions from any MVC action can show an
 * error view.
 */
using System.Web;
using System.Web.Mvc;

namespace EvneTix
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }
    }
}
