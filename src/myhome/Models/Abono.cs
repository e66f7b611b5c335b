/*
 * Property-only classes for payments (abonos) made against charges on a residence. They hold no
 * logic.
 */
namespace myhome.Models
{
    public class Abono
    {
        public int Id_Abono { get; set; }
        public int Id_Cnsc_Cargo { get; set; }
        public int Id_Residencia { get; set; }
        /// <summary>
        /// The cb...add strings sit beside the numeric ids, such as cbResidenciaadd next to
        /// Id_Residencia, as separate values.
        /// </summary>
        public string cbResidenciaadd { get; set; }
        public string cbTipo_Cargoadd { get; set; }
        public int Id_Tipo_Pago { get; set; }
        public string cbTipo_Pagoadd { get; set; }
        public double Imp_Cargo { get; set; }
        public double Imp_Abono { get; set; }
        /// <summary>
        /// Imp_Saldo is stored as given, and nothing here computes it from Imp_Cargo and Imp_Abono.
        /// </summary>
        public double Imp_Saldo { get; set; }
        /// <summary>
        /// Dates travel as strings, not DateTime, so their format is whatever the sender uses.
        /// </summary>
        public string Fec_Abono { get; set; }
        public string Estatus { get; set; }
        public string Con_Abonos { get; set; }
        public string Archivo { get; set; }
    }

    /// <summary>
    /// Pago is a narrower form of Abono with no charge amount, balance, payment type or payment
    /// count.
    /// </summary>
    public class Pago
    {
        public int Id_Abono { get; set; }
        public int Id_Cnsc_Cargo { get; set; }
        public int Id_Residencia { get; set; }
        public string cbResidenciaadd { get; set; }
        public double Imp_Abono { get; set; }
        public string Fec_Abono { get; set; }
        public string Estatus { get; set; }
        public string Archivo { get; set; }
    }
}
