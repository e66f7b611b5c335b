using System.Text;
using ClosedXML.Excel;
using Xunit;

namespace myhome.Tests
{
    /// <summary>
    /// Shares the Sitio fixture with the other "Sitio" classes, so they never run in parallel with
    /// each other and see one database.
    /// </summary>
    [Collection("Sitio")]
    public class AbonoTests
    {
        private readonly Sitio sitio;
        public AbonoTests(Sitio sitio) { this.sitio = sitio; }

        // Colonia con su administrador (entra), residencias r1<t> y r2<t> con un cargo de 1000 cada una
        private (Navegador n, long r1, long r2, long c1, long c2) Datos(string t)
        {
            // The suffix t keeps residence names, and the r1<t>@x.mx mail addresses, apart from
            // other tests in the shared database. t goes into the SQL text as is, so it must hold
            // no quote.
            var n = sitio.AdminColonia(out long col);
            long R(string r) => sitio.Sql($"INSERT INTO Residencia (Id_Colonia, Nom_Residencia, eMail) VALUES ({col}, '{r}', '{r}@x.mx'); SELECT last_insert_rowid();");
            long C(long r) => sitio.Sql($"INSERT INTO Cargo (Id_Residencia, Id_Tipo_Cargo, Imp_Cargo) VALUES ({r}, 1, 1000); SELECT last_insert_rowid();");
            long r1 = R("r1" + t), r2 = R("r2" + t);
            return (n, r1, r2, C(r1), C(r2));
        }

        // Cuerpos (base64) de los correos a una dirección
        private string[] Correos(string a) => sitio.Correos().Where(c => c.Contains("To: " + a))
            .Select(c => Encoding.UTF8.GetString(Convert.FromBase64String(c.Substring(c.IndexOf("\r\n\r\n") + 4)))).ToArray();

        private static double Saldo(Navegador n, long cargo) => n.Json(n.Get("/Abono/Datos_Cargo?ID=" + cargo))[0].GetProperty("Imp_Saldo").GetDouble();

        private static string Autoriza(Navegador n, string accion, long id, long r, string imp) =>
            n.Post("/Abono/" + accion + "_Captura_Abono", ("ID", id + ""), ("Id_Residencia", r + ""), ("Imp_Abono", imp));

        [Fact]
        public void Agrega_modifica_y_elimina_un_abono_con_correo_y_saldo()
        {
            var (n, r1, r2, c1, c2) = Datos("d1");
            (string, string)[] Abono(string imp, string fec = "") => new[] { ("Id_Cnsc_Cargo", c1 + ""), ("Id_Residencia", r1 + ""), ("Id_Tipo_Pago", "1"), ("Imp_Abono", imp), ("Fec_Abono", fec) };
            // 250.5 off the 1000 cargo leaves 749.5. The mail shows the amount with two decimals
            // (250.50).
            Assert.Contains("Se ingreso la información", n.Post("/Abono/Add", Abono("250.5")));
            Assert.Contains("<td>250.5</td>", n.Get("/Abono/Pantalla_Abono"));
            Assert.Contains(Correos("r1d1@x.mx"), c => c.Contains("residencia r1d1 por 250.50 del periodo"));
            Assert.Equal(749.5, Saldo(n, c1));
            long id = sitio.Sql($"SELECT Id_Abono FROM Abono WHERE Id_Cnsc_Cargo = {c1}");
            // Modify replaces the amount instead of adding to it: 1000 - 300 = 700.
            Assert.Contains("Se actualizó", n.Post("/Abono/Modify", Abono("300").Append(("Id_Abono", id + "")).ToArray()));
            Assert.Equal(700, Saldo(n, c1));
            // The first Modify sent an empty Fec_Abono, which stamps today's date.
            Assert.Equal(1, sitio.Sql($"SELECT COUNT(*) FROM Abono WHERE Id_Abono = {id} AND date(Fec_Abono) = date('now', 'localtime')"));
            sitio.Sql($"UPDATE Abono SET Fec_Abono = '2026-11-01 10:00:00' WHERE Id_Abono = {id}");
            // Sending the same date as the stored one keeps the stored time (10:00:00).
            n.Post("/Abono/Modify", Abono("300", "2026-11-01").Append(("Id_Abono", id + "")).ToArray());
            Assert.Equal(1, sitio.Sql($"SELECT COUNT(*) FROM Abono WHERE Id_Abono = {id} AND Fec_Abono = '2026-11-01 10:00:00'"));
            Assert.Contains(Correos("r1d1@x.mx"), c => c.Contains("por 300.00"));
            Assert.Contains("No existe la información a eliminar", n.Post("/Abono/Delete", ("ID", "0")));
            n.Post("/Abono/Delete", ("ID", id + ""));
            // Deleting the abono gives the full 1000 back to the balance.
            Assert.Equal(1000, Saldo(n, c1));
            // A residence with no e-mail must still accept an abono.
            sitio.Sql($"UPDATE Residencia SET eMail = NULL WHERE Id_Residencia = {r2}");
            Assert.Contains("Se ingreso la información", n.Post("/Abono/Add", ("Id_Cnsc_Cargo", c2 + ""), ("Id_Residencia", r2 + ""), ("Imp_Abono", "1")));
        }

        [Fact]
        public void Cada_lista_de_pagos_muestra_su_estatus()
        {
            var (n, r1, _, c1, _) = Datos("d2");
            for (int e = 1; e <= 4; e++)
                sitio.Sql($"INSERT INTO Abono (Id_Cnsc_Cargo, Id_Residencia, Imp_Abono, Estatus, Archivo) VALUES ({c1}, {r1}, 1, '{e}', 'd2e{e}.pdf')");
            // Each entry pairs a list with the statuses it must show, written as digits: "12"
            // means statuses 1 and 2. Contains works because statuses are single digits 1 to 4.
            foreach (var (p, estatus) in new[] { ("Pagos", "2"), ("PagPendiente", "12"), ("PagPorAut", "3"), ("PagAut", "3") })
            {
                string h = n.Get("/Abono/Pantalla_" + p);
                for (int e = 1; e <= 4; e++) Assert.Equal(estatus.Contains(e + ""), h.Contains($"d2e{e}.pdf"));
            }
        }

        [Fact]
        public void Autoriza_y_rechaza_abonos_capturados()
        {
            var (n, r1, r2, c1, c2) = Datos("d3");
            // An abono added with Estatus 1 sends no mail and leaves the balance at 1000 until it
            // is authorized.
            n.Post("/Abono/Add", ("Id_Cnsc_Cargo", c1 + ""), ("Id_Residencia", r1 + ""), ("Imp_Abono", "100"), ("Estatus", "1"));
            n.Post("/Abono/Add", ("Id_Cnsc_Cargo", c2 + ""), ("Id_Residencia", r2 + ""), ("Imp_Abono", "200"), ("Estatus", "1"));
            Assert.Empty(Correos("r1d3@x.mx"));
            string lista = n.Get("/Abono/Pantalla_Abonos_Capturados");
            Assert.Contains("r1d3", lista);
            Assert.Contains("r2d3", lista);
            Assert.Equal(1000, Saldo(n, c1));
            long a1 = sitio.Sql($"SELECT Id_Abono FROM Abono WHERE Id_Cnsc_Cargo = {c1}"), a2 = sitio.Sql($"SELECT Id_Abono FROM Abono WHERE Id_Cnsc_Cargo = {c2}");
            Assert.Contains("Se actualizó", Autoriza(n, "Autorizar", a1, r1, "100"));
            Assert.Contains("Se actualizó", Autoriza(n, "Rechazar", a2, r2, "200"));
            Assert.DoesNotContain("d3", n.Get("/Abono/Listar_Abonos_Capturados"));
            // Only the authorized 100 counts: 1000 - 100 = 900. The rejected 200 leaves c2 at
            // 1000.
            Assert.Equal(900, Saldo(n, c1));
            Assert.Equal(1000, Saldo(n, c2));
            Assert.Contains(Correos("r1d3@x.mx"), c => c.StartsWith("Se registró el pago de la residencia r1d3 por 100.00"));
            Assert.Contains(Correos("r2d3@x.mx"), c => c.StartsWith("Se rechazó el pago de la residencia r2d3 por 200.00"));
            // A rejected abono can no longer be authorized.
            Assert.Contains("El abono no está pendiente por autorizar", Autoriza(n, "Autorizar", a2, r2, "200"));
        }

        [Fact]
        public void Cargos_con_saldo_buscados_ordenados_exportados_y_sus_abonos()
        {
            var (n, r1, r2, c1, c2) = Datos("d4");
            // c3 is 50, paid in full by the abono below, so its balance is 0 and it must stay out
            // of the export.
            long c3 = sitio.Sql($"INSERT INTO Cargo (Id_Residencia, Imp_Cargo) VALUES ({r2}, 50); SELECT last_insert_rowid();");
            sitio.Sql($"INSERT INTO Abono (Id_Cnsc_Cargo, Id_Residencia, Imp_Abono, Fec_Abono, Estatus) VALUES " +
                $"({c1}, {r1}, 10.5, '2026-01-10', '3'), ({c2}, {r2}, 20.25, '2026-03-01', '3'), ({c3}, {r2}, 50, '2026-02-01', '3')");
            string Lista(string q) => n.Get("/Abono/Lista_Cargos_Con_Saldo?" + q);
            // r1's only abono (2026-01-10) is older than both of r2's, so ascending order puts r1
            // first.
            string asc = Lista("val=Fec_Abono"), desc = Lista("val=Fec_AbonoDesc");
            Assert.True(asc.IndexOf("r1d4") < asc.IndexOf("r2d4"));
            Assert.True(desc.IndexOf("r2d4") < desc.IndexOf("r1d4"));
            Assert.DoesNotContain("r1d4", Lista("valSearch=r2d4"));
            Assert.DoesNotContain("r2d4", Lista("valSearch=" + c1));
            Assert.Contains("r1d4", Lista("valSearch=" + c1));
            var xlsx = n.Respuesta("/Abono/Exportar_Cargos_Con_Saldo").Content.ReadAsByteArrayAsync().Result;
            using var libro = new XLWorkbook(new MemoryStream(xlsx));
            // Skip(1) drops the header row. Column 1 is the cargo id and column 4 the balance:
            // 1000 - 10.5 = 989.5 and 1000 - 20.25 = 979.75.
            var filas = libro.Worksheet(1).RowsUsed().Skip(1).Select(f => f.Cell(1).GetValue<long>() + " " + f.Cell(4).GetValue<double>());
            Assert.Equal(new[] { $"{c1} 989.5", $"{c2} 979.75" }, filas);
            string abonos = n.Get("/Abono/Listar_Cargos_Con_Abono?pId_Cnsc_Cargo=" + c2);
            Assert.Contains("<td>20.25</td>", abonos);
            Assert.DoesNotContain("<td>10.5</td>", abonos);
        }

        [Fact]
        public void Sube_el_comprobante_de_un_abono()
        {
            var n = sitio.Navegador();
            // Without a session the upload is refused before the file is looked at. With a
            // session, a request that holds no image or PDF is refused.
            Assert.Equal("No existe el usuario de la sesión", n.Rechazo("/Abono/FileUpload"));
            n.Entrar("admin", "admin123");
            Assert.Equal("Solo se aceptan imágenes y PDF", n.Rechazo("/Abono/FileUpload"));
            string nombre = n.Subir("/Abono/FileUpload", "file", "recibo.pdf", 1, 2).GetProperty("nameFile").GetString();
            Assert.Matches(@"^Abono_\d+\.pdf$", nombre);
            Assert.True(File.Exists(Path.Combine(sitio.Carpeta, "site", "Imagenes", nombre)));
        }
    }
}
