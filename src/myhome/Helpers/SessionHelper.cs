/*
 * Reads and writes signed-in user data in the ASP.NET session under fixed keys. DatosGlobales must
 * store the Acceso before DatosEntrada can return it.
 */
using myhome.Models;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;

namespace myhome.Helpers
{
    // Datos del usuario firmado, guardados en la sesión
    public static class SessionHelper
    {
        public static Acceso DatosEntrada()
        {
            // The as-cast yields null when the key is unset or holds another type.
            return HttpContext.Current.Session["DatosEntrada"] as Acceso;
        }

        public static void AddUserToSession(string id, bool recordar)
        {
            HttpContext.Current.Session["Usuario"] = id;
            // When recordar is true, the forms-authentication cookie persists across browser
            // sessions.
            FormsAuthentication.SetAuthCookie(id, recordar);
        }

        public static void DatosGlobales(Acceso entrada)
        {
            HttpContext.Current.Session["DatosEntrada"] = entrada;
        }

        public static void ActualizarSession(List<Usuarios> usuario)
        {
            HttpContext.Current.Session["Usuarios"] = usuario;
        }
    }
}
