// Sustituto (stand-in) del Web API de myhome y de su base de datos, que están fuera de este proyecto.
// Atiende POST api/<Entidad>/<Entidad>_pUP como lo usa Usuario_SistemaDB: toma el SQL de la operación
// Cve_Operacion de Datos/<Entidad>.sql (secciones "-- @Operacion"), lo ejecuta sobre un archivo SQLite con
// los campos del cuerpo como parámetros (@Campo; los de oEntrada también) y responde
// Reply { result, message, data } con data = un DataSet en JSON: {"Table":[...],"Table1":[...]}.
// Un resultado con la columna ERROR y un renglón deshace la operación y responde result 0 con ese mensaje.
// La sección "-- @Esquema" de cada archivo crea sus tablas y catálogos al crear la base.
// Uso: WebApi <puerto> <archivo.db>
using System.Net;
using System.Text;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Data.Sqlite;

var puerto = args.Length > 0 ? args[0] : "5080";
var archivo = args.Length > 1 ? args[1] : "webapi.db";
var nueva = !File.Exists(archivo);
var operaciones = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
foreach (var sql in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Datos"), "*.sql").OrderBy(f => f))
{
    var secciones = new Dictionary<string, string>();
    string nombre = null;
    foreach (var linea in File.ReadAllLines(sql))
    {
        if (linea.StartsWith("-- @")) { nombre = linea.Substring(4).Trim(); secciones[nombre] = ""; }
        else if (nombre != null) secciones[nombre] += linea + "\n";
    }
    operaciones[Path.GetFileNameWithoutExtension(sql)] = secciones;
}

using var conexion = new SqliteConnection("Data Source=" + archivo);
conexion.Open();
if (nueva)
{
    foreach (var entidad in operaciones.Values.Where(s => s.ContainsKey("Esquema")))
    {
        using var cmd = conexion.CreateCommand();
        cmd.CommandText = entidad["Esquema"];
        cmd.ExecuteNonQuery();
    }
}

// Los reales siempre con punto decimal (1000.0): el DataSet del sitio toma el tipo de cada columna de su primer renglón
var opciones = new JsonSerializerOptions { Converters = { new Real() } };
var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + puerto + "/");
listener.Start();
Console.WriteLine("WebApi (sustituto) en http://127.0.0.1:" + puerto + "/ con " + archivo);
while (true)
{
    var ctx = listener.GetContext();
    object respuesta;
    try
    {
        var partes = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
        using var lector = new StreamReader(ctx.Request.InputStream, Encoding.UTF8);
        using var cuerpo = JsonDocument.Parse(lector.ReadToEnd());
        var cve = cuerpo.RootElement.GetProperty("Cve_Operacion").GetString();
        if (partes.Length != 3 || partes[0] != "api" || partes[2] != partes[1] + "_pUP"
            || !operaciones.TryGetValue(partes[1], out var secciones) || !secciones.TryGetValue(cve, out var sql))
        {
            respuesta = new { result = 0, message = "Operación no válida: " + ctx.Request.Url.AbsolutePath + " " + cve, data = (object)null };
        }
        else
        {
            respuesta = Ejecutar(sql, cuerpo.RootElement);
        }
    }
    catch (Exception ex)
    {
        respuesta = new { result = 0, message = ex.Message, data = (object)null };
    }
    var bytes = JsonSerializer.SerializeToUtf8Bytes(respuesta, opciones);
    ctx.Response.ContentType = "application/json; charset=utf-8";
    ctx.Response.OutputStream.Write(bytes);
    ctx.Response.Close();
}

object Ejecutar(string sql, JsonElement cuerpo)
{
    using var transaccion = conexion.BeginTransaction();
    using var cmd = conexion.CreateCommand();
    cmd.CommandText = sql;
    Parametros(cmd, cuerpo);
    var data = new Dictionary<string, List<Dictionary<string, object>>>();
    using (var reader = cmd.ExecuteReader())
    {
        do
        {
            var filas = new List<Dictionary<string, object>>();
            while (reader.Read())
            {
                var fila = new Dictionary<string, object>();
                for (int i = 0; i < reader.FieldCount; i++) fila[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                filas.Add(fila);
            }
            if (reader.FieldCount > 0 && reader.GetName(0) == "ERROR")
            {
                if (filas.Count > 0) return new { result = 0, message = filas[0]["ERROR"]?.ToString(), data = (object)null };
            }
            else if (reader.FieldCount > 0)
            {
                data[data.Count == 0 ? "Table" : "Table" + data.Count] = filas;
            }
        } while (reader.NextResult());
    }
    transaccion.Commit();
    return new { result = 1, message = "", data };
}

// @Campo por cada campo del cuerpo; los campos de los objetos anidados (oEntrada) también, si no se repiten
void Parametros(SqliteCommand cmd, JsonElement objeto)
{
    foreach (var p in objeto.EnumerateObject())
    {
        if (p.Value.ValueKind == JsonValueKind.Object) continue;
        cmd.Parameters.AddWithValue("@" + p.Name, Valor(p.Value));
    }
    foreach (var p in objeto.EnumerateObject().Where(p => p.Value.ValueKind == JsonValueKind.Object))
    {
        foreach (var q in p.Value.EnumerateObject())
        {
            if (!cmd.Parameters.Contains("@" + q.Name)) cmd.Parameters.AddWithValue("@" + q.Name, Valor(q.Value));
        }
    }
}

object Valor(JsonElement v) => v.ValueKind switch
{
    JsonValueKind.String => v.GetString(),
    JsonValueKind.Number => v.TryGetInt64(out var n) ? n : v.GetDouble(),
    JsonValueKind.True => 1L,
    JsonValueKind.False => 0L,
    _ => DBNull.Value
};

class Real : JsonConverter<double>
{
    public override double Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o) => r.GetDouble();
    public override void Write(Utf8JsonWriter w, double v, JsonSerializerOptions o) => w.WriteRawValue(v.ToString("0.0###########", CultureInfo.InvariantCulture));
}
