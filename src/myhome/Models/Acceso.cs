/*
 * Models for the session and the Web API exchange. Acceso is the logged-in user's credential, role
 * bits and session number, which WebApiDB copies into an EntradaRequest and the request body, and
 * Reply is the Web API's answer.
 */
namespace myhome.Models
{
    public class Acceso
    {
        public string Usuario { get; set; }
        [System.Web.Script.Serialization.ScriptIgnore] // la clave cifrada no sale en Acceso/Datos_Usuario
        public string Clave { get; set; }
        public int Id_Usuario { get; set; }
        /// <summary>
        /// Sent to the Web API as EntradaRequest.Sesion.
        /// </summary>
        public int Id_Num_cnxSesion { get; set; }
        public bool Bit_Admin_Gral { get; set; }
        public bool Bit_Admin_Col { get; set; }
        public bool Bit_Residente { get; set; }
        public bool Bit_Caseta { get; set; }
        public bool Bit_Activo { get; set; }
        public bool Bit_Autorizado { get; set; }
        public bool Bit_Rechazado { get; set; }
        public bool Bit_Usuario_Maestro { get; set; }
        public bool Bit_CambioClave { get; set; }
        public bool Existe { get; set; }
        public string Mensaje { get; set; } = "";
        public int Codigo_Residencia { get; set; }
        public string Nom_Colonia { get; set; }
        public int Id_TipoColonia { get; set; }
        public string Nombre { get; set; }
    }

    public class Combo
    {
        public int IdCombo { get; set; }
        public string DescCombo { get; set; }
    }
}

namespace myhome.Models.Request
{
    /// <summary>
    /// WebApiDB fills it with Id_Ambiente and Aplicacion set to 1, Equipo set to "WEB" and Pantalla
    /// set to "&lt;Entidad&gt;DB.&lt;Cve_Operacion&gt;", and sends it under the oEntrada key.
    /// </summary>
    public class EntradaRequest
    {
        public int Id_Ambiente { get; set; }
        public string Usuario { get; set; }
        public string Clave { get; set; }
        public int Aplicacion { get; set; }
        public string Equipo { get; set; }
        public int Sesion { get; set; }
        public string Pantalla { get; set; }
    }

    public class Usuario_SistemaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        /// <summary>
        /// Holds the logged-in Acceso.Id_Usuario, as WebApiDB sets it, and is separate from
        /// uId_Usuario.
        /// </summary>
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int uId_Usuario { get; set; }
        public string Login_Usuario { get; set; }
        public string Clave_Usuario { get; set; }
        public bool Bit_Admin_Gral { get; set; }
        public bool Bit_Admin_Col { get; set; }
        public bool Bit_Residente { get; set; }
        public bool Bit_Caseta { get; set; }
        public string Nombre { get; set; }
        public string Ap_Paterno { get; set; }
        public string Ap_Materno { get; set; }
        public string eMail { get; set; }
        public string Telefono_Fijo { get; set; }
        public string Telefono_Celular { get; set; }
        public int Id_Cnsc_Puesto { get; set; }
        public int Id_Colonia { get; set; }
        public string Archivos_IMG { get; set; }
    }
}

namespace myhome.Models.Response
{
    /// <summary>
    /// WebApiDB throws with message when result is 0. Otherwise it reads data's text as a DataSet
    /// in JSON and rejects it if it contains an "ERROR" key.
    /// </summary>
    public class Reply
    {
        public int result { get; set; }
        public string message { get; set; }
        public object data { get; set; }
    }
}
