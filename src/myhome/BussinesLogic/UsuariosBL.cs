/*
 * Accounts looked up by e-mail address or token, with an existence check, lookups, registration
 * and update, all forwarded to a fresh UsuariosDB. Unlike the other business classes, no Acceso
 * session is passed.
 */
using myhome.DataBase;
using myhome.Models;
using System.Collections.Generic;

namespace myhome.BussinesLogic
{
    public class UsuariosBL
    {
        public bool ExisteUsuarioCorreo(string CorreoElectronico) { return new UsuariosDB().ExisteUsuarioCorreo(CorreoElectronico); }
        public List<Usuarios> DatosUsuario(string CorreoElectronico) { return new UsuariosDB().DatosUsuario(CorreoElectronico); }
        public List<Usuarios> DatosUsuarioToken(string Token) { return new UsuariosDB().DatosUsuarioToken(Token); }
        public bool Registrar(Usuarios usuario) { return new UsuariosDB().Registrar(usuario); }
        public bool Actualizar(Usuarios usuario) { return new UsuariosDB().Actualizar(usuario); }
    }
}
