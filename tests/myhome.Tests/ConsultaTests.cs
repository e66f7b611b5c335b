/*
 * Checks the query (Consulta) pages against rows written straight into the database: the monthly
 * statement, income and expenses, notices and ads with seen flags and counters, the marketplace,
 * the visitors log and the session redirect. Colonia creates a colony with two residences and sets
 * the fields col, a and b that the SQL builders use. Cargo and Abono return INSERT text so that
 * several can go in one Sql call. Their order matters, because each Abono attaches to the latest
 * charge.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace myhome.Tests
{
    [Collection("Sitio")]
    public class ConsultaTests
    {
        private readonly Sitio sitio;
        public ConsultaTests(Sitio sitio) { this.sitio = sitio; }

        /// <summary>
        /// xUnit builds a new instance for each test, so these are always set by that test's own
        /// Colonia call.
        /// </summary>
        private long col, a, b;

        // Una colonia nueva con las residencias A y B, y su administrador adentro
        private Navegador Colonia()
        {
            var nav = sitio.AdminColonia(out col);
            // Both rows go in one statement. last_insert_rowid() is B's id, and A is taken as the
            // one before it.
            b = sitio.Sql($"INSERT INTO Residencia (Id_Colonia, Nom_Residencia) VALUES ({col}, 'A'), ({col}, 'B'); SELECT last_insert_rowid();");
            a = b - 1;
            return nav;
        }

        private static string Cargo(long res, int tipo, double imp, string fec) =>
            $"INSERT INTO Cargo (Id_Residencia, Id_Tipo_Cargo, Imp_Cargo, Fec_Cargo) VALUES ({res}, {tipo}, {imp}, '{fec}');";
        // Abono al último cargo
        private static string Abono(long res, int pago, double imp, string fec, string est) =>
            $"INSERT INTO Abono (Id_Cnsc_Cargo, Id_Residencia, Id_Tipo_Pago, Imp_Abono, Fec_Abono, Estatus) SELECT MAX(Id_Cnsc_Cargo), {res}, {pago}, {imp}, '{fec}', '{est}' FROM Cargo;";
        private static bool Ok(Navegador n, string r) => n.Json(r).GetProperty("IsSuccess").GetBoolean();
        /// <summary>
        /// Dropping all whitespace lets the cell checks ignore the page's layout.
        /// </summary>
        private static string Sin_Espacios(string html) => Regex.Replace(html, @"\s+", "");

        [Fact]
        public void Estado_de_cuenta_ingresos_y_gastos_del_mes()
        {
            var n = Colonia();
            // Only status 3 payments on March charges count: A 500 and B 200 on the March upkeep.
            // B's 100 has status 1. A's 250.25 attaches to the February charge written just before
            // it.
            sitio.Sql(Cargo(a, 1, 500, "2026-03-01") + Abono(a, 1, 500, "2026-03-05", "3")
                + Cargo(b, 1, 500, "2026-03-01") + Abono(b, 2, 200, "2026-03-06", "3") + Abono(b, 2, 100, "2026-03-07", "1")
                + Cargo(a, 3, 150.5, "2026-03-10") + Cargo(a, 1, 500, "2026-02-01") + Abono(a, 1, 250.25, "2026-03-02", "3")
                + $"INSERT INTO Gasto (Id_Colonia, Concepto, Fec_Gasto, Imp_Gasto) VALUES ({col}, 'Luz', '2026-03-15', 1234.5), ({col}, 'Agua', '2026-02-15', 10);");
            // "pA%C3%B1o" is the UTF-8 percent-encoding of "pAño". The month goes by its Spanish
            // name.
            string Lista(string accion) => Sin_Espacios(n.Get("/Consulta/" + accion + "?pA%C3%B1o=2026&pMes=Marzo"));

            var ecc = Lista("Lista_EdoCta_Complejo");
            // Upkeep (type 1): charges 500+500=1000, paid 500+200=700, balance 300. The fine has
            // no payment, so all 150.5 is owed.
            Assert.Contains("<td>Mantenimiento</td><td>1000</td><td>700</td><td>300</td>", ecc);
            Assert.Contains("<td>Multa</td><td>150.5</td><td>0</td><td>150.5</td>", ecc);
            var ecr = Lista("Lista_EdoCta_Residencia");
            // A: 500 upkeep plus the 150.5 fine gives 650.5, minus 500 paid leaves 150.5. The
            // February charge is outside the month.
            Assert.Contains("<td>A</td><td>650.5</td><td>500</td><td>150.5</td>", ecr);
            Assert.Contains("<td>B</td><td>500</td><td>200</td><td>300</td>", ecr);
            var ing = Lista("Lista_Ingresos_Colonia");
            // Income goes by payment date, so A's March 2 payment is listed even though it pays a
            // February charge.
            Assert.Contains("<td>A</td><td>Efectivo</td><td>2026-03-02</td><td>250.25</td>", ing);
            Assert.Contains("<td>B</td><td>Transferencia</td><td>2026-03-06</td><td>200</td>", ing);
            Assert.DoesNotContain("<td>100</td>", ing);
            var gas = Lista("Lista_Gastos_Colonia");
            Assert.Contains("<td>Luz</td><td>2026-03-15</td><td>1234.5</td>", gas);
            Assert.DoesNotContain("Agua", gas);
            // Leaving out pMes makes the expenses query report failure.
            Assert.False(Ok(n, n.Get("/Consulta/Lista_Gastos_Colonia?pA%C3%B1o=2026")));
        }

        [Fact]
        public void Aviso_y_anuncio_vistos_y_contadores()
        {
            var n = Colonia();
            // last_insert_rowid() after the three-row insert is the id of "Poda", the last one.
            var aviso = sitio.Sql($"INSERT INTO Aviso (Id_Colonia, Tipo, Titulo, Descripcion, Fec_Aviso) VALUES ({col}, 'R', 'Cuotas', 'Suben', '2026-03-03'), ({col}, 'C', 'Junta', 'El lunes', '2026-03-01'), ({col}, 'C', 'Poda', 'De árboles', '2026-03-02'); SELECT last_insert_rowid();");
            var anuncio = sitio.Sql($"INSERT INTO Anuncio (Id_Colonia, Id_Categoria, Titulo, Precio) VALUES ({col}, 1, 'Bici', 10), ({col}, 2, 'Cuarto', 20); SELECT last_insert_rowid();");
            // One payment pending: B's charge has no payment, while A's is fully paid. Two visits
            // are in progress, since "Gas" is Concluida.
            sitio.Sql(Cargo(a, 1, 500, "2026-03-01") + Abono(a, 1, 500, "2026-03-05", "3") + Cargo(b, 1, 500, "2026-03-01")
                + $"INSERT INTO Cita (Id_Colonia, Id_Residencia, Nom_Persona, Fec_Cita, Estatus) VALUES ({col}, {a}, 'Juan', '2026-03-05', 'En proceso'), ({col}, {b}, 'Ana', '2026-03-05', 'En proceso'), ({col}, {a}, 'Gas', '2026-03-05', 'Concluida');");
            Assert.Equal("[{\"Avisos_No_Vistos\":3,\"Anuncios_No_Vistos\":2,\"Pagos_Pendientes\":1,\"Visitas_En_Proceso\":2}]", n.Get("/Consulta/Contadores"));

            // Only "Cuotas" has type 'R', and it comes first in the residents' list.
            Assert.Equal("Cuotas", n.Json(n.Get("/Consulta/Comunica_Residentes"))[0].GetProperty("Titulo").GetString());
            Assert.Equal("De árboles", n.Json(n.Get("/Consulta/Datos_Aviso?pId_Aviso=" + aviso))[0].GetProperty("Descripcion").GetString());
            Assert.True(Ok(n, n.Post("/Consulta/MarcaAvisoVisto", ("Id_Aviso", aviso.ToString()))));
            Assert.True(Ok(n, n.Post("/Consulta/MarcaAnuncioVisto", ("Id_Anuncio", anuncio.ToString()))));
            // The two type 'C' notices. The first is the seen one, which matches "Poda", marked
            // above and dated later than "Junta".
            var cc = n.Json(n.Get("/Consulta/Comunica_Complejo"));
            Assert.Equal(2, cc.GetArrayLength());
            Assert.True(cc[0].GetProperty("Bit_Visto").GetBoolean());
            Assert.False(cc[1].GetProperty("Bit_Visto").GetBoolean());
            // Marking one notice and one ad lowers the counters from 3 and 2 to 2 and 1.
            Assert.Contains("\"Avisos_No_Vistos\":2,\"Anuncios_No_Vistos\":1,", n.Get("/Consulta/Contadores"));
            Assert.Equal("No existe el aviso", n.Json(n.Post("/Consulta/MarcaAvisoVisto", ("Id_Aviso", "0"))).GetProperty("Message").GetString());
        }

        [Fact]
        public void Marketplace_con_filtro_y_detalle()
        {
            var n = Colonia();
            // The id returned is the last row's, "Cuarto".
            var id = sitio.Sql($"INSERT INTO Anuncio (Id_Colonia, Id_Categoria, Titulo, Descripcion, Precio, Telefono) VALUES ({col}, 1, 'Bicicleta', 'Rodada', 1500, '555'), ({col}, 2, 'Cuarto', 'Amueblado', 3000.5, '556'); SELECT last_insert_rowid();");
            Assert.Equal(2, n.Json(n.Get("/Consulta/Marketplace")).GetArrayLength());
            // "renta" matches only the category 2 ad, which the page shows as Renta.
            var f = n.Json(n.Get("/Consulta/Marketplace?filtro=renta"));
            Assert.Equal(1, f.GetArrayLength());
            Assert.Equal("Cuarto", f[0].GetProperty("Titulo").GetString());
            Assert.Contains("<td>Cuarto</td><td>Renta</td><td>3000.5</td>", Sin_Espacios(n.Get("/Consulta/Pantalla_Marketplace")));
            Assert.Equal("556", n.Json(n.Get("/Consulta/Datos_Anuncio?pId_Anuncio=" + id))[0].GetProperty("Telefono").GetString());
        }

        [Fact]
        public void Bitacora_de_visitantes_entre_fechas_y_por_tipo()
        {
            var n = Colonia();
            sitio.Sql($"INSERT INTO Cita (Id_Colonia, Id_Residencia, Nom_Persona, Id_TipoCita, Fec_Cita, Estatus) VALUES ({col}, {a}, 'Juan', 1, '2026-03-05', 'En proceso'), ({col}, {a}, 'Gas', 3, '2026-03-06', 'Concluida'), ({col}, {b}, 'Pedro', 1, '2026-04-01', 'En proceso'), ({col}, {a}, 'Borrador', 1, '2026-03-05', 'Captura');");
            // Collects cells holding one capitalized word: names, type descriptions and the
            // residences A or B. Dates and numbers don't match.
            string Nombres(string q) => string.Join(",", Regex.Matches(n.Get("/Consulta/Lista_Bitacora_Visitantes?" + q), "<td>([A-Z][a-z]*)</td>").Select(m => m.Groups[1].Value));
            // Type -1 means every type. March gives Juan and Gas. Borrador (status Captura) and
            // April's Pedro are left out.
            Assert.Equal("Juan,Visita,A,Gas,Entrega,A", Nombres("pFecIni=2026-03-01&pFecFin=2026-03-31&TipoCita=-1"));
            // Type 1 through April drops Gas (type 3) and brings in Pedro.
            Assert.Equal("Juan,Visita,A,Pedro,Visita,B", Nombres("pFecIni=2026-03-01&pFecFin=2026-04-30&TipoCita=1"));
            // A from-date that isn't a date makes the query report failure.
            Assert.False(Ok(n, n.Get("/Consulta/Lista_Bitacora_Visitantes?pFecIni=ayer&pFecFin=2026-04-30")));
        }

        [Fact]
        public void Pantallas_abren_con_sesion_y_sin_ella_regresan_al_acceso()
        {
            var n = Colonia();
            foreach (var p in new[] { "Pantalla_Pendiente_Pago", "Pantalla_Comunicacion", "Pantalla_Directorio" })
            {
                Assert.Contains("<h1>", n.Get("/Consulta/" + p));
                // A browser without a session is answered with 302 Found instead of the page.
                Assert.Equal(System.Net.HttpStatusCode.Found, sitio.Navegador().Respuesta("/Consulta/" + p).StatusCode);
            }
        }
    }
}
