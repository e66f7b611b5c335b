/*
 * An end-to-end test drives the running site over HTTP through the shared "Sitio" fixture. An
 * admin browser adds users with Usuario_Sistema forms, then checks the listings and the booth
 * user's sign-in text. It also checks file upload rejections, modification and deletion. Rows that
 * no screen writes go straight into the database with sitio.Sql. The steps depend on order: the id
 * read after Add feeds the booth text and the data queries, and the uploaded file name feeds
 * Modify.
 */
using Xunit;

namespace myhome.Tests
{
    /// <summary>
    /// xUnit hands every class in this collection the same Sitio, so the database may already hold
    /// rows from other tests.
    /// </summary>
    [Collection("Sitio")]
    public class Usuario_SistemaTests
    {
        private readonly Sitio sitio;
        public Usuario_SistemaTests(Sitio sitio) { this.sitio = sitio; }

        /// <summary>
        /// The actions return both success and error text in the Message property.
        /// </summary>
        private static string Mensaje(Navegador n, string texto) => n.Json(texto).GetProperty("Message").GetString();

        [Fact]
        public void Usuario_de_caseta_se_agrega_entra_con_su_texto_se_modifica_y_elimina()
        {
            var n = sitio.Navegador();
            n.Entrar("admin", "admin123");
            // Add names the colony by its text in cbColoniaadd, so the colony row must exist
            // first.
            sitio.Sql("INSERT INTO Colonia (Nom_Colonia, Id_TipoColonia) VALUES ('Col usr_cas1', 1)");
            Assert.Equal("Favor de seleccionar una opción", Mensaje(n, n.Post("/Usuario_Sistema/Add", ("Login_Usuario", "usr_sin"), ("Clave_Usuario", "x"))));
            Assert.Equal("Se ingreso la información", Mensaje(n, n.Post("/Usuario_Sistema/Add", ("Login_Usuario", "usr_cas1"), ("Clave_Usuario", "cl4ve"),
                ("radios_g1", "4"), ("cbColoniaadd", "Col usr_cas1"), ("cbPuestoadd", "Vigilante"), ("Nombre", "UsrCaseta"))));
            // This adds usr_adm1 so that the next Add with the same login is refused as a
            // duplicate.
            n.Post("/Usuario_Sistema/Add", ("Login_Usuario", "usr_adm1"), ("Clave_Usuario", "x"), ("radios_g1", "2"), ("Nombre", "UsrAdmin"));
            Assert.Contains("El usuario usr_adm1 ya existe", Mensaje(n, n.Post("/Usuario_Sistema/Add", ("Login_Usuario", "usr_adm1"), ("Clave_Usuario", "y"), ("radios_g1", "2"))));
            long id = sitio.Sql("SELECT uId_Usuario FROM Usuario WHERE Login_Usuario = 'usr_cas1'");

            string lista = n.Get("/Usuario_Sistema/Pantalla_Usuario_Sistema");
            Assert.Contains("UsrCaseta", lista);
            Assert.Contains("UsrAdmin", lista);
            string caseta = n.Get("/Usuario_Sistema/Listar_Caseta");
            Assert.DoesNotContain("UsrAdmin", caseta);
            // The booth code is USUARIO|id|login|password; for id 7 it reads
            // USUARIO|7|usr_cas1|cl4ve.
            string texto = $"USUARIO|{id}|usr_cas1|cl4ve";
            Assert.Contains(texto, caseta);
            var datos = n.Json(n.Get("/Usuario_Sistema/Dato_Usuario_Sistema_Caseta?ID=" + id))[0];
            Assert.Equal("Col usr_cas1", datos.GetProperty("cbColoniaadd").GetString());
            Assert.Equal("Vigilante", datos.GetProperty("cbPuestoadd").GetString());
            string gafete = datos.GetProperty("Archivo").GetString();
            Assert.StartsWith($"/Imagenes/GafeteUsuario_{id}_", gafete);
            // The badge path starts with a slash, so it is appended to the site folder rather than
            // combined.
            Assert.True(File.Exists(Path.Combine(sitio.Carpeta, "site") + gafete));

            // A browser without cookies shows that the code alone is enough to sign in.
            var v = sitio.Navegador();
            Assert.Equal("/Home_Caseta", Mensaje(v, v.Post("/Acceso/Acceso_Vigilante", ("codigo", texto))));
            Assert.Equal(System.Net.HttpStatusCode.OK, v.Respuesta("/Home_Caseta").StatusCode);

            // An earlier file row checks that Modify keeps old files, listed ahead of the new one.
            sitio.Sql($"INSERT INTO Usuario_Archivo VALUES ({id}, 'A', 'Residente_a9.pdf')");
            // With no session, the session error comes before the file type check.
            Assert.Equal("No existe el usuario de la sesión", sitio.Navegador().Rechazo("/Usuario_Sistema/FileUpload"));
            Assert.Equal("Solo se aceptan imágenes y PDF", n.Rechazo("/Usuario_Sistema/FileUpload"));
            string doc = n.Subir("/Usuario_Sistema/FileUpload", "file", "ine.pdf", 1, 2).GetProperty("nombre").GetString();
            Assert.Matches(@"^User_\d+\.pdf$", doc);
            Assert.Equal("Se actualizó la información", Mensaje(n, n.Post("/Usuario_Sistema/Modify", ("uId_Usuario_mod", id.ToString()), ("Login_Usuario", "usr_cas1"),
                ("Clave_Usuario", "cl4ve"), ("radios_g1_mod", "4"), ("Nombre", "UsrCasetaBis"), ("Archivos_IMG_mod", "|/Imagenes/" + doc))));
            datos = n.Json(n.Get("/Usuario_Sistema/Dato_Usuario_Sistema?ID=" + id))[0];
            Assert.Equal("UsrCasetaBis", datos.GetProperty("Nombre").GetString());
            Assert.Equal($"|/Imagenes/Residente_a9.pdf|/Imagenes/{doc}", datos.GetProperty("Archivos_IMG_add").GetString());

            // ID 0 matches no user.
            Assert.Equal("No existe la información a eliminar", Mensaje(n, n.Post("/Usuario_Sistema/Delete", ("ID", "0"))));
            n.Post("/Usuario_Sistema/Delete", ("ID", id.ToString()));
            Assert.DoesNotContain("UsrCasetaBis", n.Get("/Usuario_Sistema/Listar"));
        }
    }
}
