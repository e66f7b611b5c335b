/*
 * Data access for reports, notices, marketplace and counters under the "Consulta" module. It also
 * covers mark-as-seen and lookup for the "Aviso" and "Anuncio" modules. Every read is a
 * WebApiDB.Listar<T> call and every write a WebApiDB.Operacion call.
 */
using myhome.Models;
using System.Collections.Generic;

namespace myhome.DataBase
{
    public class ConsultaDB
    {
        /// <summary>
        /// The four monthly reports send the same Anio and Mes pair and differ only in operation
        /// code and row type.
        /// </summary>
        public List<rptEdoCuentaColonia> Estado_Cuenta_Colonia(Acceso entrada, int Anio, int Mes) { return WebApiDB.Listar<rptEdoCuentaColonia>(entrada, "Consulta", "ECC", new { Anio = Anio, Mes = Mes }); }
        public List<rptEdoCuentaResidencia> Estado_Cuenta_Residencia(Acceso entrada, int Anio, int Mes) { return WebApiDB.Listar<rptEdoCuentaResidencia>(entrada, "Consulta", "ECR", new { Anio = Anio, Mes = Mes }); }
        public List<rptIngresosColonia> Ingresos_Colonia(Acceso entrada, int Anio, int Mes) { return WebApiDB.Listar<rptIngresosColonia>(entrada, "Consulta", "ING", new { Anio = Anio, Mes = Mes }); }
        public List<rptGastosColonia> Gastos_Colonia(Acceso entrada, int Anio, int Mes) { return WebApiDB.Listar<rptGastosColonia>(entrada, "Consulta", "GAS", new { Anio = Anio, Mes = Mes }); }
        public List<cons_Aviso> Comunica_Complejo(Acceso entrada) { return WebApiDB.Listar<cons_Aviso>(entrada, "Consulta", "CC", null); }
        public List<cons_Aviso> Comunica_Residentes(Acceso entrada) { return WebApiDB.Listar<cons_Aviso>(entrada, "Consulta", "CR", null); }
        /// <summary>
        /// A null Filtro is replaced by an empty string before sending, so the parameter always
        /// carries a string.
        /// </summary>
        public List<Marketplace> Marketplace(Acceso entrada, string Filtro) { return WebApiDB.Listar<Marketplace>(entrada, "Consulta", "MP", new { Filtro = Filtro ?? "" }); }
        public List<cons_Contadores> Contadores(Acceso entrada) { return WebApiDB.Listar<cons_Contadores>(entrada, "Consulta", "CNT", null); }
    }

    public class AvisoDB
    {
        /// <summary>
        /// Aviso and Anuncio use the same pair of codes, MV to mark as seen and LP to look up by
        /// id, each under its own module name.
        /// </summary>
        public bool MarcaAvisoVisto(Acceso entrada, int Id_Aviso) { return WebApiDB.Operacion(entrada, "Aviso", "MV", new { Id_Aviso = Id_Aviso }); }
        public List<Aviso> Dato_Aviso_Consulta(Acceso entrada, int Id_Aviso) { return WebApiDB.Listar<Aviso>(entrada, "Aviso", "LP", new { Id_Aviso = Id_Aviso }); }
    }

    public class AnuncioDB
    {
        public bool MarcaAnuncioVisto(Acceso entrada, int Id_Anuncio) { return WebApiDB.Operacion(entrada, "Anuncio", "MV", new { Id_Anuncio = Id_Anuncio }); }
        public List<Anuncio> Dato_Anuncio_Consulta(Acceso entrada, int Id_Anuncio) { return WebApiDB.Listar<Anuncio>(entrada, "Anuncio", "LP", new { Id_Anuncio = Id_Anuncio }); }
    }
}
