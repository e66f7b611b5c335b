/*
 * Registers routes at startup: .axd handler requests bypass MVC, and an empty path goes to
 * Acceso/Index with an optional id.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace myhome
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Acceso", action = "Index", id = UrlParameter.Optional });
        }
    }
}
