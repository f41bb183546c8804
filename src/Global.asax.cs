/*
 * Starts the MVC site with a view engine that finds Razor views whatever the letter case of the
 * path. AnyCaseViewEngine lists every .cshtml under Views once, at startup, so a view added later
 * is not found until restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace EvneTix
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);
            RouteConfig.RegisterRoutes(RouteTable.Routes);
            // Clearing first leaves this engine as the only one searched.
            ViewEngines.Engines.Clear();
            ViewEngines.Engines.Add(new AnyCaseViewEngine(HttpRuntime.AppDomainAppPath));
        }
    }

    /// <summary>
    /// Razor views found whatever the letter case of the URL's controller and action: the file
    /// system here is case-sensitive, the views' own names are mixed (A01, applyshow).
    /// </summary>
    public class AnyCaseViewEngine : RazorViewEngine
    {
        readonly Dictionary<string, string> views = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public AnyCaseViewEngine(string root)
        {
            // Trailing slashes are trimmed and one added back, so the Substring below leaves a
            // path such as Views/Home/Index.cshtml.
            root = Path.GetFullPath(root).TrimEnd('/') + "/";
            foreach (string file in Directory.GetFiles(root + "Views", "*.cshtml", SearchOption.AllDirectories))
            {
                string path = "~/" + file.Substring(root.Length);
                views[path] = path;
            }
        }

        string Real(string path)
        {
            string real;
            // Keys compare ignoring case, so ~/views/home/index.cshtml finds the stored
            // ~/Views/Home/Index.cshtml and Razor opens that real-case file; an unknown path
            // passes through unchanged.
            return views.TryGetValue(path, out real) ? real : path;
        }

        protected override bool FileExists(ControllerContext controllerContext, string virtualPath)
        {
            return views.ContainsKey(virtualPath);
        }

        protected override IView CreateView(ControllerContext controllerContext, string viewPath, string masterPath)
        {
            return base.CreateView(controllerContext, Real(viewPath), masterPath);
        }

        protected override IView CreatePartialView(ControllerContext controllerContext, string partialPath)
        {
            return base.CreatePartialView(controllerContext, Real(partialPath));
        }
    }
}
