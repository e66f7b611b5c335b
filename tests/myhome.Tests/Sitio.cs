using System.Diagnostics;
using System.Net;
using System.Text.Json;
using Microsoft.Data.Sqlite;
using Xunit;

namespace myhome.Tests
{
    // Arranca el sitio con start.sh (nginx + fastcgi-mono-server4 + sustituto del Web API) en sus propios puertos,
    // con una base nueva, y lo maneja por HTTP como un navegador (cookies, formularios).
    public class Sitio : IDisposable
    {
        /// <summary>
        /// Each fixture gets its own folder, which holds the database, the images and the mail.
        /// </summary>
        public readonly string Carpeta = Path.Combine(Path.GetTempPath(), "myhome-pruebas-" + Guid.NewGuid().ToString("N"));
        public readonly string Url;
        private readonly Process proceso;

        public Sitio()
        {
            // start.sh also receives the port minus 3000, for example 8180 and 5180.
            int puerto = int.Parse(Environment.GetEnvironmentVariable("PUERTO_PRUEBAS") ?? "8180");
            Url = "http://127.0.0.1:" + puerto;
            // Goes up from bin/<config>/<framework> of this project to the folder that holds
            // start.sh.
            string raiz = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));
            var info = new ProcessStartInfo("bash", $"start.sh {puerto} {puerto - 3000} {Carpeta}") { WorkingDirectory = raiz, RedirectStandardOutput = true };
            info.Environment["NOBUILD"] = "1";
            proceso = Process.Start(info);
            string linea;
            // Waits for the line starting with "myhome:". If the script exits first, ReadLine
            // returns null and the constructor returns without the site running.
            while ((linea = proceso.StandardOutput.ReadLine()) != null && !linea.StartsWith("myhome:")) { }
        }

        public void Dispose()
        {
            // Kills the whole process tree, so the servers started by start.sh stop before their
            // folder is deleted.
            proceso.Kill(true);
            Directory.Delete(Carpeta, true);
        }

        // Escribe directo en la base del Web API lo que ninguna pantalla escribe (cargos, residencias, avisos...)
        public long Sql(string sql)
        {
            // With pooling off, closing the connection releases webapi.db, so Dispose can delete
            // the folder.
            using var conexion = new SqliteConnection("Data Source=" + Path.Combine(Carpeta, "webapi.db") + ";Pooling=False");
            conexion.Open();
            using var cmd = conexion.CreateCommand();
            cmd.CommandText = sql;
            // Statements that return no row give null, which becomes 0.
            return Convert.ToInt64(cmd.ExecuteScalar() ?? 0L);
        }

        public string[] Correos() => Directory.GetFiles(Path.Combine(Carpeta, "correo"), "*.eml").Select(File.ReadAllText).ToArray();

        public Navegador Navegador() => new Navegador(Url);

        public const string Cifrada = "/OGwKcYqAL1ryb0YVZ/00w=="; // admin123 cifrada con CCryptorEngine

        // Una colonia nueva del tipo dado y su administrador, que entra con admin123
        public Navegador AdminColonia(out long colonia, int tipo = 1)
        {
            string t = Guid.NewGuid().ToString("N");
            colonia = Sql($"INSERT INTO Colonia (Nom_Colonia, Id_TipoColonia) VALUES ('Col {t}', {tipo}); SELECT last_insert_rowid();");
            Sql($"INSERT INTO Usuario (Login_Usuario, Clave_Usuario, Bit_Admin_Col, Id_Colonia) VALUES ('adm{t}', '{Cifrada}', 1, {colonia})");
            var n = Navegador();
            Assert.Equal("/Home_AdminCol", n.Entrar("adm" + t, "admin123").GetProperty("Message").GetString());
            return n;
        }
    }

    public class Navegador
    {
        public readonly HttpClient Cliente;

        public Navegador(string url)
        {
            // Each Navegador keeps its own cookies and therefore its own session. Redirects are
            // not followed, so tests can inspect the 302 and its Location.
            Cliente = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = new Uri(url), Timeout = TimeSpan.FromMinutes(3) };
        }

        public HttpResponseMessage Respuesta(string ruta) => Cliente.GetAsync(ruta).Result;
        public string Get(string ruta) => Respuesta(ruta).Content.ReadAsStringAsync().Result;
        public string Post(string ruta, params (string, string)[] campos) =>
            Cliente.PostAsync(ruta, new FormUrlEncodedContent(campos.Select(c => new KeyValuePair<string, string>(c.Item1, c.Item2)))).Result.Content.ReadAsStringAsync().Result;
        public JsonElement Json(string texto) => JsonDocument.Parse(texto).RootElement;

        // Sube un archivo como la forma (multipart) y regresa la respuesta JSON
        public JsonElement Subir(string ruta, string campo, string archivo, params byte[] datos) =>
            Json(Cliente.PostAsync(ruta, new MultipartFormDataContent { { new ByteArrayContent(datos), campo, archivo } }).Result.Content.ReadAsStringAsync().Result);

        // Sube un .aspx; regresa el mensaje con que la acción lo rechaza
        public string Rechazo(string ruta, string campo = "file") => Subir(ruta, campo, "a.aspx", 1).GetProperty("Message").GetString();

        // Dos archivos en una sola petición; regresa cuántos archivos con ese prefijo quedaron de más en la carpeta
        public int Subir_Dos(string ruta, string carpeta, string prefijo)
        {
            int antes = Directory.GetFiles(carpeta, prefijo + "*").Length;
            Cliente.PostAsync(ruta, new MultipartFormDataContent { { new ByteArrayContent(new byte[] { 1 }), "file", "a.pdf" }, { new ByteArrayContent(new byte[] { 2 }), "file", "b.pdf" } }).Wait();
            return Directory.GetFiles(carpeta, prefijo + "*").Length - antes;
        }

        // Entra por Acceso/Index; regresa la respuesta JSON (Message: la página de inicio del rol)
        public JsonElement Entrar(string usuario, string clave) => Json(Post("/Acceso/Index", ("usuario", usuario), ("clave", clave)));
    }

    /// <summary>
    /// Every class in the "Sitio" collection shares one running site, and xUnit does not run their
    /// tests in parallel.
    /// </summary>
    [CollectionDefinition("Sitio")]
    public class ColeccionSitio : ICollectionFixture<Sitio> { }
}
