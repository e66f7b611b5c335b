/*
 * Data access for payments and charges through WebApiDB, always under the module name "Abono".
 * Reads use WebApiDB.Listar<T> and return typed lists; writes use WebApiDB.Operacion and return
 * its bool. The operation code string picks the action. Parameters go as an anonymous object, as
 * the whole Abono, or as null when none are needed.
 */
using myhome.Models;
using System.Collections.Generic;

namespace myhome.DataBase
{
    public class AbonoDB
    {
        /// <summary>
        /// The three Pago lists differ only in operation code; no parameters besides the session
        /// are sent.
        /// </summary>
        public List<Pago> Listar_Pagos_Pendientes(Acceso entrada) { return WebApiDB.Listar<Pago>(entrada, "Abono", "LPP", null); }
        public List<Pago> Listar_Pagos_Pendientes_Autorizar(Acceso entrada) { return WebApiDB.Listar<Pago>(entrada, "Abono", "LPA", null); }
        public List<Pago> Listar_Pagos_Autorizados(Acceso entrada) { return WebApiDB.Listar<Pago>(entrada, "Abono", "LAU", null); }
        public List<Abono> Listar_Cargos_Con_Saldo(Acceso entrada) { return WebApiDB.Listar<Abono>(entrada, "Abono", "LCS", null); }
        /// <summary>
        /// Datos_Cargo and Listar_Cargos_Con_Abono send the same Id_Cnsc_Cargo parameter under
        /// different codes.
        /// </summary>
        public List<Abono> Datos_Cargo(Acceso entrada, int Id_Cnsc_Cargo) { return WebApiDB.Listar<Abono>(entrada, "Abono", "DC", new { Id_Cnsc_Cargo = Id_Cnsc_Cargo }); }
        public List<Abono> Listar_Cargos_Con_Abono(Acceso entrada, int Id_Cnsc_Cargo) { return WebApiDB.Listar<Abono>(entrada, "Abono", "LCA", new { Id_Cnsc_Cargo = Id_Cnsc_Cargo }); }
        public List<Abono> Datos_Cargo_Abono(Acceso entrada, int Id_Abono) { return WebApiDB.Listar<Abono>(entrada, "Abono", "DCA", new { Id_Abono = Id_Abono }); }
        public List<Abono> Listar_Abonos_Capturados(Acceso entrada) { return WebApiDB.Listar<Abono>(entrada, "Abono", "LAC", null); }
        public List<Abono> Listar(Acceso entrada) { return WebApiDB.Listar<Abono>(entrada, "Abono", "L", null); }
        public List<Abono> Dato_Abono(Acceso entrada, int Id_Abono) { return WebApiDB.Listar<Abono>(entrada, "Abono", "LP", new { Id_Abono = Id_Abono }); }

        /// <summary>
        /// Registrar and Actualizar send the full Abono, while the other writes send only Id_Abono.
        /// </summary>
        public bool Rechazar_Captura_Abono(Acceso entrada, int Id_Abono) { return WebApiDB.Operacion(entrada, "Abono", "RCA", new { Id_Abono = Id_Abono }); }
        public bool Autorizar_Captura_Abono(Acceso entrada, int Id_Abono) { return WebApiDB.Operacion(entrada, "Abono", "ACA", new { Id_Abono = Id_Abono }); }
        public bool Registrar(Acceso entrada, Abono abono) { return WebApiDB.Operacion(entrada, "Abono", "I", abono); }
        public bool Actualizar(Acceso entrada, Abono abono) { return WebApiDB.Operacion(entrada, "Abono", "U", abono); }
        public bool Eliminar(Acceso entrada, int Id_Abono) { return WebApiDB.Operacion(entrada, "Abono", "D", new { Id_Abono = Id_Abono }); }
    }
}
