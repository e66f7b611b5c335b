/*
 * Property-only classes for employees and for etiquetas. EmpleadoDB and EtiquetaDB pass them whole
 * to WebApiDB for inserts and updates.
 */
namespace myhome.Models
{
    public class Empleado
    {
        public int Id_Empleado { get; set; }
        /// <summary>
        /// Id_Empleado_mod is a separate value beside Id_Empleado, and nothing here keeps the two
        /// in step.
        /// </summary>
        public int Id_Empleado_mod { get; set; }
        public string Nombre { get; set; }
        public string Ap_Paterno { get; set; }
        public string Ap_Materno { get; set; }
        public string Puesto { get; set; }
        public int Id_Residencia { get; set; }
        public string cbResidenciaadd { get; set; }
        public string Telefono_Celular { get; set; }
        /// <summary>
        /// Archivo and Foto are separate strings. Gafete_Archivo in EmpleadoDB sends only Archivo
        /// along with the id.
        /// </summary>
        public string Archivo { get; set; }
        public string Foto { get; set; }
    }

    public class Etiqueta
    {
        public int Id_Etiqueta { get; set; }
        public string Nom_Etiqueta { get; set; }
        public int Id_Categoria { get; set; }
        public string cbCategoriaadd { get; set; }
        public string Archivo { get; set; }
    }
}
