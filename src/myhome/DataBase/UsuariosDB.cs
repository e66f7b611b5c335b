/*
 * User lookups and saves sent to WebApiDB with a null Acceso. Lookups match by CorreoElectronico
 * or by Token.
 */
using myhome.Models;
using System.Collections.Generic;

namespace myhome.DataBase
{
    public class UsuariosDB
    {
        /// <summary>
        /// True when the email lookup returns at least one row. It issues the same request as
        /// DatosUsuario.
        /// </summary>
        public bool ExisteUsuarioCorreo(string CorreoElectronico)
        {
            return DatosUsuario(CorreoElectronico).Count > 0;
        }

        public List<Usuarios> DatosUsuario(string CorreoElectronico)
        {
            return WebApiDB.Listar<Usuarios>(null, "Usuarios", "L", new { CorreoElectronico = CorreoElectronico });
        }

        public List<Usuarios> DatosUsuarioToken(string Token)
        {
            List<Usuarios> results = WebApiDB.Listar<Usuarios>(null, "Usuarios", "T", new { Token = Token });
            // Unlike DatosUsuario, an empty result becomes null, so callers must check for null
            // rather than Count.
            return results.Count > 0 ? results : null;
        }

        public bool Registrar(Usuarios usuario) { return WebApiDB.Operacion(null, "Usuarios", "I", usuario); }
        public bool Actualizar(Usuarios usuario) { return WebApiDB.Operacion(null, "Usuarios", "U", usuario); }
    }
}
