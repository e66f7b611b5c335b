/*
 * Exercises the visit (Cita) pages as a resident: registering visits, building one through a
 * capture with visitors, cancelling, and the visit log with arrivals. Residente writes a colony,
 * residence and resident user straight into the database and logs them in. Registrar posts a visit
 * and reads its number back from the reply text, and Folio asks for the current capture number. A
 * guard-house user and a second resident show which lists are shared across a colony and which
 * belong to one user.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace myhome.Tests
{
    [Collection("Sitio")]
    public class CitaTests
    {
        private readonly Sitio sitio;
        public CitaTests(Sitio sitio) { this.sitio = sitio; }

        // Un residente nuevo con su colonia y residencia, ya firmado (clave admin123: la cifrada del admin)
        private Navegador Residente()
        {
            string u = "res" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // last_insert_rowid() ties the residence to the colony just inserted. The user copies
            // the admin's stored password, so "admin123" logs in, and finds its residence by its
            // unique name.
            sitio.Sql($@"INSERT INTO Colonia (Nom_Colonia) VALUES ('Col {u}');
                INSERT INTO Residencia (Id_Colonia, Nom_Residencia) VALUES (last_insert_rowid(), 'Casa {u}');
                INSERT INTO Usuario (Login_Usuario, Clave_Usuario, Bit_Residente, Id_Residencia, Id_Colonia)
                SELECT '{u}', a.Clave_Usuario, 1, r.Id_Residencia, r.Id_Colonia FROM Usuario a, Residencia r
                WHERE a.Login_Usuario = 'admin' AND r.Nom_Residencia = 'Casa {u}';");
            var n = sitio.Navegador();
            // The login reply's Message is the resident home path, which confirms the row is taken
            // as a resident.
            Assert.Equal("/Home_Residente", n.Entrar(u, "admin123").GetProperty("Message").GetString());
            return n;
        }

        private static string Msg(Navegador n, string respuesta) => n.Json(respuesta).GetProperty("Message").GetString();
        private static int Folio(Navegador n) => n.Json(n.Get("/Cita/FolioCaptura?pId_Cita=0"))[0].GetProperty("Id_Cita").GetInt32();

        private static int Registrar(Navegador n, string persona, string tipo, string fecha)
        {
            string m = Msg(n, n.Post("/Cita/Registrar_Cita", ("pNom_Persona", persona), ("pTipoCita", tipo), ("pFecha", fecha), ("pHora", "10:00"), ("pMotivo", "Comida")));
            Assert.StartsWith("Se genero la cita ", m);
            // The prefix "Se genero la cita " is 18 characters, so for "Se genero la cita 42"
            // Substring(18) gives "42".
            return int.Parse(m.Substring(18));
        }

        [Fact]
        public void Registra_visitas_las_lista_y_baja_su_QR()
        {
            var n = Residente();
            Assert.Contains("pNom_Persona", n.Get("/Cita/Pantalla_Registrar"));
            Assert.Contains("Servicio", n.Get("/Cita/Combo_Tipo_Cita"));
            int a = Registrar(n, "Ana Uno", "1", "2026-05-01"), b = Registrar(n, "Beto Dos", "2", "2026-05-02");
            string lista = n.Get("/Cita/Pantalla_Cita");
            Assert.Contains("Visitas en proceso: 2", lista);
            // The regex needs the cells in this order: id, person, then type 2 shown as Servicio.
            Assert.Matches($@"<td>{b}</td>\s*<td>Beto Dos</td>\s*<td>Servicio</td>", lista);
            foreach (var p in new[] { "Pantalla_Cita_Nueva", "Pantalla_Visitas", "Pantalla_Visitas_Vigentes" })
                Assert.Contains($"Cita {a}:", n.Get("/Cita/" + p));
            // A guard-house user in visit a's colony, with the stored password that matches
            // "admin123". It sees visit b on the current-visits page, so that page spans the
            // colony.
            sitio.Sql($"INSERT INTO Usuario (Login_Usuario, Clave_Usuario, Bit_Caseta, Id_Colonia) SELECT 'cas{a}', '{Sitio.Cifrada}', 1, Id_Colonia FROM Cita WHERE Id_Cita = {a}");
            var caseta = sitio.Navegador();
            caseta.Entrar("cas" + a, "admin123");
            Assert.Contains($"Cita {b}:", caseta.Get("/Cita/Pantalla_Visitas_Vigentes"));
            foreach (int id in new[] { a, b })
            {
                // La liga de la lista baja el JPEG que la visita registró
                string liga = WebUtility.HtmlDecode(Regex.Match(lista, $@"Cita {id}:\s*<a href=""([^""]+)""").Groups[1].Value);
                // Takes what follows the first '=', which is the fullName value, unescapes it and
                // keeps only the file name.
                string archivo = Path.GetFileName(Uri.UnescapeDataString(liga.Substring(liga.IndexOf('=') + 1)));
                Assert.StartsWith($"Cita_{id}_", archivo);
                var r = n.Respuesta(liga);
                // The download name is always "cita.jpg", whatever name the file has on disk.
                Assert.Equal("cita.jpg", r.Content.Headers.ContentDisposition.FileName);
                byte[] bytes = r.Content.ReadAsByteArrayAsync().Result;
                Assert.Equal(File.ReadAllBytes(Path.Combine(sitio.Carpeta, "site", "Imagenes", archivo)), bytes);
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, bytes.Take(2));
                // A browser with no session is redirected to "/" instead of getting the file.
                Assert.Equal("/", sitio.Navegador().Respuesta(liga).Headers.Location.OriginalString);
            }
            Assert.DoesNotContain("appSettings", n.Get("/Cita/Download?fullName=/Web.config"));
            // Las visitas son del usuario; una fecha que no es fecha se contesta
            var otro = Residente();
            Assert.Contains("Visitas en proceso: 0", otro.Get("/Cita/Lista_Cita"));
            Assert.Equal("La fecha de la cita no es válida",
                Msg(otro, otro.Post("/Cita/Registrar_Cita", ("pNom_Persona", "X"), ("pTipoCita", "1"), ("pFecha", "mañana"))));
        }

        [Fact]
        public void Captura_con_dos_visitantes_quita_uno_y_finaliza()
        {
            var n = Residente();
            Assert.Contains("FolioCaptura", n.Get("/Cita/Pantalla_Mtto_Cita?pId_Cita=0"));
            int id = Folio(n);
            // Asking again returns the same number, so the open capture is reused.
            Assert.Equal(id, Folio(n));
            foreach (var p in new[] { "Luis Uno", "Marta Dos" })
                n.Post("/Cita/Agregar_Visitante", ("Id_Cita", id + ""), ("Nom_Persona", p), ("Celular", "555"), ("eMail", "v@x.mx"));
            n.Post("/Cita/Quitar_Visitante", ("Id_Cita", id + ""), ("Nom_Persona", "Luis Uno"));
            string v = n.Get($"/Cita/Lista_Visitantes?pId_Cita={id}");
            Assert.Contains("Marta Dos", v);
            Assert.DoesNotContain("Luis Uno", v);
            // Type 3 is the one listed as Entrega below.
            n.Post("/Cita/Guardar_Captura", ("pId_Cita", id + ""), ("pDesc_TipoCita", "3"), ("pFec_Cita", "2026-06-01"), ("pHora_Cita", "18:00"), ("pDesc_Motivo", "Cena"));
            Assert.Equal($"Se genero la cita {id}", Msg(n, n.Post("/Cita/Finalizar", ("Id_Cita", id + ""))));
            // The finalized row keeps the remaining visitor, the captured time and motive, and
            // status En proceso, followed by a cell starting Cita_{id}_.
            Assert.Matches($@"<td>{id}</td>\s*<td>Marta Dos</td>\s*<td>Entrega</td>.*<td>18:00</td>\s*<td>Cena</td>\s*<td>En proceso</td>\s*<td>Cita_{id}_",
                n.Get("/Cita/Lista_Cita"));
            // Once finalized the capture is gone, and the next Folio gives a new number.
            Assert.Equal("No existe la captura", Msg(n, n.Post("/Cita/Finalizar", ("Id_Cita", id + ""))));
            Assert.NotEqual(id, Folio(n));
        }

        [Fact]
        public void Cancela_una_visita_y_una_captura()
        {
            var n = Residente();
            int a = Registrar(n, "Uno", "1", "2026-07-01");
            Registrar(n, "Dos", "1", "2026-07-02");
            Assert.Equal("Se ingreso la información", Msg(n, n.Post("/Cita/Cancelar_Cita", ("Id_Cita", a + ""))));
            string l = n.Get("/Cita/Lista_Cita");
            Assert.Contains("Visitas en proceso: 1", l);
            // The cancelled visit stays in the list as Cancelada but no longer counts as in
            // progress.
            Assert.Matches($@"<td>{a}</td>.*<td>Cancelada</td>", l);
            // A second cancel fails because the visit is no longer in progress.
            Assert.Equal("No existe la cita en proceso", Msg(n, n.Post("/Cita/Cancelar_Cita", ("Id_Cita", a + ""))));
            int c = Folio(n);
            n.Post("/Cita/Agregar_Visitante", ("Id_Cita", c + ""), ("Nom_Persona", "Tres"));
            n.Post("/Cita/Cancelar", ("Id_Cita", c + ""));
            // Adds the Cita and Cita_Visitante counts for the capture. 0 means Cancelar deleted
            // both the capture and its visitor.
            Assert.Equal(0, sitio.Sql($"SELECT (SELECT COUNT(*) FROM Cita WHERE Id_Cita = {c}) + (SELECT COUNT(*) FROM Cita_Visitante WHERE Id_Cita = {c})"));
        }

        [Fact]
        public void Bitacora_entre_fechas_y_sin_ellas_con_arribos()
        {
            var n = Residente();
            int a = Registrar(n, "Vis Mayo", "1", "2026-05-10"), b = Registrar(n, "Vis Junio", "2", "2026-06-10");
            // Values follow the table's column order: visit b, the person, then arrival 10:05 and
            // exit 12:00.
            sitio.Sql($"INSERT INTO Cita_Arribo VALUES ({b}, 'Vis Junio', '2026-06-10 10:05', '2026-06-10 12:00')");
            string todo = n.Get("/Cita/Pantalla_Bitacora");
            Assert.Contains("Vis Mayo", todo);
            Assert.Contains("2026-06-10 10:05", todo);
            string junio = n.Get("/Cita/Lista_Bitacora_Visitantes?pFecIni=2026-06-01&pFecFin=2026-06-30");
            Assert.Contains("Vis Junio", junio);
            // The June range leaves out the May visit.
            Assert.DoesNotContain("Vis Mayo", junio);
            Assert.Contains("2026-06-10 12:00", n.Get($"/Cita/ArriboSalida_Cita?pId_Cita={b}"));
            // Visit a has no arrival row, so no June date appears for it.
            Assert.DoesNotContain("2026-06-10", n.Get($"/Cita/ArriboSalida_Cita?pId_Cita={a}"));
        }
    }
}
