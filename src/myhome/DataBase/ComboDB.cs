/*
 * Fetches drop-down catalogs through one private helper. It calls WebApiDB.Listar<Combo> under the
 * module "Combo", with the catalog name as the operation code and no parameters.
 */
using myhome.Models;
using System.Collections.Generic;

namespace myhome.DataBase
{
    // Catálogos para los combos: IdCombo, DescCombo
    public class ComboDB
    {
        private List<Combo> Listar(Acceso entrada, string Catalogo)
        {
            // The catalog name string is the only thing that varies between the public methods
            // below.
            return WebApiDB.Listar<Combo>(entrada, "Combo", Catalogo, null);
        }

        public List<Combo> Listar_Puesto(Acceso entrada) { return Listar(entrada, "Puesto"); }
        public List<Combo> Listar_Colonia(Acceso entrada) { return Listar(entrada, "Colonia"); }
        public List<Combo> Listar_Residencia(Acceso entrada) { return Listar(entrada, "Residencia"); }
        public List<Combo> Listar_Tipo_Cargo(Acceso entrada) { return Listar(entrada, "Tipo_Cargo"); }
        public List<Combo> Listar_Tipo_Pago(Acceso entrada) { return Listar(entrada, "Tipo_Pago"); }
        /// <summary>
        /// The catalog name is spelled Anio, while the method name keeps Año.
        /// </summary>
        public List<Combo> Listar_Año(Acceso entrada) { return Listar(entrada, "Anio"); }
        public List<Combo> Listar_Mes(Acceso entrada) { return Listar(entrada, "Mes"); }
        public List<Combo> Listar_Tipo_Cita(Acceso entrada) { return Listar(entrada, "Tipo_Cita"); }
        public List<Combo> Listar_mp_Categoria(Acceso entrada) { return Listar(entrada, "mp_Categoria"); }
        public List<Combo> Listar_Categoria(Acceso entrada) { return Listar(entrada, "Categoria"); }
        public List<Combo> Listar_Tipo_Colonia(Acceso entrada) { return Listar(entrada, "Tipo_Colonia"); }
    }
}
