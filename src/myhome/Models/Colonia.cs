/*
 * Property-only classes for a colonia with its type and image fields. There is also a directory
 * entry holding a name, address parts and a mobile phone.
 */
namespace myhome.Models
{
    public class Colonia
    {
        public int Id_Colonia { get; set; }
        public string Nom_Colonia { get; set; }
        public int Id_TipoColonia { get; set; }
        public string Desc_TipoColonia { get; set; }
        public string Archivo { get; set; }
        public string Foto { get; set; }
    }

    public class Directorio
    {
        public string Nombre { get; set; }
        public string Calle { get; set; }
        /// <summary>
        /// Street, apartment and floor numbers are int, so they cannot hold text such as letter
        /// suffixes.
        /// </summary>
        public int No_Externo { get; set; }
        public int No_Dpto { get; set; }
        public int No_Piso { get; set; }
        public string Telefono_Celular { get; set; }
    }
}
