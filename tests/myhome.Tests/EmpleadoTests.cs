/*
 * Tests employees, labels (Etiqueta), file uploads and the photo pages. AdminColonia gives a
 * logged-in colony administrator with one residence. Imagenes builds paths under site/Imagenes,
 * where badges and uploads are compared byte for byte with what the site returned or was sent. The
 * employee test follows one row through add, badge download, modify and delete. The upload test
 * repeats the same session, type and naming checks on every upload route.
 */
using Xunit;

namespace myhome.Tests
{
    [Collection("Sitio")]
    public class EmpleadoTests
    {
        private readonly Sitio sitio;
        public EmpleadoTests(Sitio sitio) { this.sitio = sitio; }

        // Administrador de una colonia nueva con una residencia; regresa el navegador ya dentro
        private Navegador AdminColonia(string login, out long residencia)
        {
            var n = sitio.AdminColonia(out long col);
            // The login only names the residence, so the combo box and detail data can be checked
            // for "Casa {login}".
            residencia = sitio.Sql($"INSERT INTO Residencia (Id_Colonia, Nom_Residencia) VALUES ({col}, 'Casa {login}'); SELECT last_insert_rowid();");
            return n;
        }

        private string Imagenes(string nombre) => Path.Combine(sitio.Carpeta, "site", "Imagenes", nombre);

        [Fact]
        public void Empleado_con_gafete_se_agrega_descarga_modifica_y_elimina()
        {
            var n = AdminColonia("emp_col1", out long res);
            Assert.Contains("Casa emp_col1", n.Get("/Empleado/Combo_Residencia"));
            // This employee is in colony -1, so it must not appear in this administrator's list.
            sitio.Sql("INSERT INTO Empleado (Id_Colonia, Nombre) VALUES (-1, 'EmpAjeno')");
            Assert.Equal("Se ingreso la información", n.Json(n.Post("/Empleado/Add", ("Nombre", "EmpUno"), ("Puesto", "Jardinero"), ("Id_Residencia", res.ToString()))).GetProperty("Message").GetString());
            n.Post("/Empleado/Add", ("Nombre", "EmpDos"), ("Id_Residencia", "0"));
            // Without a session, Add reports failure.
            Assert.False(n.Json(sitio.Navegador().Post("/Empleado/Add", ("Nombre", "EmpSinSesion"))).GetProperty("IsSuccess").GetBoolean());
            long id = sitio.Sql("SELECT Id_Empleado FROM Empleado WHERE Nombre = 'EmpUno'");

            string lista = n.Get("/Empleado/Pantalla_Empleado");
            Assert.Contains("EmpDos", lista);
            Assert.DoesNotContain("EmpAjeno", lista);
            // The detail arrives as a one-element array. cbResidenciaadd carries the residence's
            // name, not its id.
            var datos = n.Json(n.Get("/Empleado/Datos_Empleado?ID=" + id))[0];
            Assert.Equal("Casa emp_col1", datos.GetProperty("cbResidenciaadd").GetString());
            string gafete = datos.GetProperty("Archivo").GetString();
            // Adding the employee also created a badge file named after its id.
            Assert.StartsWith($"GafeteEmpleado_{id}_", gafete);
            // In the list's download link the path is URL-encoded, with %2F for each '/'.
            Assert.Contains("/Empleado/Download?fullName=%2FImagenes%2F" + gafete, lista);

            var r = n.Respuesta("/Empleado/Download?fullName=/Imagenes/" + gafete);
            // The badge is always downloaded under the fixed name gafeteempleado.jpg.
            Assert.Equal("gafeteempleado.jpg", r.Content.Headers.ContentDisposition.FileName);
            byte[] jpg = r.Content.ReadAsByteArrayAsync().Result;
            Assert.Equal(File.ReadAllBytes(Imagenes(gafete)), jpg);
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpg.Take(2));
            Assert.Equal("/", sitio.Navegador().Respuesta("/Empleado/Download?fullName=/Imagenes/" + gafete).Headers.Location.OriginalString);
            Assert.DoesNotContain("appSettings", n.Get("/Empleado/Download?fullName=/Web.config"));

            // Modify takes the id in Id_Empleado_mod. The badge is made again under a new name,
            // and the new file exists.
            Assert.Equal("Se actualizó la información", n.Json(n.Post("/Empleado/Modify", ("Id_Empleado_mod", id.ToString()), ("Nombre", "EmpUnoBis"), ("Id_Residencia", "0"))).GetProperty("Message").GetString());
            datos = n.Json(n.Get("/Empleado/Datos_Empleado?ID=" + id))[0];
            Assert.Equal("EmpUnoBis", datos.GetProperty("Nombre").GetString());
            Assert.NotEqual(gafete, datos.GetProperty("Archivo").GetString());
            Assert.True(File.Exists(Imagenes(datos.GetProperty("Archivo").GetString())));

            Assert.Equal("No existe la información a eliminar", n.Json(n.Post("/Empleado/Delete", ("ID", "0"))).GetProperty("Message").GetString());
            Assert.True(n.Json(n.Post("/Empleado/Delete", ("ID", id.ToString()))).GetProperty("IsSuccess").GetBoolean());
            // After the delete, the detail returns an empty array.
            Assert.Equal(0, n.Json(n.Get("/Empleado/Datos_Empleado?ID=" + id)).GetArrayLength());
        }

        [Fact]
        public void Archivos_subidos_quedan_en_Imagenes()
        {
            var n = AdminColonia("emp_col2", out _);
            byte[] datos = { 1, 2, 3 };
            foreach (var (ruta, prefijo) in new[] { ("/Empleado/FileUpload", "Empleado_"), ("/Empleado/FotoFileUpload", "Foto_Emp_"), ("/Etiqueta/FileUpload", "Etiqueta_") })
            {
                Assert.Equal("No existe el usuario de la sesión", sitio.Navegador().Rechazo(ruta));
                Assert.Equal("Solo se aceptan imágenes y PDF", n.Rechazo(ruta));
                Assert.Equal(2, n.Subir_Dos(ruta, Imagenes(""), prefijo));
                // These routes return the stored name in "nombre", while the colony uploads use
                // "FileName".
                string nombre = n.Subir(ruta, "file", "a.png", datos).GetProperty("nombre").GetString();
                Assert.Matches("^" + prefijo + @"\d+\.png$", nombre);
                // The stored file holds exactly the uploaded bytes.
                Assert.Equal(datos, File.ReadAllBytes(Imagenes(nombre)));
            }
            Assert.Contains("GuardarFoto", n.Get("/Foto/PantallaTomaFoto"));
            Assert.Contains("getUserMedia", n.Get("/Foto/PantallaTomaFoto_v2"));
            // The photo route reads its file from the field "foto", not "file".
            Assert.Equal("No existe el usuario de la sesión", sitio.Navegador().Rechazo("/Foto/GuardarFoto", "foto"));
            Assert.Equal("Solo se aceptan imágenes y PDF", n.Rechazo("/Foto/GuardarFoto", "foto"));
            string foto = n.Subir("/Foto/GuardarFoto", "foto", "foto.jpg", datos).GetProperty("nombre").GetString();
            Assert.Matches(@"^Fotos_\d+\.jpg$", foto);
            Assert.Equal(datos, File.ReadAllBytes(Imagenes(foto)));
        }

        [Fact]
        public void Etiqueta_se_agrega_modifica_y_elimina()
        {
            var n = sitio.Navegador();
            // Labels are managed as the site admin, not as a colony administrator.
            n.Entrar("admin", "admin123");
            Assert.Contains("Mascota", n.Get("/Etiqueta/Combo_Categoria"));
            Assert.Equal("Se ingreso la información", n.Json(n.Post("/Etiqueta/Add", ("Nom_Etiqueta", "EtqUno"), ("Id_Categoria", "2"))).GetProperty("Message").GetString());
            n.Post("/Etiqueta/Add", ("Nom_Etiqueta", "EtqDos"), ("Id_Categoria", "1"));
            string lista = n.Get("/Etiqueta/Pantalla_Etiqueta");
            Assert.Contains("EtqUno", lista);
            Assert.Contains("EtqDos", lista);
            long id = sitio.Sql("SELECT Id_Etiqueta FROM Etiqueta WHERE Nom_Etiqueta = 'EtqUno'");

            n.Post("/Etiqueta/Modify", ("Id_Etiqueta", id.ToString()), ("Nom_Etiqueta", "EtqUnoBis"), ("Id_Categoria", "3"));
            var datos = n.Json(n.Get("/Etiqueta/Datos_Etiqueta?ID=" + id))[0];
            Assert.Equal("EtqUnoBis", datos.GetProperty("Nom_Etiqueta").GetString());
            // Category 3 is shown as Bicicleta, and the detail gives the category's name.
            Assert.Equal("Bicicleta", datos.GetProperty("cbCategoriaadd").GetString());

            Assert.Equal("No existe la información a eliminar", n.Json(n.Post("/Etiqueta/Delete", ("ID", "0"))).GetProperty("Message").GetString());
            n.Post("/Etiqueta/Delete", ("ID", id.ToString()));
            // After the delete, the renamed label is gone from the list.
            Assert.DoesNotContain("EtqUnoBis", n.Get("/Etiqueta/Lista_Etiqueta"));
        }
    }
}
