/*
 * Property-only result shapes for queries and reports. They cover account statements per charge
 * type and per residence, income and expense listings, and notices and marketplace ads in summary
 * and detail form. They also cover the visit log and a row of unseen or pending counters.
 */
namespace myhome.Models
{
    /// <summary>
    /// Each statement row carries charge, payment and balance amounts. The classes do not check
    /// that the balance equals charge minus payment.
    /// </summary>
    public class rptEdoCuentaColonia
    {
        public string Tipo_Cargo { get; set; }
        public double Imp_Cargo { get; set; }
        public double Imp_Abono { get; set; }
        public double Imp_Saldo { get; set; }
    }

    public class rptEdoCuentaResidencia
    {
        public string Residencia { get; set; }
        public double Imp_Cargo { get; set; }
        public double Imp_Abono { get; set; }
        public double Imp_Saldo { get; set; }
    }

    /// <summary>
    /// Income rows name the residence and payment type as text, not ids, and keep the date as a
    /// string.
    /// </summary>
    public class rptIngresosColonia
    {
        public string Residencia { get; set; }
        public string Tipo_Pago { get; set; }
        public string Fec_Abono { get; set; }
        public double Imp_Abono { get; set; }
    }

    public class rptGastosColonia
    {
        public string Concepto { get; set; }
        public string Fec_Gasto { get; set; }
        public double Imp_Gasto { get; set; }
    }

    /// <summary>
    /// cons_Aviso is the list form of Aviso: it drops Descripcion and adds Bit_Visto, a per-row
    /// seen flag.
    /// </summary>
    public class cons_Aviso
    {
        public int Id_Aviso { get; set; }
        public string Titulo { get; set; }
        public string Fec_Aviso { get; set; }
        public bool Bit_Visto { get; set; }
    }

    public class Aviso
    {
        public int Id_Aviso { get; set; }
        public string Titulo { get; set; }
        public string Descripcion { get; set; }
        public string Fec_Aviso { get; set; }
    }

    /// <summary>
    /// Marketplace relates to Anuncio the same way: it has no Descripcion or Telefono, but it adds
    /// Bit_Visto.
    /// </summary>
    public class Marketplace
    {
        public int Id_Anuncio { get; set; }
        public string Titulo { get; set; }
        public string Categoria { get; set; }
        public double Precio { get; set; }
        public bool Bit_Visto { get; set; }
    }

    public class Anuncio
    {
        public int Id_Anuncio { get; set; }
        public string Titulo { get; set; }
        public string Descripcion { get; set; }
        public string Categoria { get; set; }
        public double Precio { get; set; }
        public string Telefono { get; set; }
    }

    /// <summary>
    /// Adds no members, so it carries exactly the fields of BitacVisita under another name.
    /// </summary>
    public class cons_Bitacora_Visitas : BitacVisita
    {
    }

    /// <summary>
    /// Four integer counts returned together in one row, for example Avisos_No_Vistos beside
    /// Pagos_Pendientes.
    /// </summary>
    public class cons_Contadores
    {
        public int Avisos_No_Vistos { get; set; }
        public int Anuncios_No_Vistos { get; set; }
        public int Pagos_Pendientes { get; set; }
        public int Visitas_En_Proceso { get; set; }
    }
}
