/*
 * Business layer for colonies that forwards each call, with the caller's Acceso credential, to a
 * new ColoniaDB. It holds no state and adds no checks, so results and exceptions from the Web API
 * pass through unchanged.
 */
using myhome.DataBase;
using myhome.Models;
using System.Collections.Generic;

namespace myhome.BussinesLogic
{
    public class ColoniaBL
    {
        public List<Colonia> Listar(Acceso entrada) { return new ColoniaDB().Listar(entrada); }
        public List<Directorio> Directorio(Acceso entrada) { return new ColoniaDB().Directorio(entrada); }
        public List<Colonia> Dato_Colonia(Acceso entrada, int Id_Colonia) { return new ColoniaDB().Dato_Colonia(entrada, Id_Colonia); }
        public bool Registrar(Acceso entrada, Colonia colonia) { return new ColoniaDB().Registrar(entrada, colonia); }
        public bool Actualizar(Acceso entrada, Colonia colonia) { return new ColoniaDB().Actualizar(entrada, colonia); }
        public bool Eliminar(Acceso entrada, int Id_Colonia) { return new ColoniaDB().Eliminar(entrada, Id_Colonia); }
    }
}
