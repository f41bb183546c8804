/*
 * Builds the URL route table: requests for .axd handlers are ignored, then named routes send URL
 * prefixes to fixed controllers. Routes are tried in the order they are added and the first match
 * wins. Each underscore-joined pattern therefore sits above the generic {action}/{id} route for
 * the same prefix. Moving one lower would let the generic route take its URLs, with the joined
 * values read as the action or the id.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace EvneTix
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Keeps requests for .axd resources out of MVC, so their own handlers serve them.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");


            // Must come before both aio routes below, or "aio/house/12_3" would match aio123 with
            // action house and id "12_3".
            routes.MapRoute(
              name: "aiohouse",
              url: "aio/house/{emplid}_{did}",
              defaults: new { controller = "aio", action = "house", emplid = UrlParameter.Optional, did = UrlParameter.Optional }
          );

            // One segment holding an underscore, such as "aio/12_3", gives emplid 12 and did 3;
            // without this route, aio123 would treat "12_3" as the action name.
            routes.MapRoute(
              name: "aio",
              url: "aio/{emplid}_{did}/",
              defaults: new { controller = "aio", action = "index", emplid = UrlParameter.Optional, did = UrlParameter.Optional }
          );

            // For "lcxy/detail/4_9" this gives cid 4 and nowid 9; a detail URL with no underscore
            // falls through to the lcxy route, with the whole segment as id.
            routes.MapRoute(
              name: "lcxy2",
              url: "lcxy/detail/{cid}_{nowid}",
              defaults: new { controller = "lcxy", action = "detail", cid = UrlParameter.Optional, nowid = UrlParameter.Optional }
          );

            // Routing splits a combined segment at its last underscore, so "rotate/a_b_90" gives
            // filename "a_b" and rotate "90".
            routes.MapRoute(
              name: "rotate",
              url: "rotate/{filename}_{rotate}",
              defaults: new { controller = "rotate", action = "index", filename = UrlParameter.Optional, rotate = UrlParameter.Optional }
          );

            routes.MapRoute(
              name: "A01",
              url: "aftersale/xdetail/{id}_{code}_{contid}",
              defaults: new { controller = "aftersale", action = "xdetail", id = UrlParameter.Optional, id2 = UrlParameter.Optional, id3 = UrlParameter.Optional }
          );
            routes.MapRoute(
              name: "3",
              url: "aftersale/detail/{workId}_{kind}",
              defaults: new { controller = "aftersale", action = "detail", workId = UrlParameter.Optional, kind = UrlParameter.Optional, id3 = UrlParameter.Optional }
          );
            // All five values come from one segment split at four underscores; a URL with fewer
            // underscores does not match and falls through to the process route.
            routes.MapRoute(
              name: "2",
              url: "process/detail/{workId}_{kind}_{proceNewsId}_{task}_{link}",
              defaults: new { controller = "process", action = "detail", workId = UrlParameter.Optional, kind = UrlParameter.Optional, proceNewsId = UrlParameter.Optional, task = UrlParameter.Optional, link = UrlParameter.Optional }
          );
            // Each generic prefix route from here on fixes the controller and reads the action and
            // an optional id from the URL, using Index when the action is left out.
            routes.MapRoute(
              name: "lcxy",
              url: "lcxy/{action}/{id}",
              defaults: new { controller = "lcxy", action = "Index", id = UrlParameter.Optional }
          );
            routes.MapRoute(
              name: "AfterSale",
              url: "AfterSale/{action}/{id}",
              defaults: new { controller = "aftersale", action = "Index", id = UrlParameter.Optional }
          );
            routes.MapRoute(
              name: "hy",
              url: "hy/{action}/{id}",
              defaults: new { controller = "hy", action = "Index", id = UrlParameter.Optional }
          );
            routes.MapRoute(
              name: "work",
              url: "work/{action}/{id}",
              defaults: new { controller = "work", action = "Index", id = UrlParameter.Optional }
          );
            routes.MapRoute(
              name: "managerwork",
              url: "managerwork/{action}/{id}",
              defaults: new { controller = "managerwork", action = "Index", id = UrlParameter.Optional }
          );
            routes.MapRoute(
             name: "process",
             url: "process/{action}/{id}",
             defaults: new { controller = "process", action = "Index", id = UrlParameter.Optional }
         );
            routes.MapRoute(
              name: "myscore",
              url: "myscore/{action}/{id}",
              defaults: new { controller = "myscore", action = "Index", id = UrlParameter.Optional }
          );
            routes.MapRoute(
            name: "notice",
             url: "notice/{action}/{id}",
                   defaults: new { controller = "notice", action = "Index", id = UrlParameter.Optional }
         );
            routes.MapRoute(
            name: "error",
             url: "error/{action}/{id}",
                   defaults: new { controller = "error", action = "Index", id = UrlParameter.Optional }
         );
            routes.MapRoute(
            name: "123",
             url: "help/{action}/{id}",
                   defaults: new { controller = "help", action = "Index", id = UrlParameter.Optional }
         );
            routes.MapRoute(
            name: "1123",
             url: "employee/{action}/{id}",
                   defaults: new { controller = "employee", action = "Index", id = UrlParameter.Optional }
         );
            routes.MapRoute(
            name: "11123",
             url: "entrust/{action}/{id}",
                   defaults: new { controller = "entrust", action = "Index", id = UrlParameter.Optional }
         );
            routes.MapRoute(
            name: "1112323",
             url: "h5/{action}/{id}",
                   defaults: new { controller = "h5", action = "Index", id = UrlParameter.Optional }
         );
            routes.MapRoute(
            name: "11123231",
             url: "managerorigin/{action}/{id}",
                   defaults: new { controller = "managerorigin", action = "Index", id = UrlParameter.Optional }
         );
            // Sits after the aio underscore routes, so it only receives aio URLs that those
            // patterns reject.
            routes.MapRoute(
            name: "aio123",
             url: "aio/{action}/{id}",
                   defaults: new { controller = "aio", action = "Index", id = UrlParameter.Optional }
         );
            // The catch-all only serves URLs under "evnetix/", so the site root matches none of
            // these routes.
            routes.MapRoute(
                name: "Default",
                url: "evnetix/{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );

        }
    }
}
