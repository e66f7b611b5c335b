/*
 * Serves two photo-capture pages to logged-in users and saves photos posted from them. GuardarFoto
 * reads the uploaded files straight from Request.Files and writes them to the folder named by
 * Archivo_Imagen.
 */
using myhome.BussinesLogic;
using myhome.Helpers;
using myhome.Models;
using System;
using System.Configuration;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using ZXing;
using System.Web.UI;
using System.Security.Cryptography;
using Newtonsoft.Json;
using System.Web.UI.WebControls.WebParts;

namespace myhome.Controllers
{
    public class FotoController : Controller
    {
        /// <summary>
        /// Both capture pages send users without a session to Acceso/Index before rendering.
        /// </summary>
        public ActionResult PantallaTomaFoto()
        {
            Acceso _Credencial = SessionHelper.DatosEntrada();
            if (_Credencial == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            return View();
        }

        public ActionResult PantallaTomaFoto_v2()
        {
            Acceso _Credencial = SessionHelper.DatosEntrada();
            if (_Credencial == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            return View();
        }


        /// <summary>
        /// The files come from Request.Files, so any form field name is accepted. A missing session
        /// or a save failure returns an error Response with Id -1.
        /// </summary>
        [HttpPost]
        public ActionResult GuardarFoto()
        {
            string RutaImagenes = "~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string _NombreArchivo = "";
            try
            {
                if (SessionHelper.DatosEntrada() == null)
                {
                    throw new Exception("No existe el usuario de la sesión");
                }
                for (int i = 0; i < Request.Files.Count; i++)
                {
                    HttpPostedFileBase file = Request.Files[i]; //Uploaded file
                    // Si no existe crearlo
                    string UrlRutaImagenes = Server.MapPath(RutaImagenes);
                    if (!Directory.Exists(UrlRutaImagenes))
                    {
                        Directory.CreateDirectory(UrlRutaImagenes);
                    }

                    // Guardar el archivo en la carpeta  
                    _NombreArchivo = "Fotos_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + i;

                    // The name is "Fotos_", a millisecond timestamp and the loop index i, plus the
                    // extension from ToolsHelper. The index separates files saved in the same
                    // millisecond.
                    _NombreArchivo = _NombreArchivo + ToolsHelper.Extension_Archivo(file.FileName);

                    file.SaveAs(UrlRutaImagenes + _NombreArchivo);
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

            // Only the last saved name is returned. With no files posted the call still reports
            // success with an empty nombre.
            return Json(new
            {
                success = true,
                nombre = _NombreArchivo
            });
        }
    }
}
