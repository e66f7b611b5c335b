/*
 * System users, with separate Caseta list and lookup methods, all forwarded to a fresh
 * Usuario_SistemaDB without checks.
 */
using myhome.DataBase;
using myhome.Models;
using System.Collections.Generic;

namespace myhome.BussinesLogic
{
    public class Usuario_SistemaBL
    {
        public List<Usuario_Sistema> Listar(Acceso entrada) { return new Usuario_SistemaDB().Listar(entrada); }
        public List<Usuario_Sistema> Listar_Caseta(Acceso entrada) { return new Usuario_SistemaDB().Listar_Caseta(entrada); }
        public List<Usuario_Sistema> Dato_Usuario_Sistema(Acceso entrada, int Id_Usuario) { return new Usuario_SistemaDB().Dato_Usuario_Sistema(entrada, Id_Usuario); }
        public List<Usuario_Sistema> Dato_Usuario_Sistema_Caseta(Acceso entrada, int Id_Usuario) { return new Usuario_SistemaDB().Dato_Usuario_Sistema_Caseta(entrada, Id_Usuario); }
        /// <summary>
        /// Id_Usuario is passed by ref, so the caller's value goes in and whatever the data layer
        /// writes back comes out. Gafete_Archivo then takes a user id together with an Archivo
        /// value.
        /// </summary>
        public bool Registrar(Acceso entrada, Usuario_Sistema usuario_sistema, ref int Id_Usuario) { return new Usuario_SistemaDB().Registrar(entrada, usuario_sistema, ref Id_Usuario); }
        public bool Gafete_Archivo(Acceso entrada, int Id_Usuario, string Archivo) { return new Usuario_SistemaDB().Gafete_Archivo(entrada, Id_Usuario, Archivo); }
        public bool Actualizar(Acceso entrada, Usuario_Sistema usuario_sistema) { return new Usuario_SistemaDB().Actualizar(entrada, usuario_sistema); }
        public bool Eliminar(Acceso entrada, int Id_Usuario) { return new Usuario_SistemaDB().Eliminar(entrada, Id_Usuario); }
    }
}
