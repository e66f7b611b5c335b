/*
 * Business layer for appointments and visitor logs, forwarding every call to a fresh CitaDB with
 * the arguments untouched. The capture methods (Agregar_Visitante, Quitar_Visitante,
 * Guardar_Captura, Finalizar, Cancelar, Cancelar_Cita) take the appointment id as a string.
 * Lookups such as DatosVisitante and ArriboSalida_Cita take it as an int. Dates and times arrive
 * as text in Registrar_Cita and Guardar_Captura, but as DateTime in Bitacora_Visitas, where the
 * data layer formats them.
 */
using myhome.DataBase;
using myhome.Models;
using System;
using System.Collections.Generic;

namespace myhome.BussinesLogic
{
    public class CitaBL
    {
        public bool Registrar_Cita(Acceso entrada, string Nom_Persona, string TipoCita, string Fecha, string Hora, string Motivo, out int Id_Cita) { return new CitaDB().Registrar_Cita(entrada, Nom_Persona, TipoCita, Fecha, Hora, Motivo, out Id_Cita); }
        public bool Finalizar_Archivo(Acceso entrada, int Id_Cita, string Archivo) { return new CitaDB().Finalizar_Archivo(entrada, Id_Cita, Archivo); }
        /// <summary>
        /// Bitacora_Visitas is generic in CitaDB; here the rows are read as BitacVisita, while
        /// ConsultaBL reads the same call as cons_Bitacora_Visitas.
        /// </summary>
        public List<BitacVisita> Bitacora_Visitas(Acceso entrada, DateTime FecIni, DateTime FecFin, string TipoCita) { return new CitaDB().Bitacora_Visitas<BitacVisita>(entrada, FecIni, FecFin, TipoCita); }
        public List<Cita> Listar(Acceso entrada, out int Total_Enproceso) { return new CitaDB().Listar(entrada, out Total_Enproceso); }
        public List<CitaCapturaVisitante> DatosVisitante(Acceso entrada, int Id_Cita) { return new CitaDB().DatosVisitante(entrada, Id_Cita); }
        /// <summary>
        /// Id_Cita is taken from the first header row, giving the caller the id of the capture to
        /// use with the string-id methods below.
        /// </summary>
        public List<CitaCaptura> DatosEncabezado(Acceso entrada, out int Id_Cita) { return new CitaDB().DatosEncabezado(entrada, out Id_Cita); }
        public bool Agregar_Visitante(Acceso entrada, string Id_Cita, string Nom_Persona, string Celular, string eMail) { return new CitaDB().Agregar_Visitante(entrada, Id_Cita, Nom_Persona, Celular, eMail); }
        public bool Quitar_Visitante(Acceso entrada, string Id_Cita, string Nom_Persona) { return new CitaDB().Quitar_Visitante(entrada, Id_Cita, Nom_Persona); }
        public bool Guardar_Captura(Acceso entrada, string Id_Cita, string Desc_TipoCita, string Fec_Cita, string Hora_Cita, string Desc_Motivo) { return new CitaDB().Guardar_Captura(entrada, Id_Cita, Desc_TipoCita, Fec_Cita, Hora_Cita, Desc_Motivo); }
        public bool Finalizar(Acceso entrada, string Id_Cita, out int Id_Cita_Final) { return new CitaDB().Finalizar(entrada, Id_Cita, out Id_Cita_Final); }
        public bool Cancelar(Acceso entrada, string Id_Cita) { return new CitaDB().Cancelar(entrada, Id_Cita); }
        public bool Cancelar_Cita(Acceso entrada, string Id_Cita) { return new CitaDB().Cancelar_Cita(entrada, Id_Cita); }
        public List<ArriboSalida> ArriboSalida_Cita(Acceso entrada, int Id_Cita) { return new CitaDB().ArriboSalida_Cita(entrada, Id_Cita); }
    }
}
