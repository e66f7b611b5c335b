/*
 * Login, logout, password change, first-time resident sign-up and e-mail verification for the
 * site. Most methods forward to AccesoDB, ResidenteDB or CorreoDB. Two do extra work here: Salida
 * also ends the ASP.NET session, and Registra_1er_Ingreso encrypts the password and mails a
 * verification link built from the current request.
 */
using Encriptar_DesEncriptar;
using myhome.DataBase;
using myhome.Helpers;
using myhome.Models;
using System.Collections.Generic;
using System.Web;

namespace myhome.BussinesLogic
{
    public class AccesoBL
    {
        public Acceso Valida_Acceso(string usuario, string clave) { return new AccesoDB().Valida_Acceso(usuario, clave); }
        public Acceso Valida_Acceso_Maestro(string usuario, string clave) { return new AccesoDB().Valida_Acceso_Maestro(usuario, clave); }
        public Acceso Datos_Usuario(Acceso entrada) { return new AccesoDB().Datos_Usuario(entrada); }
        // Cierra la sesión del usuario en el Web API y en el sitio
        public bool Salida(Acceso entrada)
        {
            // The Web API call comes first, while the session still exists; if it throws,
            // Session.Abandon is never reached and the site session stays alive.
            bool resultado = new AccesoDB().Salida(entrada);
            HttpContext.Current.Session.Abandon();
            return resultado;
        }
        public bool Cambio_Clave(Acceso entrada, string clave) { return new AccesoDB().Cambio_Clave(entrada, clave); }
    }

    public class ResidenteBL
    {
        // Crea al residente con su clave cifrada y le envía la liga para verificar su correo
        public bool Registra_1er_Ingreso(Acceso entrada, Residente residente)
        {
            // The password is replaced in place on the caller's Residente object, so after this
            // line that object holds the encrypted value.
            residente.Clave_Usuario = new CCryptorEngine().Encriptar(residente.Clave_Usuario);
            string Codigo = new ResidenteDB().Registra_1er_Ingreso(entrada, residente);
            // The code is URL-encoded so it survives as the Code query value; building the link
            // reads HttpContext.Current, which is null outside a request.
            string link = ToolsHelper.UrlOriginal(new HttpRequestWrapper(HttpContext.Current.Request)) + "/Acceso/VerificarCorreo?Code=" + HttpUtility.UrlEncode(Codigo);
            ToolsHelper.SendMail(residente.eMail, "Verifica tu correo", "Para verificar tu correo entra a la siguiente liga: <a href='" + link + "'>" + link + "</a>");
            // Any exception from the steps above propagates instead of producing a false result.
            return true;
        }
    }

    public class CorreoBL
    {
        public bool Verificar_Correo_Usuario(string Code) { return new CorreoDB().Verificar_Correo_Usuario(Code); }
    }
}
