/*
 * Thin wrappers that send employee and label requests to WebApiDB. Each call names the entity and
 * an operation code, and passes the caller's Acceso. It also passes either the whole model or an
 * anonymous object that holds only the key fields.
 */
using myhome.Models;
using System;
using System.Collections.Generic;
using System.Data;

namespace myhome.DataBase
{
    public class EmpleadoDB
    {
        public List<Empleado> Listar(Acceso entrada) { return WebApiDB.Listar<Empleado>(entrada, "Empleado", "L", null); }
        public List<Empleado> Dato_Empleado(Acceso entrada, int Id_Empleado) { return WebApiDB.Listar<Empleado>(entrada, "Empleado", "LP", new { Id_Empleado = Id_Empleado }); }

        /// <summary>
        /// The new id is read from the first row of the first table. If the DataSet has no table or
        /// no row, the indexing throws rather than returning false, and reaching the end always
        /// returns true.
        /// </summary>
        public bool Registrar(Acceso entrada, Empleado empleado, out int Id_Empleado)
        {
            DataSet Data1 = WebApiDB.Ejecutar(entrada, "Empleado", "I", empleado);
            Id_Empleado = Convert.ToInt32(Data1.Tables[0].Rows[0]["Id_Empleado"]);
            return true;
        }

        /// <summary>
        /// Only the id and the file name go out under code "GF", so no other employee fields are
        /// part of this request.
        /// </summary>
        public bool Gafete_Archivo(Acceso entrada, int Id_Empleado, string Archivo) { return WebApiDB.Operacion(entrada, "Empleado", "GF", new { Id_Empleado = Id_Empleado, Archivo = Archivo }); }
        public bool Actualizar(Acceso entrada, Empleado empleado) { return WebApiDB.Operacion(entrada, "Empleado", "U", empleado); }
        public bool Eliminar(Acceso entrada, int Id_Empleado) { return WebApiDB.Operacion(entrada, "Empleado", "D", new { Id_Empleado = Id_Empleado }); }
    }

    /// <summary>
    /// Same pattern as EmpleadoDB, except that Registrar returns only a bool and gives back no new
    /// id.
    /// </summary>
    public class EtiquetaDB
    {
        public List<Etiqueta> Listar(Acceso entrada) { return WebApiDB.Listar<Etiqueta>(entrada, "Etiqueta", "L", null); }
        public List<Etiqueta> Dato_Etiqueta(Acceso entrada, int Id_Etiqueta) { return WebApiDB.Listar<Etiqueta>(entrada, "Etiqueta", "LP", new { Id_Etiqueta = Id_Etiqueta }); }
        public bool Registrar(Acceso entrada, Etiqueta etiqueta) { return WebApiDB.Operacion(entrada, "Etiqueta", "I", etiqueta); }
        public bool Actualizar(Acceso entrada, Etiqueta etiqueta) { return WebApiDB.Operacion(entrada, "Etiqueta", "U", etiqueta); }
        public bool Eliminar(Acceso entrada, int Id_Etiqueta) { return WebApiDB.Operacion(entrada, "Etiqueta", "D", new { Id_Etiqueta = Id_Etiqueta }); }
    }
}
