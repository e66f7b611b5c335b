/*
 * Exercises the Acceso flows end to end through the running site: login by password and by gate
 * code, first access through a residence's master login, password change, user data, logout,
 * document upload and e-mail verification. All tests share one Sitio fixture and its database,
 * seed rows directly with sitio.Sql and read them back to check what the site stored. Each test
 * opens its own Navegador and builds logins with Unico, so rows from other tests or earlier runs
 * don't collide.
 */
using System.Net.Http;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace myhome.Tests
{
    /// <summary>
    /// xUnit gives every class in the Sitio collection the same fixture, passed to the constructor,
    /// and does not run them in parallel.
    /// </summary>
    [Collection("Sitio")]
    public class AccesoTests
    {
        private readonly Sitio sitio;
        public AccesoTests(Sitio sitio) { this.sitio = sitio; }

        [Fact]
        public void El_administrador_entra_y_abre_su_inicio()
        {
            var n = sitio.Navegador();
            Assert.Contains("name=\"usuario\"", n.Get("/"));
            var r = n.Entrar("admin", "admin123");
            Assert.Equal("/Home_AdminGral", r.GetProperty("Message").GetString());
            Assert.Contains("Usuarios del sistema", n.Get("/Home_AdminGral"));
        }

        [Fact]
        public void Clave_incorrecta_y_pantalla_sin_sesion_regresan_al_acceso()
        {
            var n = sitio.Navegador();
            Assert.Equal("El usuario y/o la clave son incorrectos", n.Entrar("admin", "otra").GetProperty("responseText").GetString());
            var r = n.Respuesta("/Home_AdminGral");
            Assert.Equal(System.Net.HttpStatusCode.Found, r.StatusCode);
            Assert.Equal("/", r.Headers.Location.OriginalString);
        }

        private static string Unico() => Guid.NewGuid().ToString("N").Substring(0, 8);
        private string Texto(JsonElement r) => r.GetProperty("responseText").GetString();
        /// <summary>
        /// Adds a user with the role column named in bits set to 1 and Sitio.Cifrada as the stored
        /// password, which the tests log in with as admin123, and returns the new row id.
        /// </summary>
        private long Usuario(string login, string bits) =>
            sitio.Sql($"INSERT INTO Usuario (Login_Usuario, Clave_Usuario, {bits}) VALUES ('{login}', '{Sitio.Cifrada}', 1); SELECT last_insert_rowid();");

        // Residencia nueva con su usuario maestro, que entra y registra al residente; regresa el navegador y la respuesta
        private (Navegador, long, JsonElement) Primer_Ingreso(string maestro, string login)
        {
            // Creates a residence in colony 7 whose master logs in with the plain m1 and is sent
            // to Primer_Ingreso, where the resident is registered.
            long res = sitio.Sql($"INSERT INTO Residencia (Id_Colonia, Login_Maestro, Clave_Maestro) VALUES (7, '{maestro}', 'm1'); SELECT last_insert_rowid();");
            var n = sitio.Navegador();
            Assert.Equal("/Acceso/Primer_Ingreso", n.Entrar(maestro, "m1").GetProperty("Message").GetString());
            Assert.Contains("name=\"Login_Usuario\"", n.Get("/Acceso/Primer_Ingreso"));
            return (n, res, n.Json(n.Post("/Acceso/Primer_Ingreso", ("Nombre", "Ana"), ("eMail", login + "@ejemplo.mx"), ("Login_Usuario", login), ("Clave_Usuario", "r1"))));
        }

        [Fact]
        public void Caseta_entra_por_codigo_y_codigo_mal_formado_se_rechaza()
        {
            var n = sitio.Navegador();
            string u = "caseta" + Unico();
            Usuario(u, "Bit_Caseta");
            // A wrong prefix, spaces instead of pipes and a missing password field are all
            // rejected with the same message. Only the four-part USUARIO form with the password
            // lets the gate user in.
            foreach (var c in new[] { "CODIGO|1|" + u + "|admin123", "USUARIO 1 " + u, "USUARIO|1|" + u })
                Assert.Equal("El código ingresado es incorrecto", Texto(n.Json(n.Post("/Acceso/Acceso_Vigilante", ("codigo", c)))));
            Assert.Equal("/Home_Caseta", n.Json(n.Post("/Acceso/Acceso_Vigilante", ("codigo", "USUARIO|1|" + u + "|admin123"))).GetProperty("Message").GetString());
            Assert.Contains("Caseta", n.Get("/Home_Caseta"));
        }

        [Fact]
        public void Primer_ingreso_crea_residente_por_autorizar_y_gasta_el_del_maestro()
        {
            string m = "maestro" + Unico(), r = "res" + Unico();
            var (n, res, resp) = Primer_Ingreso(m, r);
            Assert.Equal("Se crea el usuario, espere a que se autorice.", Texto(resp));
            // The new resident is linked to the residence and its colony 7 and is stored
            // unauthorized, so its own login is refused next.
            Assert.Equal(1, sitio.Sql($"SELECT count(*) FROM Usuario WHERE Login_Usuario = '{r}' AND Id_Residencia = {res} AND Id_Colonia = 7 AND Bit_Residente = 1 AND Bit_Autorizado = 0"));
            Assert.Equal("El usuario no esta autorizado para entrar", Texto(n.Entrar(r, "r1")));
            Assert.Contains("ya realizo su proceso de 1er acceso", Texto(sitio.Navegador().Entrar(m, "m1")));
            // Reusing the resident login from another residence fails, and the failure is reported
            // in Message rather than responseText.
            var (_, _, otro) = Primer_Ingreso("maestro" + Unico(), r);
            Assert.Equal("El usuario " + r + " ya existe", otro.GetProperty("Message").GetString());
        }

        [Fact]
        public void Cambio_de_clave_pide_la_anterior_y_la_nueva_sirve()
        {
            var n = sitio.Navegador();
            string u = "res" + Unico();
            Usuario(u, "Bit_Residente");
            n.Entrar(u, "admin123");
            Assert.Contains("pCveNueva", n.Get("/Acceso/Cambio_Clave"));
            Assert.Equal("La clave anterior no es la correcta", Texto(n.Json(n.Post("/Acceso/Cambio_Clave", ("pCveAnterior", "otra"), ("pCveNueva", "x")))));
            // Id 0 is expected for the accepted change, and afterwards only the new password logs
            // in.
            Assert.Equal(0, n.Json(n.Post("/Acceso/Cambio_Clave", ("pCveAnterior", "admin123"), ("pCveNueva", "nueva1"))).GetProperty("Id").GetInt32());
            Assert.Equal("El usuario y/o la clave son incorrectos", Texto(n.Entrar(u, "admin123")));
            Assert.Equal("/Home_Residente", n.Entrar(u, "nueva1").GetProperty("Message").GetString());
            // A fresh Navegador has no session.
            Assert.Equal("No existe el usuario de la sesión", Texto(n.Json(sitio.Navegador().Post("/Acceso/Cambio_Clave", ("pCveAnterior", "a"), ("pCveNueva", "b")))));
        }

        [Fact]
        public void Datos_del_usuario_recuperar_clave_y_salida()
        {
            var n = sitio.Navegador();
            // Recuperar_Clave redirects to the start page without a session, shows after login,
            // and redirects again after Salida, which also closes the Sesion row by setting
            // Fec_Fin.
            Assert.Equal("/", n.Respuesta("/Acceso/Recuperar_Clave").Headers.Location.OriginalString);
            string u = "col" + Unico();
            long id = Usuario(u, "Bit_Admin_Col");
            n.Entrar(u, "admin123");
            Assert.Equal(u, n.Json(n.Get("/Acceso/Datos_Usuario")).GetProperty("Usuario").GetString());
            // The password stays out of the JSON because of ScriptIgnore on Acceso.Clave.
            Assert.DoesNotContain("\"Clave\"", n.Get("/Acceso/Datos_Usuario"));
            Assert.Contains("Recuperar clave", n.Get("/Acceso/Recuperar_Clave"));
            Assert.Equal("Salida OK", n.Json(n.Get("/Acceso/Salida")).GetProperty("Message").GetString());
            Assert.Equal(1, sitio.Sql($"SELECT count(*) FROM Sesion WHERE Id_Usuario = {id} AND Fec_Fin IS NOT NULL"));
            Assert.Equal("/", n.Respuesta("/Acceso/Recuperar_Clave").Headers.Location.OriginalString);
        }

        [Fact]
        public void Sube_documento_del_residente()
        {
            var n = sitio.Navegador();
            Assert.Equal("No existe el usuario de la sesión", n.Rechazo("/Acceso/FileUpload"));
            sitio.Sql("INSERT INTO Residencia (Id_Colonia, Login_Maestro, Clave_Maestro) VALUES (7, 'maestro_a6', 'm1')");
            n.Entrar("maestro_a6", "m1");
            // Once a session exists, the extension check is what refuses the upload.
            Assert.Equal("Solo se aceptan imágenes y PDF", n.Rechazo("/Acceso/FileUpload"));
            Assert.Equal(2, n.Subir_Dos("/Acceso/FileUpload", Path.Combine(sitio.Carpeta, "site/Imagenes"), "Residente_"));
            string nombre = Texto(n.Subir("/Acceso/FileUpload", "file", "ine.pdf", 1, 2, 3));
            // Resident documents are named Residente_<digits> plus the kept extension and saved
            // under site/Imagenes.
            Assert.Matches("^Residente_[0-9]+\\.pdf$", nombre);
            Assert.True(File.Exists(Path.Combine(sitio.Carpeta, "site/Imagenes", nombre)));
        }

        [Fact]
        public void La_liga_del_correo_verifica_y_un_codigo_desconocido_no()
        {
            string r = "res" + Unico();
            Primer_Ingreso("maestro" + Unico(), r);
            // The registration sends exactly one mail to the resident, and its link carries a hex
            // Code.
            string liga = Regex.Match(sitio.Correos().Single(c => c.Contains("To: " + r + "@")), "/Acceso/VerificarCorreo\\?Code=[0-9a-f]+").Value;
            var n = sitio.Navegador();
            // A known code redirects to Verificar and sets Bit_Correo_Verificado, while an unknown
            // one redirects to NoVerificar.
            Assert.Equal("/Acceso/Verificar", n.Respuesta(liga).Headers.Location.OriginalString);
            Assert.Equal(1, sitio.Sql($"SELECT Bit_Correo_Verificado FROM Usuario WHERE Login_Usuario = '{r}'"));
            Assert.Equal("/Acceso/NoVerificar", n.Respuesta("/Acceso/VerificarCorreo?Code=nohay").Headers.Location.OriginalString);
            Assert.Contains("Correo verificado", n.Get("/Acceso/Verificar"));
            Assert.Contains("Correo no verificado", n.Get("/Acceso/NoVerificar"));
        }
    }
}
