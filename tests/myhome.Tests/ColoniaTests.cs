/*
 * Tests colony administration: adding, modifying and deleting colonies as the site admin, the
 * resident directory and its sort orders per colony type, and the two colony upload actions. Msg
 * posts to a Colonia action and returns its Message. Directorio seeds a colony with residences and
 * residents through SQL and returns its logged-in administrator. Orden reduces a directory page to
 * the comma-joined first cells of its rows, so a sort order can be compared as one string.
 */
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace myhome.Tests
{
    [Collection("Sitio")]
    public class ColoniaTests
    {
        private readonly Sitio sitio;
        public ColoniaTests(Sitio sitio) { this.sitio = sitio; }

        private Navegador Admin() { var n = sitio.Navegador(); n.Entrar("admin", "admin123"); return n; }
        private static string Msg(Navegador n, string accion, params (string, string)[] c) => n.Json(n.Post("/Colonia/" + accion, c)).GetProperty("Message").GetString();

        [Fact]
        public void Agrega_modifica_y_elimina_colonias()
        {
            var n = Admin();
            // Unique names let Contains and the lookup by name below match only this test's
            // colonies.
            string a = "CA" + Guid.NewGuid().ToString("N"), b = "CB" + Guid.NewGuid().ToString("N");
            Assert.Equal("Se ingreso la información", Msg(n, "Add", ("Nom_Colonia", a), ("Id_TipoColonia", "1")));
            Msg(n, "Add", ("Nom_Colonia", b), ("Id_TipoColonia", "2"));
            string lista = n.Get("/Colonia/Index");
            Assert.Contains(a, lista); Assert.Contains(b, lista);
            long id = sitio.Sql($"SELECT Id_Colonia FROM Colonia WHERE Nom_Colonia = '{a}'");
            // Changing the type to 2 is what makes the detail page show Departamentos.
            Assert.Equal("Se actualizó la información", Msg(n, "Modify", ("Id_Colonia", id + ""), ("Nom_Colonia", a + "X"), ("Id_TipoColonia", "2")));
            Assert.Contains("Departamentos", n.Get("/Colonia/Datos_Colonia?Id_Colonia=" + id));
            Assert.Contains("Departamentos", n.Get("/Colonia/Combo_Tipo_Colonia"));
            Msg(n, "Delete", ("Id_Colonia", id + ""));
            lista = n.Get("/Colonia/Lista");
            // Only the deleted colony leaves the list; the other stays.
            Assert.DoesNotContain(a, lista); Assert.Contains(b, lista);
            Assert.Equal("No existe la información a eliminar", Msg(n, "Delete", ("Id_Colonia", "0")));
        }

        // Colonia del tipo dado con su administrador y tres residentes (nombre, calle, no. externo, dpto, piso); entra como él
        private Navegador Directorio(int tipo, params (string, string, int, int, int)[] residentes)
        {
            // The suffix keeps logins unique between calls, while Nombre stays plain so Orden
            // reads "Alma" and not the GUID.
            string t = Guid.NewGuid().ToString("N");
            var n = sitio.AdminColonia(out long col, tipo);
            // Each residence is inserted first, and last_insert_rowid() then ties the resident to
            // it.
            foreach (var (nom, calle, ext, dpto, piso) in residentes)
                sitio.Sql($"INSERT INTO Residencia (Id_Colonia, Calle, No_Externo, No_Dpto, No_Piso) VALUES ({col}, '{calle}', {ext}, {dpto}, {piso}); " +
                    $"INSERT INTO Usuario (Login_Usuario, Clave_Usuario, Bit_Residente, Id_Residencia, Nombre) VALUES ('{nom}{t}', '{Sitio.Cifrada}', 1, last_insert_rowid(), '{nom}')");
            return n;
        }
        /// <summary>
        /// The pattern expects exactly "&lt;tr&gt; &lt;td&gt;" with one space and captures the
        /// first cell's word.
        /// </summary>
        private static string Orden(string html) => string.Join(",", Regex.Matches(html, "<tr> <td>(\\w+)</td>").Select(m => m.Groups[1].Value));

        [Fact]
        public void Directorio_busca_y_ordena_segun_el_tipo_de_colonia()
        {
            var casas = Directorio(1, ("Carla", "Robles", 30, 0, 0), ("Bruno", "Abetos", 12, 0, 0), ("Alma", "Cedros", 21, 0, 0));
            // By default the directory sorts by name.
            Assert.Equal("Alma,Bruno,Carla", Orden(casas.Get("/Colonia/Pantalla_Directorio")));
            // Ubicacion in a type 1 colony sorts by street: Abetos (Bruno), Cedros (Alma), Robles
            // (Carla).
            Assert.Equal("Bruno,Alma,Carla", Orden(casas.Get("/Colonia/Directorio?val=Ubicacion")));
            // CalleDesc gives the streets reversed: Robles, Cedros, Abetos.
            Assert.Equal("Carla,Alma,Bruno", Orden(casas.Get("/Colonia/Directorio?val=CalleDesc")));
            Assert.Equal("Alma", Orden(casas.Get("/Colonia/Directorio?valSearch=Cedros")));
            var dptos = Directorio(2, ("Diana", "", 0, 301, 3), ("Eva", "", 0, 105, 1), ("Fito", "", 0, 202, 2));
            // In a type 2 colony, Calle orders by floor and department: 1/105 Eva, 2/202 Fito,
            // 3/301 Diana.
            Assert.Equal("Eva,Fito,Diana", Orden(dptos.Get("/Colonia/Directorio?val=Calle")));
            Assert.Equal("Diana,Fito,Eva", Orden(dptos.Get("/Colonia/Directorio?val=UbicacionDesc")));
        }

        [Fact]
        public void Sube_archivo_y_foto_de_colonia()
        {
            var n = Admin();
            foreach (var (accion, prefijo) in new[] { ("FileUpload", "Colonia_"), ("FotoFileUpload", "Foto_Col_") })
            {
                // Without a session the upload is refused before its file is checked.
                Assert.Equal("No existe el usuario de la sesión", sitio.Navegador().Rechazo("/Colonia/" + accion));
                Assert.Equal("Solo se aceptan imágenes y PDF", n.Rechazo("/Colonia/" + accion));
                string nombre = n.Subir("/Colonia/" + accion, "file", "a.jpg", 1, 2).GetProperty("FileName").GetString();
                // The stored name is the prefix plus digits, keeping only the ".jpg" extension of
                // "a.jpg".
                Assert.Matches("^" + prefijo + "\\d+\\.jpg$", nombre);
                Assert.True(File.Exists(Path.Combine(sitio.Carpeta, "site/Imagenes", nombre)));
            }
        }
    }
}
