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

    // La página de inicio de un rol: sólo con sesión
    public abstract class Home_RolController : Controller
    {
        public ActionResult Index() { return SessionHelper.DatosEntrada() == null ? (ActionResult)RedirectToAction("Index", "Acceso") : View(); }
    }

    public class Home_AdminGralController : Home_RolController { }

    public class Home_AdminColController : Home_RolController { }

    public class Home_ResidenteController : Home_RolController { }

    public class Home_CasetaController : Home_RolController { }
}
