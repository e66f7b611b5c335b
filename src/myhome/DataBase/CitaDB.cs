/*
 * Data access for appointments under the module name "Cita". Calls that only succeed or fail use
 * WebApiDB.Operacion. Calls that must read back an id or a total use WebApiDB.Ejecutar and pick
 * values out of the returned DataSet by table, row and column name. Plain lists use
 * WebApiDB.Listar<T>.
 */
using myhome.Models;
using System;
using System.Collections.Generic;
using System.Data;

namespace myhome.DataBase
{
    public class CitaDB
    {
        public bool Registrar_Cita(Acceso entrada, string Nom_Persona, string TipoCita, string Fecha, string Hora, string Motivo, out int Id_Cita)
        {
            DataSet Data1 = WebApiDB.Ejecutar(entrada, "Cita", "I", new { Nom_Persona = Nom_Persona, Id_TipoCita = TipoCita, Fec_Cita = Fecha, Hora_Cita = Hora, Desc_Motivo = Motivo });
            // The new id is read from the Id_Cita column of the first row. A missing row throws,
            // and a DBNull value makes Convert.ToInt32 throw InvalidCastException, so true is only
            // returned once an id has been read.
            Id_Cita = Convert.ToInt32(Data1.Tables[0].Rows[0]["Id_Cita"]);
            return true;
        }

        public bool Finalizar_Archivo(Acceso entrada, int Id_Cita, string Archivo) { return WebApiDB.Operacion(entrada, "Cita", "FA", new { Id_Cita = Id_Cita, Archivo = Archivo }); }

        // La bitácora de visitas que leen CitaBL y ConsultaBL
        public List<T> Bitacora_Visitas<T>(Acceso entrada, DateTime FecIni, DateTime FecFin, string TipoCita) where T : new()
        {
            // Both dates are sent as yyyy-MM-dd text, so any time of day on FecIni or FecFin is
            // dropped.
            return WebApiDB.Listar<T>(entrada, "Cita", "BIT", new { Fec_Ini = FecIni.ToString("yyyy-MM-dd"), Fec_Fin = FecFin.ToString("yyyy-MM-dd"), Id_TipoCita = TipoCita });
        }

        // Las citas del usuario y cuántas siguen en proceso
        public List<Cita> Listar(Acceso entrada, out int Total_Enproceso)
        {
            // The result holds two tables in a fixed order. Table 0 has the appointment rows,
            // converted by WebApiDB.Filas, and table 1 has a row carrying Total_Enproceso.
            DataSet Data1 = WebApiDB.Ejecutar(entrada, "Cita", "L", null);
            Total_Enproceso = Convert.ToInt32(Data1.Tables[1].Rows[0]["Total_Enproceso"]);
            return WebApiDB.Filas<Cita>(Data1.Tables[0]);
        }

        public List<CitaCapturaVisitante> DatosVisitante(Acceso entrada, int Id_Cita) { return WebApiDB.Listar<CitaCapturaVisitante>(entrada, "Cita", "LV", new { Id_Cita = Id_Cita }); }

        // El encabezado de la captura en proceso del usuario (se abre una si no hay)
        public List<CitaCaptura> DatosEncabezado(Acceso entrada, out int Id_Cita)
        {
            List<CitaCaptura> results = WebApiDB.Listar<CitaCaptura>(entrada, "Cita", "ENC", null);
            // Indexing [0] needs at least one header row; an empty list throws
            // ArgumentOutOfRangeException.
            Id_Cita = results[0].Id_Cita;
            return results;
        }

        public bool Agregar_Visitante(Acceso entrada, string Id_Cita, string Nom_Persona, string Celular, string eMail) { return WebApiDB.Operacion(entrada, "Cita", "AV", new { Id_Cita = Id_Cita, Nom_Persona = Nom_Persona, Celular = Celular, eMail = eMail }); }
        public bool Quitar_Visitante(Acceso entrada, string Id_Cita, string Nom_Persona) { return WebApiDB.Operacion(entrada, "Cita", "QV", new { Id_Cita = Id_Cita, Nom_Persona = Nom_Persona }); }
        public bool Guardar_Captura(Acceso entrada, string Id_Cita, string Desc_TipoCita, string Fec_Cita, string Hora_Cita, string Desc_Motivo) { return WebApiDB.Operacion(entrada, "Cita", "GC", new { Id_Cita = Id_Cita, Desc_TipoCita = Desc_TipoCita, Fec_Cita = Fec_Cita, Hora_Cita = Hora_Cita, Desc_Motivo = Desc_Motivo }); }

        public bool Finalizar(Acceso entrada, string Id_Cita, out int Id_Cita_Final)
        {
            DataSet Data1 = WebApiDB.Ejecutar(entrada, "Cita", "FIN", new { Id_Cita = Id_Cita });
            // The final id is read from the returned row rather than echoed from the string
            // Id_Cita passed in.
            Id_Cita_Final = Convert.ToInt32(Data1.Tables[0].Rows[0]["Id_Cita"]);
            return true;
        }

        /// <summary>
        /// Cancelar and Cancelar_Cita send the same Id_Cita payload under different codes, CAN and
        /// CC.
        /// </summary>
        public bool Cancelar(Acceso entrada, string Id_Cita) { return WebApiDB.Operacion(entrada, "Cita", "CAN", new { Id_Cita = Id_Cita }); }
        public bool Cancelar_Cita(Acceso entrada, string Id_Cita) { return WebApiDB.Operacion(entrada, "Cita", "CC", new { Id_Cita = Id_Cita }); }
        public List<ArriboSalida> ArriboSalida_Cita(Acceso entrada, int Id_Cita) { return WebApiDB.Listar<ArriboSalida>(entrada, "Cita", "AS", new { Id_Cita = Id_Cita }); }
    }
}
