using myhome.Helpers;
using System.Web.Mvc;

namespace myhome.Controllers
{
    // Páginas de inicio: la de las cuentas por correo y la de cada rol de Acceso
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            if (Session["Usuarios"] == null) { return RedirectToAction("Index", "Account"); }
            return View();
        }
    }

    public class Home_AdminGralController : Controller
    {
        public ActionResult Index() { return SessionHelper.DatosEntrada() == null ? (ActionResult)RedirectToAction("Index", "Acceso") : View(); }
    }

    public class Home_AdminColController : Controller
    {
        public ActionResult Index() { return SessionHelper.DatosEntrada() == null ? (ActionResult)RedirectToAction("Index", "Acceso") : View(); }
    }

    public class Home_ResidenteController : Controller
    {
        public ActionResult Index() { return SessionHelper.DatosEntrada() == null ? (ActionResult)RedirectToAction("Index", "Acceso") : View(); }
    }

    public class Home_CasetaController : Controller
    {
        public ActionResult Index() { return SessionHelper.DatosEntrada() == null ? (ActionResult)RedirectToAction("Index", "Acceso") : View(); }
    }
}
