/*
 * Property-only classes describing appointments (citas) from several angles. They cover the full
 * record, a visit log entry, capture forms for the appointment and for the visitor's contact data,
 * and arrival and departure times. All of them share Id_Cita as the common key.
 */
namespace myhome.Models
{
    public class Cita
    {
        public int Id_Cita { get; set; }
        public string Nom_Persona { get; set; }
        public string Desc_TipoCita { get; set; }
        /// <summary>
        /// Date and time are kept as two separate strings rather than one DateTime.
        /// </summary>
        public string Fec_Cita { get; set; }
        public string Hora_Cita { get; set; }
        public string Desc_Motivo { get; set; }
        public string Estatus { get; set; }
        public string Archivo { get; set; }
    }

    /// <summary>
    /// BitacVisita adds the residence and arrival and departure times. cons_Bitacora_Visitas in
    /// Consulta.cs derives from it without adding members.
    /// </summary>
    public class BitacVisita
    {
        public int Id_Cita { get; set; }
        public string Nom_Persona { get; set; }
        public string Desc_TipoCita { get; set; }
        public string Fec_Cita { get; set; }
        public string Residencia { get; set; }
        public string Fec_Arribo { get; set; }
        public string Fec_Salida { get; set; }
    }

    public class CitaCaptura
    {
        public int Id_Cita { get; set; }
        public string Desc_TipoCita { get; set; }
        public string Fec_Cita { get; set; }
        public string Hora_Cita { get; set; }
        public string Desc_Motivo { get; set; }
    }

    public class CitaCapturaVisitante
    {
        public int Id_Cita { get; set; }
        public string Nom_Persona { get; set; }
        public string Celular { get; set; }
        public string eMail { get; set; }
    }

    /// <summary>
    /// ArriboSalida carries only the name and the two timestamps for one Id_Cita.
    /// </summary>
    public class ArriboSalida
    {
        public int Id_Cita { get; set; }
        public string Nom_Persona { get; set; }
        public string Fec_Arribo { get; set; }
        public string Fec_Salida { get; set; }
    }
}
