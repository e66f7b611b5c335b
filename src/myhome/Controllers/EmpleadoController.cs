/*
 * Handles the employee pages and employee AJAX calls. It lists, looks up, creates, updates and
 * deletes employees through EmpleadoBL, and it writes QR badge images and uploaded files to the
 * folder named by the Archivo_Imagen setting. Every action reads the logged-in credential from
 * SessionHelper.DatosEntrada and passes it to the business layer. Page actions redirect to
 * Acceso/Index when there is no session. Most JSON actions turn any exception into a Response with
 * IsSuccess false. When an employee is added or modified, GenerarImagenQRGafeteSoloQR writes the
 * badge file and Gafete_Archivo records its name, and Download later reads that file back from the
 * same folder.
 */
using myhome.BussinesLogic;
using myhome.Clases;
using myhome.Helpers;
using myhome.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using ZXing;

namespace myhome.Controllers
{
    public class EmpleadoController : Controller
    {
        /// <summary>
        /// Redirects to login when there is no session. Otherwise it sets ViewBag.Administrador to
        /// 1 or 0 from the credential's Bit_Admin_Col flag and renders the page.
        /// </summary>
        public ActionResult Pantalla_Empleado()
        {

            Acceso _Credencial = SessionHelper.DatosEntrada();
            if (_Credencial == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            if (_Credencial.Bit_Admin_Col == true)
            {
                ViewBag.Administrador = 1;
            }
            else
            {
                ViewBag.Administrador = 0;
            }

            return View();
        }


        /// <summary>
        /// Returns the employee list as a partial view. It sets the same Administrador flag as
        /// Pantalla_Empleado, plus a Mostrar flag taken from configuration.
        /// </summary>
        public ActionResult Lista_Empleado()
        {
            EmpleadoBL oEmpleadoBL = new EmpleadoBL();
            List<Empleado> oLista = new List<Empleado>();

            Acceso _Credencial = SessionHelper.DatosEntrada();

            if (_Credencial == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            if (_Credencial.Bit_Admin_Col == true)
            {
                ViewBag.Administrador = 1;
            }
            else
            {
                ViewBag.Administrador = 0;
            }


            try
            {
                // ToString on a missing Mostrar_Texto key throws, and the catch below then renders
                // the partial with a null model. ToUpper makes the view's comparison
                // case-insensitive, so a setting of "si" arrives as "SI".
                ViewBag.Mostrar = ConfigurationManager.AppSettings["Mostrar_Texto"].ToString().ToUpper();
                oLista = oEmpleadoBL.Listar(_Credencial);

                return PartialView(oLista);
            }
            catch
            {
                // Any failure in configuration or in Listar hands the view a null model instead of
                // an empty list.
                return PartialView(null);
            }

        }



        public JsonResult Combo_Residencia()
        {
            ComboBL oComboBL = new ComboBL();
            try
            {

                // The credential is used as returned, with no redirect, so a lookup that fails for
                // lack of a session comes back as the error Response below.
                Acceso _Credencial = SessionHelper.DatosEntrada();

                List<Combo> oLista = oComboBL.Listar_Residencia(_Credencial);

                return Json(oLista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // The error shape differs from the success shape, so the client must tell a
                // Response object apart from a list of Combo items.
                return Json(new Response
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = -1
                }, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult Datos_Empleado(string ID)
        {
            EmpleadoBL oEmpleadoBL = new EmpleadoBL();
            List<Empleado> oLista = new List<Empleado>();

            try
            {

                Acceso _Credencial = SessionHelper.DatosEntrada();

                // Convert.ToInt32 turns a null ID into 0 and throws FormatException for text such
                // as "abc", which the catch returns as a Response with Id -1. "42" becomes 42.
                int id = Convert.ToInt32(ID);
                oLista = oEmpleadoBL.Dato_Empleado(_Credencial, id);

                return Json(oLista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = -1
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Renders the QR text as a bitmap, saves it as a JPEG in the image folder and returns the
        /// file name through Nombre_Archivo. The bool it returns is the generator's own
        /// img_se_genero_qr flag. If generation or saving throws, the exception reaches the caller
        /// and no name is returned.
        /// </summary>
        private bool GenerarImagenQRGafeteSoloQR(string Cadena_a_generar_QR, int Id_Empleado, out string Nombre_Archivo)
        {
            bool resultado = false;

            GenerarImagenes oGenerarImg = new GenerarImagenes();
            System.Drawing.Bitmap bmp = oGenerarImg.GenerarQR(Cadena_a_generar_QR);
            // The flag is read right after GenerarQR, so it reflects this call's outcome.
            resultado = oGenerarImg.img_se_genero_qr;

            // The app-relative folder is "~" plus the configured value, and MapPath turns it into
            // a physical path. The file name is appended directly with no separator, so the mapped
            // folder must already end in one.
            string RutaImagenes = "~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

            // Si no existe crearlo
            string Nombre = "";

            string UrlRutaImagenes = Server.MapPath(RutaImagenes);
            if (!Directory.Exists(UrlRutaImagenes))
            {
                Directory.CreateDirectory(UrlRutaImagenes);
            }

            // Date parts are joined without zero padding, so month 3 appears as "3", not "03", and
            // the name length varies. Employee 15 yields "GafeteEmpleado_15_" followed by those
            // digits and ".jpg".
            Nombre = "GafeteEmpleado_" + Id_Empleado.ToString() + "_" +
                       DateTime.Now.Year.ToString() +
                          DateTime.Now.Month.ToString() +
                          DateTime.Now.Day.ToString() +
                          DateTime.Now.Hour.ToString() +
                          DateTime.Now.Minute.ToString() +
                          DateTime.Now.Second.ToString() +
                          DateTime.Now.Millisecond.ToString() + ".jpg";

            // A file with the same name is deleted first, so Save writes a fresh file.
            if (System.IO.File.Exists(UrlRutaImagenes + Nombre))
            {
                System.IO.File.Delete(UrlRutaImagenes + Nombre);
            }

            bmp.Save(UrlRutaImagenes + Nombre, System.Drawing.Imaging.ImageFormat.Jpeg);
            // The bitmap is disposed only after Save has written the file, which frees the GDI+
            // handle.
            bmp.Dispose();

            Nombre_Archivo = Nombre;


            return resultado;

        }

        /// <summary>
        /// Reads the whole file into memory with a single Read of fs.Length bytes. If fewer bytes
        /// arrive, it throws an IOException whose message is the path.
        /// </summary>
        private byte[] GetFile(string s)
        {
            using (System.IO.FileStream fs = System.IO.File.OpenRead(s))
            {
                byte[] data = new byte[fs.Length];
                int br = fs.Read(data, 0, data.Length);
                if (br != fs.Length)
                    throw new System.IO.IOException(s);
                return data;
            }
        }

        /// <summary>
        /// Requires a session. Otherwise it streams a file from the image folder.
        /// </summary>
        public ActionResult Download(string fullName)
        {

            if (SessionHelper.DatosEntrada() == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            string filename = "gafeteempleado.jpg";


            // Path.GetFileName keeps only the last segment of fullName, so a value like
            // "x/y/a.jpg" reads "a.jpg" from the image folder. Here AppSettings is concatenated
            // without ToString, so a missing key adds an empty string rather than throwing.
            string CarpetaPrincipal = "~" + ConfigurationManager.AppSettings["Archivo_Imagen"] + Path.GetFileName(fullName);

            string RutaImagenes = Server.MapPath(CarpetaPrincipal);
            byte[] fileBytes = GetFile(RutaImagenes);
            // The octet-stream type and the fixed name "gafeteempleado.jpg" make the browser save
            // the file under that name, whatever its stored name.
            return File(fileBytes, "application/octet-stream", filename);
        }

        public ActionResult Add()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Add(Empleado oEmpleado)
        {
            EmpleadoBL oEmpleadoBL = new EmpleadoBL();
            Acceso _Credencial = SessionHelper.DatosEntrada();
            int id = 0;
            string _message = "No se pudo actualizar la información, intentelo más tarde";
            bool resultado = false;
            int IdEmpleado = 0;


            try
            {
                // Registrar reports success and returns the new key in IdEmpleado. The badge steps
                // below run only when it succeeds.
                resultado = oEmpleadoBL.Registrar(_Credencial, oEmpleado, out IdEmpleado);

                if (resultado)
                {
                    // The QR content is the literal EMPLEADO, a pipe and the new key, so employee
                    // 15 encodes "EMPLEADO|15".
                    string Cadena_a_generar_QR = "EMPLEADO" + "|" + IdEmpleado.ToString();
                    string Nombre_Archivo = string.Empty;

                    GenerarImagenQRGafeteSoloQR(Cadena_a_generar_QR, IdEmpleado, out Nombre_Archivo);

                    // The generated file name is stored against the employee, which links the
                    // record to its badge image.
                    oEmpleadoBL.Gafete_Archivo(_Credencial, IdEmpleado, Nombre_Archivo);
                }
            }
            catch (Exception ex)
            {
                // An exception in any step, including badge generation after Registrar succeeded,
                // returns IsSuccess false with Id 0.
                return Json(new Response
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = id
                }, JsonRequestBehavior.AllowGet);
            }
            if (resultado == true)
            {
                _message = "Se ingreso la información";
            }
            // On success the client receives the new employee key in Id. On a false result it
            // receives 0 and the default message.
            return Json(new Response
            {
                IsSuccess = resultado,
                Message = _message,
                Id = IdEmpleado
            }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Modify()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Modify(Empleado oEmpleado)
        {
            EmpleadoBL oEmpleadoBL = new EmpleadoBL();

            Acceso _Credencial = SessionHelper.DatosEntrada();

            int id = 0;

            string _message = "No se pudo actualizar la información, intentelo más tarde";
            bool resultado = false;
            try
            {
                // The badge is regenerated and re-recorded after Actualizar, even when Actualizar
                // returns false. The Id in the response stays 0 in every case.
                resultado = oEmpleadoBL.Actualizar(_Credencial, oEmpleado);

                string Cadena_a_generar_QR = "EMPLEADO" + "|" + oEmpleado.Id_Empleado_mod.ToString();
                string Nombre_Archivo = string.Empty;
                // Id_Empleado_mod identifies the edited employee, so the QR text becomes
                // EMPLEADO|that key. Each call writes a new timestamped file.
                GenerarImagenQRGafeteSoloQR(Cadena_a_generar_QR, oEmpleado.Id_Empleado_mod, out Nombre_Archivo);
                oEmpleadoBL.Gafete_Archivo(_Credencial, oEmpleado.Id_Empleado_mod, Nombre_Archivo);

            }
            catch (Exception ex)
            {
                return Json(new Response
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = id
                }, JsonRequestBehavior.AllowGet);
            }
            if (resultado == true)
            {
                _message = "Se actualizó la información";
            }
            return Json(new Response
            {
                IsSuccess = resultado,
                Message = _message,
                Id = id
            }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Delete()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Delete(string ID)
        {
            EmpleadoBL oEmpleadoBL = new EmpleadoBL();

            Acceso _Credencial = SessionHelper.DatosEntrada();

            int id = 0;

            string _message = "No se pudo actualizar la información, intentelo más tarde";
            bool resultado = false;

            try
            {
                // A null ID converts to 0 and falls into the "no existe" branch below, with
                // IsSuccess false and no call to Eliminar.
                int _id = Convert.ToInt32(ID);
                // Only positive keys reach Eliminar. Zero and negative values are rejected with
                // their own message.
                if (_id > 0)
                {
                    resultado = oEmpleadoBL.Eliminar(_Credencial, _id);
                    if (resultado == true)
                    {
                        _message = "Se actualizó la información";
                    }
                }
                else
                {
                    _message = "No existe la información a eliminar";
                }
            }
            catch (Exception ex)
            {
                return Json(new Response
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = id
                }, JsonRequestBehavior.AllowGet);
            }
            return Json(new Response
            {
                IsSuccess = resultado,
                Message = _message,
                Id = id
            }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Saves each posted file into the image folder under a generated name and returns the last
        /// name written. A session error or a save failure comes back as a Response with Id -1.
        /// </summary>
        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file)
        {
            string RutaImagenes = "~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string _NombreArchivo = "";
            try
            {
                // Throwing here sends a missing session through the same JSON error path as a
                // failed save, instead of redirecting.
                if (SessionHelper.DatosEntrada() == null)
                {
                    throw new Exception("No existe el usuario de la sesión");
                }
                // A null file array throws inside the try and becomes an error Response. An empty
                // array succeeds with nombre set to an empty string.
                foreach (var oFile in file)
                {

                    // Si no existe crearlo
                    string UrlRutaImagenes = Server.MapPath(RutaImagenes);
                    if (!Directory.Exists(UrlRutaImagenes))
                    {
                        Directory.CreateDirectory(UrlRutaImagenes);
                    }

                    // Guardar el archivo en la carpeta  
                    _NombreArchivo = "Empleado_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Array.IndexOf(file, oFile);

                    // The name is "Empleado_", a millisecond timestamp and the array position,
                    // plus the extension from ToolsHelper. The position is appended so that files
                    // saved within the same millisecond get different names, for example the
                    // second file gets suffix 1. Array.IndexOf returns the first matching
                    // reference.
                    _NombreArchivo = _NombreArchivo + ToolsHelper.Extension_Archivo(oFile.FileName);

                    // The generated name is appended straight to the mapped folder path, as in the
                    // badge method.
                    oFile.SaveAs(UrlRutaImagenes + _NombreArchivo);
                }
            }
            catch (Exception ex)
            {
                return Json(new Response
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = -1
                }, JsonRequestBehavior.AllowGet);
            }

            // This success object uses success and nombre, a different shape from the Response
            // used for errors. Only the last saved name is returned when several files are posted.
            return Json(new
            {
                success = true,
                nombre = _NombreArchivo
            });
        }


        /// <summary>
        /// Works like FileUpload but names files with the "Foto_Emp_" prefix, keeping employee
        /// photos apart from other uploads in the shared folder.
        /// </summary>
        [HttpPost]
        public ActionResult FotoFileUpload(HttpPostedFileBase[] file)
        {
            string RutaImagenes = "~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string _NombreArchivo = "";
            try
            {
                if (SessionHelper.DatosEntrada() == null)
                {
                    throw new Exception("No existe el usuario de la sesión");
                }
                foreach (var oFile in file)
                {

                    // Si no existe crearlo
                    string UrlRutaImagenes = Server.MapPath(RutaImagenes);
                    if (!Directory.Exists(UrlRutaImagenes))
                    {
                        Directory.CreateDirectory(UrlRutaImagenes);
                    }

                    // Guardar el archivo en la carpeta  
                    _NombreArchivo = "Foto_Emp_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Array.IndexOf(file, oFile);

                    // Only the extension is taken from the client's file name. The rest of the
                    // stored name is generated here.
                    _NombreArchivo = _NombreArchivo + ToolsHelper.Extension_Archivo(oFile.FileName);

                    oFile.SaveAs(UrlRutaImagenes + _NombreArchivo);
                }
            }
            catch (Exception ex)
            {
                return Json(new Response
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = -1
                }, JsonRequestBehavior.AllowGet);
            }

            return Json(new
            {
                success = true,
                nombre = _NombreArchivo
            });
        }






    }
}
