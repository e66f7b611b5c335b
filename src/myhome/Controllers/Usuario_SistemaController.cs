/*
 * Serves the general administrator's screens for system users. Page and list actions need a
 * session credential and otherwise redirect to Acceso, while the JSON actions wrap
 * Usuario_SistemaBL results, or any exception message, in a Response. Add and Modify first save
 * the user through the business layer, then draw a QR badge from the user's id, login and
 * password, save it as a JPEG under the Archivo_Imagen folder and record its file name with
 * Gafete_Archivo. Add must run Registrar before the badge because Registrar fills in the new id by
 * reference. FileUpload stores the user's documents in the same folder.
 */
using myhome.BussinesLogic;
using myhome.Clases;
using myhome.Helpers;
using myhome.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace myhome.Controllers
{
    // Usuarios del sistema (administradores, residentes, caseta) que entran por Acceso; los maneja el administrador general
    public class Usuario_SistemaController : Controller
    {
        public ActionResult Pantalla_Usuario_Sistema()
        {
            if (SessionHelper.DatosEntrada() == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            return View();
        }

        public ActionResult Listar()
        {
            Acceso _Credencial = SessionHelper.DatosEntrada();
            if (_Credencial == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            try
            {
                // A failure in the business layer still renders the partial, with a null model,
                // instead of an error page.
                return PartialView(new Usuario_SistemaBL().Listar(_Credencial));
            }
            catch
            {
                return PartialView(null);
            }
        }

        // Usuarios de la caseta con su texto de acceso (el código que toma Acceso/Acceso_Vigilante)
        public ActionResult Listar_Caseta()
        {
            Acceso _Credencial = SessionHelper.DatosEntrada();
            if (_Credencial == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            try
            {
                return PartialView(new Usuario_SistemaBL().Listar_Caseta(_Credencial));
            }
            catch
            {
                return PartialView(null);
            }
        }

        /// <summary>
        /// There is no session check here, so a null credential goes to the business layer as is.
        /// Convert.ToInt32 returns 0 for a null ID and throws for text such as "abc", which becomes
        /// a Response with Id -1.
        /// </summary>
        public JsonResult Dato_Usuario_Sistema(string ID)
        {
            try
            {
                return Json(new Usuario_SistemaBL().Dato_Usuario_Sistema(SessionHelper.DatosEntrada(), Convert.ToInt32(ID)), JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult Dato_Usuario_Sistema_Caseta(string ID)
        {
            try
            {
                return Json(new Usuario_SistemaBL().Dato_Usuario_Sistema_Caseta(SessionHelper.DatosEntrada(), Convert.ToInt32(ID)), JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        // Gafete: el QR del texto de acceso "USUARIO|<id>|<login>|<clave>" (el mismo Texto que da Listar_Caseta), guardado en Archivo_Imagen
        private string Gafete(Usuario_Sistema o, int Id_Usuario)
        {
            // With Id_Usuario 12, login ana and password x, the QR encodes USUARIO|12|ana|x.
            System.Drawing.Bitmap bmp = new GenerarImagenes().GenerarQR("USUARIO|" + Id_Usuario + "|" + o.Login_Usuario + "|" + o.Clave_Usuario);
            string UrlRutaImagenes = Server.MapPath("~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString());
            Directory.CreateDirectory(UrlRutaImagenes);
            // The millisecond timestamp gives each regeneration of a user's badge its own file,
            // e.g. GafeteUsuario_12_<yyyyMMddHHmmssfff>.jpg, and the name is appended directly to
            // the mapped folder path.
            string Nombre = "GafeteUsuario_" + Id_Usuario + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".jpg";
            bmp.Save(UrlRutaImagenes + Nombre, System.Drawing.Imaging.ImageFormat.Jpeg);
            bmp.Dispose();
            return Nombre;
        }

        // Documento del usuario: User_<fecha><orden><ext> en Archivo_Imagen; Registrar y Actualizar guardan los nombres con "User"
        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file)
        {
            string _NombreArchivo = "";
            try
            {
                // Throwing inside the try turns a missing session into a failed Response rather
                // than an error page.
                if (SessionHelper.DatosEntrada() == null)
                {
                    throw new Exception("No existe el usuario de la sesión");
                }
                string UrlRutaImagenes = Server.MapPath("~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString());
                Directory.CreateDirectory(UrlRutaImagenes);
                foreach (var oFile in file)
                {
                    // The file's position keeps names apart within one millisecond, so two files
                    // a.png and b.pdf become User_<stamp>0.png and User_<stamp>1.pdf.
                    // Extension_Archivo throws for anything but images and PDF, so files before a
                    // rejected one stay saved while the reply reports failure.
                    _NombreArchivo = "User_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Array.IndexOf(file, oFile) + ToolsHelper.Extension_Archivo(oFile.FileName);
                    oFile.SaveAs(UrlRutaImagenes + _NombreArchivo);
                }
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
            // Only the name of the last file is returned.
            return Json(new { success = true, nombre = _NombreArchivo });
        }

        public ActionResult Add()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Add(Usuario_Sistema oUsuario)
        {
            Usuario_SistemaBL oBL = new Usuario_SistemaBL();
            Acceso _Credencial = SessionHelper.DatosEntrada();
            int Id_Usuario = 0;
            bool resultado = false;
            try
            {
                // Registrar reports success and writes the new user's id into Id_Usuario, and the
                // badge is made only when it succeeded.
                resultado = oBL.Registrar(_Credencial, oUsuario, ref Id_Usuario);
                if (resultado) oBL.Gafete_Archivo(_Credencial, Id_Usuario, Gafete(oUsuario, Id_Usuario));
            }
            catch (Exception ex)
            {
                // An exception in either call, including one from the badge after the user was
                // already registered, is answered with IsSuccess false and Id 0.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = 0 }, JsonRequestBehavior.AllowGet);
            }
            // Id carries whatever Registrar wrote into Id_Usuario, or 0 if it wrote nothing.
            return Json(new Response { IsSuccess = resultado, Message = resultado ? "Se ingreso la información" : "No se pudo actualizar la información, intentelo más tarde", Id = Id_Usuario }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Modify()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Modify(Usuario_Sistema oUsuario)
        {
            Usuario_SistemaBL oBL = new Usuario_SistemaBL();
            Acceso _Credencial = SessionHelper.DatosEntrada();
            bool resultado = false;
            try
            {
                resultado = oBL.Actualizar(_Credencial, oUsuario);
                // The badge is regenerated from the submitted login and password and tied to
                // uId_Usuario_mod.
                if (resultado) oBL.Gafete_Archivo(_Credencial, oUsuario.uId_Usuario_mod, Gafete(oUsuario, oUsuario.uId_Usuario_mod));
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = 0 }, JsonRequestBehavior.AllowGet);
            }
            return Json(new Response { IsSuccess = resultado, Message = resultado ? "Se actualizó la información" : "No se pudo actualizar la información, intentelo más tarde", Id = 0 }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Delete()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Delete(string ID)
        {
            string _message = "No se pudo actualizar la información, intentelo más tarde";
            bool resultado = false;
            try
            {
                int _id = Convert.ToInt32(ID);
                // A zero or negative ID, or a null ID (which converts to 0), skips the business
                // layer and returns a not-found message with IsSuccess false.
                if (_id > 0)
                {
                    resultado = new Usuario_SistemaBL().Eliminar(SessionHelper.DatosEntrada(), _id);
                    if (resultado)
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
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = 0 }, JsonRequestBehavior.AllowGet);
            }
            return Json(new Response { IsSuccess = resultado, Message = _message, Id = 0 }, JsonRequestBehavior.AllowGet);
        }
    }
}
