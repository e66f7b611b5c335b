/*
 * Lookup lists for drop-down controls, each fetched through a fresh ComboDB; every method returns
 * the Combo items of one catalog. Nothing is cached here, so repeated calls repeat the request.
 */
using myhome.DataBase;
using myhome.Models;
using System.Collections.Generic;

namespace myhome.BussinesLogic
{
    public class ComboBL
    {
        public List<Combo> Listar_Residencia(Acceso entrada) { return new ComboDB().Listar_Residencia(entrada); }
        public List<Combo> Listar_Tipo_Cargo(Acceso entrada) { return new ComboDB().Listar_Tipo_Cargo(entrada); }
        public List<Combo> Listar_Tipo_Pago(Acceso entrada) { return new ComboDB().Listar_Tipo_Pago(entrada); }
        /// <summary>
        /// Listar_Año maps to the catalog name "Anio" in ComboDB, spelled without the ñ.
        /// </summary>
        public List<Combo> Listar_Año(Acceso entrada) { return new ComboDB().Listar_Año(entrada); }
        public List<Combo> Listar_Mes(Acceso entrada) { return new ComboDB().Listar_Mes(entrada); }
        public List<Combo> Listar_Tipo_Cita(Acceso entrada) { return new ComboDB().Listar_Tipo_Cita(entrada); }
        public List<Combo> Listar_mp_Categoria(Acceso entrada) { return new ComboDB().Listar_mp_Categoria(entrada); }
        public List<Combo> Listar_Categoria(Acceso entrada) { return new ComboDB().Listar_Categoria(entrada); }
        public List<Combo> Listar_Tipo_Colonia(Acceso entrada) { return new ComboDB().Listar_Tipo_Colonia(entrada); }
    }
}
