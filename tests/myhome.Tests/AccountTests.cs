/*
 * Drives the account pages through a browser from the shared Sitio fixture, covering registration,
 * login and password recovery. Registrar and Entrar post the forms and return only the JSON
 * Message, so the checks compare on wording. Correo finds the one captured mail sent to an address
 * with a given subject and decodes its body. Each test registers a fresh GUID-based address, so
 * the duplicate check and Correo's Single see only that test's own account and mail.
 */
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace myhome.Tests
{
    [Collection("Sitio")]
    public class AccountTests
    {
        private readonly Sitio sitio;
        public AccountTests(Sitio sitio) { this.sitio = sitio; }

        private string Registrar(Navegador n, string correo, string clave) =>
            n.Json(n.Post("/Account/Registrarme", ("CorreoElectronico", correo), ("Password", clave))).GetProperty("Message").GetString();
        /// <summary>
        /// Login uses lowercase field names, unlike registration. On success the Message carries
        /// the path to go to, such as "/Home".
        /// </summary>
        private string Entrar(Navegador n, string correo, string clave) =>
            n.Json(n.Post("/Account/Index", ("email", correo), ("password", clave))).GetProperty("Message").GetString();

        // El cuerpo (base64, como lo decodifica un cliente de correo) del correo a esa dirección con ese asunto
        private string Correo(string a, string asunto)
        {
            // Single throws unless exactly one mail matches. The "\r" right after the address
            // stops a longer address that shares this prefix from matching too.
            string c = sitio.Correos().Single(x => x.Contains("To: " + a + "\r") && x.Contains(asunto));
            // Headers end at the first blank line, so +4 skips that CRLF CRLF. The rest is read as
            // base64, then as UTF-8.
            return Encoding.UTF8.GetString(Convert.FromBase64String(c.Substring(c.IndexOf("\r\n\r\n") + 4)));
        }

        [Fact]
        public void Se_registra_recibe_bienvenida_y_entra_con_su_clave()
        {
            var n = sitio.Navegador();
            string correo = "b1" + Guid.NewGuid().ToString("N") + "@x.mx";
            Assert.Contains("Registrarme", n.Get("/Account/Registrarme"));
            Assert.StartsWith("Te registraste correctamente", Registrar(n, correo, "uno123"));
            Assert.Contains("puede entrar", Correo(correo, "Gracias por registrarte"));
            Assert.StartsWith("El usuario ya existe", Registrar(n, correo, "otra"));
            Assert.Equal("El usuario y/o contraseña son incorrectos.", Entrar(n, correo, "mala"));
            // The right password still works after a wrong one, and the session it opens lets
            // /Home show the address.
            Assert.Equal("/Home", Entrar(n, correo, "uno123"));
            Assert.Contains(correo, n.Get("/Home"));
        }

        [Fact]
        public void Recupera_la_cuenta_por_la_liga_del_correo_y_cambia_la_clave()
        {
            var n = sitio.Navegador();
            string correo = "b3" + Guid.NewGuid().ToString("N") + "@x.mx";
            Registrar(n, correo, "vieja1");
            // The unregistered "no" address is tried first, so only one recovery mail exists when
            // Correo looks for it.
            Assert.Equal("El correo no se encuentra registrado.", n.Json(n.Post("/Account/RecuperarCuenta", ("CorreoElectronico", "no" + correo))).GetProperty("Message").GetString());
            n.Post("/Account/RecuperarCuenta", ("CorreoElectronico", correo));
            // Only the link's path and query are requested, so the host written in the mail
            // doesn't matter.
            string liga = Regex.Match(Correo(correo, "Recuperar cuenta"), "href='([^']+)'").Groups[1].Value;
            string forma = n.Get(new Uri(liga).PathAndQuery);
            // The token that gets posted is the one in the form's hidden tkn input.
            string tkn = Regex.Match(forma, "name=\"tkn\" value=\"([^\"]+)\"").Groups[1].Value;
            Assert.NotEmpty(tkn);
            Assert.Equal("/Home", n.Respuesta("/Account/ResetPass?tkn=otro").Headers.Location.OriginalString);
            Assert.StartsWith("Se actualizó la contraseña", n.Json(n.Post("/Account/ResetPass", ("tkn", tkn), ("Password", "nueva2"))).GetProperty("Message").GetString());
            // Reusing the same token is refused, so a token changes the password only once.
            Assert.StartsWith("El token se encuentra vencido", n.Json(n.Post("/Account/ResetPass", ("tkn", tkn), ("Password", "otra3"))).GetProperty("Message").GetString());
            Assert.Equal("/Home", Entrar(n, correo, "nueva2"));
            Assert.Equal("El usuario y/o contraseña son incorrectos.", Entrar(n, correo, "vieja1"));
        }
    }
}
