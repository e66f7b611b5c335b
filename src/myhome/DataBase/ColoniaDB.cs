/*
 * Data access for colonies: each method sends one operation code to the Colonia endpoint through
 * WebApiDB, passing either an Id_Colonia or the whole Colonia as fields.
 */
using myhome.Models;
using System.Collections.Generic;

namespace myhome.DataBase
{
    public class ColoniaDB
    {
        public List<Colonia> Listar(Acceso entrada) { return WebApiDB.Listar<Colonia>(entrada, "Colonia", "L", null); }
        public List<Directorio> Directorio(Acceso entrada) { return WebApiDB.Listar<Directorio>(entrada, "Colonia", "DIR", null); }
        public List<Colonia> Dato_Colonia(Acceso entrada, int Id_Colonia) { return WebApiDB.Listar<Colonia>(entrada, "Colonia", "LP", new { Id_Colonia = Id_Colonia }); }
        /// <summary>
        /// Write operations return true or throw, since WebApiDB.Operacion never returns false.
        /// </summary>
        public bool Registrar(Acceso entrada, Colonia colonia) { return WebApiDB.Operacion(entrada, "Colonia", "I", colonia); }
        public bool Actualizar(Acceso entrada, Colonia colonia) { return WebApiDB.Operacion(entrada, "Colonia", "U", colonia); }
        public bool Eliminar(Acceso entrada, int Id_Colonia) { return WebApiDB.Operacion(entrada, "Colonia", "D", new { Id_Colonia = Id_Colonia }); }
    }
}
