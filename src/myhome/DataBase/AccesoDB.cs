/*
 * Data access for login, logout and password change, first-time resident registration and e-mail
 * verification, all through WebApiDB. Single-record lookups take element [0] of the returned list,
 * so an empty result throws ArgumentOutOfRangeException instead of yielding null.
 */
using myhome.Models;
using System.Collections.Generic;
using System.Data;

namespace myhome.DataBase
{
    public class AccesoDB
    {
        public Acceso Valida_Acceso(string usuario, string clave)
        {
            // With no session yet, a temporary Acceso holding the typed user and password goes in
            // as entrada, and the same pair is also sent as Login_Usuario and Clave_Usuario.
            Acceso entrada = new Acceso { Usuario = usuario, Clave = clave };
            return WebApiDB.Listar<Acceso>(entrada, "Acceso", "V", new { Login_Usuario = usuario, Clave_Usuario = clave })[0];
        }

        public Acceso Valida_Acceso_Maestro(string usuario, string clave)
        {
            Acceso entrada = new Acceso { Usuario = usuario, Clave = clave };
            return WebApiDB.Listar<Acceso>(entrada, "Acceso", "VM", new { Login_Usuario = usuario, Clave_Usuario = clave })[0];
        }

        public Acceso Datos_Usuario(Acceso entrada)
        {
            return WebApiDB.Listar<Acceso>(entrada, "Acceso", "DU", null)[0];
        }

        public bool Salida(Acceso entrada) { return WebApiDB.Operacion(entrada, "Acceso", "S", null); }
        public bool Cambio_Clave(Acceso entrada, string clave) { return WebApiDB.Operacion(entrada, "Acceso", "CC", new { Clave_Nueva = clave }); }
    }

    public class ResidenteDB
    {
        // Crea el usuario residente en la residencia del usuario maestro; regresa el código para verificar su correo
        public string Registra_1er_Ingreso(Acceso entrada, Residente residente)
        {
            DataSet Data1 = WebApiDB.Ejecutar(entrada, "Residente", "I1", residente);
            // The code comes from the Codigo_Verificacion column of the first row of the first
            // table; with no rows this throws IndexOutOfRangeException.
            return Data1.Tables[0].Rows[0]["Codigo_Verificacion"].ToString();
        }
    }

    public class CorreoDB
    {
        public bool Verificar_Correo_Usuario(string Code)
        {
            // No session is passed. The code counts as verified when the first result table has at
            // least one row.
            return WebApiDB.Ejecutar(null, "Correo", "VC", new { Codigo_Verificacion = Code }).Tables[0].Rows.Count > 0;
        }

        public Residencia_Correo Datos_Residencia(Acceso entrada, int Id_Residencia)
        {
            return WebApiDB.Listar<Residencia_Correo>(entrada, "Correo", "R", new { Id_Residencia = Id_Residencia })[0];
        }
    }
}
