/*
 * Models for a resident's registration data and for a residence paired with an e-mail address.
 */
namespace myhome.Models
{
    public class Residente
    {
        public string Nombre { get; set; }
        public string Ap_Paterno { get; set; }
        public string Ap_Materno { get; set; }
        public string eMail { get; set; }
        public string Telefono_Fijo { get; set; }
        public string Telefono_Celular { get; set; }
        public string Login_Usuario { get; set; }
        public string Clave_Usuario { get; set; }
        /// <summary>
        /// Bit_Datos and Bit_Renta are integer flags, unlike the bool Bit_ fields of Acceso.
        /// </summary>
        public int Bit_Datos { get; set; }
        public int Bit_Renta { get; set; }
        public string Archivos_IMG_add { get; set; }
    }
}

namespace myhome.Models
{
    public class Residencia_Correo
    {
        public string Residencia { get; set; }
        public string eMail { get; set; }
    }
}
