/*
 * Read-only queries for reports, notices, marketplace and counters, plus marking notices and
 * announcements as seen. ConsultaBL forwards to ConsultaDB for everything except Bitacora_Visitas,
 * which goes to CitaDB's generic log query with cons_Bitacora_Visitas as the row type. AvisoBL and
 * AnuncioBL each pair a mark-as-seen write with a lookup by id.
 */
using myhome.DataBase;
using myhome.Models;
using System;
using System.Collections.Generic;

namespace myhome.BussinesLogic
{
    public class ConsultaBL
    {
        /// <summary>
        /// The four monthly reports take year and month as plain ints and pass them on without
        /// range checks.
        /// </summary>
        public List<rptEdoCuentaColonia> Estado_Cuenta_Colonia(Acceso entrada, int Anio, int Mes) { return new ConsultaDB().Estado_Cuenta_Colonia(entrada, Anio, Mes); }
        public List<rptEdoCuentaResidencia> Estado_Cuenta_Residencia(Acceso entrada, int Anio, int Mes) { return new ConsultaDB().Estado_Cuenta_Residencia(entrada, Anio, Mes); }
        public List<rptIngresosColonia> Ingresos_Colonia(Acceso entrada, int Anio, int Mes) { return new ConsultaDB().Ingresos_Colonia(entrada, Anio, Mes); }
        public List<rptGastosColonia> Gastos_Colonia(Acceso entrada, int Anio, int Mes) { return new ConsultaDB().Gastos_Colonia(entrada, Anio, Mes); }
        public List<cons_Aviso> Comunica_Complejo(Acceso entrada) { return new ConsultaDB().Comunica_Complejo(entrada); }
        public List<cons_Aviso> Comunica_Residentes(Acceso entrada) { return new ConsultaDB().Comunica_Residentes(entrada); }
        /// <summary>
        /// A null Filtro is turned into an empty string by ConsultaDB before sending.
        /// </summary>
        public List<Marketplace> Marketplace(Acceso entrada, string Filtro) { return new ConsultaDB().Marketplace(entrada, Filtro); }
        public List<cons_Bitacora_Visitas> Bitacora_Visitas(Acceso entrada, DateTime FecIni, DateTime FecFin, string TipoCita) { return new CitaDB().Bitacora_Visitas<cons_Bitacora_Visitas>(entrada, FecIni, FecFin, TipoCita); }
        public List<cons_Contadores> Contadores(Acceso entrada) { return new ConsultaDB().Contadores(entrada); }
    }

    public class AvisoBL
    {
        /// <summary>
        /// MarcaAvisoVisto returns the data layer's bool, while the lookup beside it returns a list
        /// even for one id.
        /// </summary>
        public bool MarcaAvisoVisto(Acceso entrada, int Id_Aviso) { return new AvisoDB().MarcaAvisoVisto(entrada, Id_Aviso); }
        public List<Aviso> Dato_Aviso_Consulta(Acceso entrada, int Id_Aviso) { return new AvisoDB().Dato_Aviso_Consulta(entrada, Id_Aviso); }
    }

    public class AnuncioBL
    {
        public bool MarcaAnuncioVisto(Acceso entrada, int Id_Anuncio) { return new AnuncioDB().MarcaAnuncioVisto(entrada, Id_Anuncio); }
        public List<Anuncio> Dato_Anuncio_Consulta(Acceso entrada, int Id_Anuncio) { return new AnuncioDB().Dato_Anuncio_Consulta(entrada, Id_Anuncio); }
    }
}
