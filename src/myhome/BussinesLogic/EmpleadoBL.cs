/*
 * Business layer for employees and for Etiqueta records; both classes forward to a fresh
 * EmpleadoDB or EtiquetaDB with no checks of their own. Employees follow list, lookup, register,
 * update and delete. They also have Gafete_Archivo, which sends an Archivo value for a given
 * employee id.
 */
using myhome.DataBase;
using myhome.Models;
using System.Collections.Generic;

namespace myhome.BussinesLogic
{
    public class EmpleadoBL
    {
        public List<Empleado> Listar(Acceso entrada) { return new EmpleadoDB().Listar(entrada); }
        public List<Empleado> Dato_Empleado(Acceso entrada, int Id_Empleado) { return new EmpleadoDB().Dato_Empleado(entrada, Id_Empleado); }
        /// <summary>
        /// Registrar reports an employee id through out, the same kind of id that Gafete_Archivo
        /// takes as Id_Empleado.
        /// </summary>
        public bool Registrar(Acceso entrada, Empleado empleado, out int Id_Empleado) { return new EmpleadoDB().Registrar(entrada, empleado, out Id_Empleado); }
        public bool Gafete_Archivo(Acceso entrada, int Id_Empleado, string Archivo) { return new EmpleadoDB().Gafete_Archivo(entrada, Id_Empleado, Archivo); }
        public bool Actualizar(Acceso entrada, Empleado empleado) { return new EmpleadoDB().Actualizar(entrada, empleado); }
        public bool Eliminar(Acceso entrada, int Id_Empleado) { return new EmpleadoDB().Eliminar(entrada, Id_Empleado); }
    }

    public class EtiquetaBL
    {
        public List<Etiqueta> Listar(Acceso entrada) { return new EtiquetaDB().Listar(entrada); }
        public List<Etiqueta> Dato_Etiqueta(Acceso entrada, int Id_Etiqueta) { return new EtiquetaDB().Dato_Etiqueta(entrada, Id_Etiqueta); }
        /// <summary>
        /// Etiqueta registration has no out id and only returns the success flag.
        /// </summary>
        public bool Registrar(Acceso entrada, Etiqueta etiqueta) { return new EtiquetaDB().Registrar(entrada, etiqueta); }
        public bool Actualizar(Acceso entrada, Etiqueta etiqueta) { return new EtiquetaDB().Actualizar(entrada, etiqueta); }
        public bool Eliminar(Acceso entrada, int Id_Etiqueta) { return new EtiquetaDB().Eliminar(entrada, Id_Etiqueta); }
    }
}
