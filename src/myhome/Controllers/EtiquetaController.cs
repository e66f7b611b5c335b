/*
 * Handles the label pages and label AJAX calls. It lists, looks up, creates, updates and deletes
 * labels through EtiquetaBL, passing the session credential from SessionHelper.DatosEntrada, and
 * it loads category options through ComboBL. JSON actions turn exceptions into a Response with
 * IsSuccess false. FileUpload stores label images in the folder named by Archivo_Imagen.
 */
using myhome.BussinesLogic;
using myhome.Helpers;
using myhome.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using ZXing;

namespace myhome.Controllers
{
    public class EtiquetaController : Controller
    {
        /// <summary>
        /// Renders the label page without reading the session. The list is loaded separately by
        /// Lista_Etiqueta, which redirects when there is no session.
        /// </summary>
        public ActionResult Pantalla_Etiqueta()
        {
            return View();
        }

        /// <summary>
        /// Returns the label list as a partial view. It redirects to login with no session, and any
        /// exception from Listar yields a null model instead of an empty list.
        /// </summary>
        public ActionResult Lista_Etiqueta()
        {
            EtiquetaBL oEtiquetaBL = new EtiquetaBL();
            List<Etiqueta> oLista = new List<Etiqueta>();

            Acceso _Credencial = SessionHelper.DatosEntrada();

            if (_Credencial == null)
            {
                return RedirectToAction("Index", "Acceso");
            }



            try
            {
                oLista = oEtiquetaBL.Listar(_Credencial);

                return PartialView(oLista);
            }
            catch
            {
                return PartialView(null);
            }

        }

        public JsonResult Combo_Categoria()
        {
            ComboBL oComboBL = new ComboBL();
            try
            {

                Acceso _Credencial = SessionHelper.DatosEntrada();

                // The credential goes to ComboBL as returned. A failure comes back as the Response
                // error object, not as a list.
                List<Combo> oLista = oComboBL.Listar_Categoria(_Credencial);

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

        public JsonResult Datos_Etiqueta(string ID)
        {
            EtiquetaBL oEtiquetaBL = new EtiquetaBL();
            List<Etiqueta> oLista = new List<Etiqueta>();

            try
            {

                Acceso _Credencial = SessionHelper.DatosEntrada();

                // A null ID becomes 0. Non-numeric text throws FormatException, which is returned
                // as a Response with Id -1.
                int id = Convert.ToInt32(ID);
                oLista = oEtiquetaBL.Dato_Etiqueta(_Credencial, id);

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

        public ActionResult Add()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Add(Etiqueta oEtiqueta)
        {
            EtiquetaBL oEtiquetaBL = new EtiquetaBL();
            Acceso _Credencial = SessionHelper.DatosEntrada();
            int id = 0;
            string _message = "No se pudo actualizar la información, intentelo más tarde";
            bool resultado = false;

            try
            {
                // Registrar returns only success or failure and no new key, so the Id in the
                // response is 0 whatever happens.
                resultado = oEtiquetaBL.Registrar(_Credencial, oEtiqueta);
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
                _message = "Se ingreso la información";
            }
            return Json(new Response
            {
                IsSuccess = resultado,
                Message = _message,
                Id = id
            }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Modify()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Modify(Etiqueta oEtiqueta)
        {
            EtiquetaBL oEtiquetaBL = new EtiquetaBL();

            Acceso _Credencial = SessionHelper.DatosEntrada();

            int id = 0;

            string _message = "No se pudo actualizar la información, intentelo más tarde";
            bool resultado = false;

            try
            {
                // The edited record's key travels inside oEtiqueta. The response reports only the
                // bool result with Id 0.
                resultado = oEtiquetaBL.Actualizar(_Credencial, oEtiqueta);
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
            EtiquetaBL oEtiquetaBL = new EtiquetaBL();

            Acceso _Credencial = SessionHelper.DatosEntrada();

            int id = 0;

            string _message = "No se pudo actualizar la información, intentelo más tarde";
            bool resultado = false;

            try
            {
                // A null ID converts to 0 and takes the "no existe" path without calling Eliminar.
                int _id = Convert.ToInt32(ID);
                // Only positive keys are sent to Eliminar. Zero or negative values return
                // IsSuccess false with the "no existe" message.
                if (_id > 0)
                {
                    resultado = oEtiquetaBL.Eliminar(_Credencial, _id);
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
        /// Saves each posted label file to the image folder and returns the last generated name. A
        /// missing session is thrown, so it arrives as an error Response with Id -1 rather than a
        /// redirect.
        /// </summary>
        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file)
        {
            string RutaImagenes = "~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string _NombreArchivo = "";
            try
            {
                if (SessionHelper.DatosEntrada() == null)
                {
                    throw new Exception("No existe el usuario de la sesión");
                }
                // A null array fails inside the try. An empty array succeeds with an empty nombre.
                foreach (var oFile in file)
                {

                    // Si no existe crearlo
                    string UrlRutaImagenes = Server.MapPath(RutaImagenes);
                    if (!Directory.Exists(UrlRutaImagenes))
                    {
                        Directory.CreateDirectory(UrlRutaImagenes);
                    }

                    // Guardar el archivo en la carpeta  
                    _NombreArchivo = "Etiqueta_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Array.IndexOf(file, oFile);

                    // The stored name is "Etiqueta_", a millisecond timestamp and the array index,
                    // plus the extension from ToolsHelper. Two files in one post share the
                    // timestamp but differ by their 0 and 1 suffixes.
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

            // On success this returns success and nombre, not the Response shape used for errors.
            return Json(new
            {
                success = true,
                nombre = _NombreArchivo
            });
        }

    }
}
