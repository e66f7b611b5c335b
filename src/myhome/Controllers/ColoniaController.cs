/*
 * MVC controller for the colonia screens. Each action reads the logged-in user with
 * SessionHelper.DatosEntrada and passes that Acceso object to ColoniaBL or ComboBL, which do the
 * actual work. Page and list actions send a missing session to Acceso/Index and set
 * ViewBag.Administrador to 1 or 0 for the views. Data and edit actions reply with JSON, usually a
 * Response in which Id 0 means success and -1 means failure. Exceptions are caught and returned as
 * a JSON Response carrying the exception message. The two upload actions write posted files into
 * the folder named by the Archivo_Imagen app setting and return the generated file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using myhome.BussinesLogic;
using myhome.Helpers;
using myhome.Models;
using System.Configuration;
namespace myhome.Controllers
{
    public class ColoniaController : Controller
    {
        // GET: /Colonia/
        public ActionResult Index()
        {
            // A null result means there is no logged-in user, so the view is never rendered
            // without a session; the admin flag comes from Bit_Admin_Gral.
            Acceso oEntrada = SessionHelper.DatosEntrada();
            if (oEntrada == null) { return RedirectToAction("Index", "Acceso"); }
            else 
            {
                if (oEntrada.Bit_Admin_Gral) { ViewBag.Administrador = 1; } else { ViewBag.Administrador = 0; }
            }
          return View();
        }
        public ActionResult Lista(){
            ColoniaBL oBL = new ColoniaBL();
            List<Colonia> lista = new List<Colonia>(); 
            Acceso oEntrada = SessionHelper.DatosEntrada();
            if (oEntrada == null) { return RedirectToAction("Index", "Acceso"); }
            else
            {
                if (oEntrada.Bit_Admin_Gral) { ViewBag.Administrador = 1; } else { ViewBag.Administrador = 0; }
                // Nom_Colonia is copied from the session so the partial view can show the user's
                // colonia name next to the list.
                ViewBag.Nom_Colonia = oEntrada.Nom_Colonia;
            }

            // On success the caller gets a partial view, but on failure it gets JSON, so client
            // code must handle both shapes.
            try
            {
                lista = oBL.Listar(oEntrada);
                  return PartialView(lista);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        public ActionResult Pantalla_Directorio()
        {
            Acceso oEntrada = SessionHelper.DatosEntrada();
            if (oEntrada == null) { return RedirectToAction("Index", "Acceso"); }
            else 
            {
                // Unlike the other page actions, the admin flag here is taken from Bit_Admin_Col
                // rather than Bit_Admin_Gral.
                if (oEntrada.Bit_Admin_Col) { ViewBag.Administrador = 1; } else { ViewBag.Administrador = 0; }
            }
            return View();
        }
        public ActionResult Directorio(string val, string valSearch, string ID)
        {
            // CurrentSort keeps the key exactly as requested, before any defaulting; ViewBag.Order
            // later holds the key actually applied.
            ViewBag.CurrentSort = val;
            ViewBag.Buscar = valSearch;


            
            ColoniaBL oBL = new ColoniaBL();
            List<Directorio> Lstlist = new List<Directorio>();
            Acceso obj = SessionHelper.DatosEntrada();
            if (obj == null) { return RedirectToAction("Index", "Acceso"); }
            else
            {
                if (obj.Bit_Admin_Gral) { ViewBag.Administrador = 1; } else { ViewBag.Administrador = 0; }
            }
            try
            {

                Lstlist = oBL.Directorio(obj);
                // The filter is a case-sensitive substring match on name, exterior number,
                // apartment number and street, each turned into text with ToString; for example
                // valSearch "12" keeps a row whose No_Externo is 112. A null value in any of these
                // fields throws, and the catch returns that as a JSON error.
                if (!string.IsNullOrEmpty(valSearch))
                {
                    var Lstlistnew = Lstlist.FindAll(
                     x => x.Nombre.Contains(valSearch) 
                     || x.No_Externo.ToString().Contains(valSearch) 
                     || x.No_Dpto.ToString().Contains(valSearch) 
                     || x.Calle.ToString().Contains(valSearch));

                    Lstlist = Lstlistnew;
                }

                // An empty key or "Id" falls back to ascending by Nombre, so the first load is
                // sorted by name.
                if (val == "Id" || string.IsNullOrEmpty(val))
                {
                    val = "Nombre";
                }
                switch (val)
                {
                    case "Nombre":
                        Lstlist = Lstlist.OrderBy(c => c.Nombre).ToList();
                        break;
                    case "NombreDesc":
                        Lstlist = Lstlist.OrderByDescending(c => c.Nombre).ToList();
                        break;
                    // The meaning of "location" depends on the colonia type: type 1 sorts by
                    // No_Externo, type 2 by No_Dpto. Any other type leaves the list in the order
                    // it had after filtering.
                    case "Ubicacion":
                        if (obj.Id_TipoColonia == 1) { Lstlist = Lstlist.OrderBy(c => c.No_Externo).ToList(); }
                        if (obj.Id_TipoColonia == 2) { Lstlist = Lstlist.OrderBy(c => c.No_Dpto).ToList(); }
                        break;
                    case "UbicacionDesc":
                        if (obj.Id_TipoColonia == 1) { Lstlist = Lstlist.OrderByDescending(c => c.No_Externo).ToList(); }
                        if (obj.Id_TipoColonia == 2) { Lstlist = Lstlist.OrderByDescending(c => c.No_Dpto).ToList(); }
                        break;
                    // For type 1 this sorts by street, but for type 2 the same key sorts by floor
                    // (No_Piso). A key that matches no case leaves the order unchanged, yet it is
                    // still echoed in ViewBag.Order.
                    case "Calle":
                        if (obj.Id_TipoColonia == 1) { Lstlist = Lstlist.OrderBy(c => c.Calle).ToList(); }
                        if (obj.Id_TipoColonia == 2) { Lstlist = Lstlist.OrderBy(c => c.No_Piso).ToList(); }
                        break;
            
                    case "CalleDesc":
                        if (obj.Id_TipoColonia == 1) { Lstlist = Lstlist.OrderByDescending(c => c.Calle).ToList(); }
                        if (obj.Id_TipoColonia == 2) { Lstlist = Lstlist.OrderByDescending(c => c.No_Piso).ToList(); }
                        break;
            
                             
                }
                ViewBag.Order = val;


                return PartialView(Lstlist);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        public JsonResult Combo_Tipo_Colonia()
        {
            ComboBL oBL = new ComboBL();
            try
            {
                // The session user is passed on as read, without the null redirect used by the
                // page actions.
                Acceso obj = SessionHelper.DatosEntrada();
                List<Combo> Lstlist = oBL.Listar_Tipo_Colonia(obj);
                return Json(Lstlist, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        public JsonResult Datos_Colonia(string Id_Colonia)
        {
            ColoniaBL oBL = new ColoniaBL();
            List<Colonia> Lstlist = new List<Colonia>();
            try
            {
                Acceso obj = SessionHelper.DatosEntrada();
                // Convert.ToInt32 turns a null string into 0; non-numeric text throws a
                // FormatException, which the catch turns into a JSON failure.
                int iID_Colonia = Convert.ToInt32(Id_Colonia);
                Lstlist = oBL.Dato_Colonia(obj, iID_Colonia);

                return Json(Lstlist, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        public ActionResult Add() {
           
            return View();
        }
        [HttpPost]
        public ActionResult Add(Colonia oColonia)
        {
            ColoniaBL oBL = new ColoniaBL();
            Acceso obj = SessionHelper.DatosEntrada();
            int id = -1;
            // The defaults stand for a failed save: unless Registrar returns true, the reply has
            // IsSuccess false, this message and Id -1.
            string msg = "No se pudo actualizar la información, intentelo más tarde";
            bool rdo = false;
            try
            {
                rdo =oBL.Registrar(obj,oColonia);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }
            // Id switches to 0 only on success, so clients can test either IsSuccess or Id.
            if (rdo) { msg = "Se ingreso la información"; id = 0; }
            return Json(new Response { IsSuccess = rdo, Message = msg, Id = id }, JsonRequestBehavior.AllowGet);
        }
        public ActionResult Modify()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Modify(Colonia oColonia)
        {
            ColoniaBL oBL = new ColoniaBL();
            Acceso obj = SessionHelper.DatosEntrada();
            int id = -1;
            string msg = "No se pudo actualizar la información, intentelo más tarde";
            bool rdo = false;
            try
            {
                rdo = oBL.Actualizar(obj, oColonia);

            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }
            // Same pattern as Add: a false result from Actualizar keeps the default message and Id
            // -1.
            if (rdo) { msg = "Se actualizó la información"; id = 0; }
            return Json(new Response { IsSuccess = rdo, Message = msg, Id = id }, JsonRequestBehavior.AllowGet);
        }
        public ActionResult Delete()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Delete(string Id_Colonia)
        {
            ColoniaBL oBL = new ColoniaBL();
            Acceso obj = SessionHelper.DatosEntrada();
            int id = -1;
            string msg = "No se pudo actualizar la información, intentelo más tarde";
            bool rdo = false;
            try
            {
                // Zero or negative ids, including a null string converted to 0, are rejected
                // without calling Eliminar. They get the not-found message and IsSuccess false.
                int iId_Colonia = Convert.ToInt32(Id_Colonia);
                if (iId_Colonia > 0)
                {
                    rdo = oBL.Eliminar(obj, iId_Colonia);
                    // On success the reply reuses the update wording rather than a delete-specific
                    // message.
                    if (rdo) { msg = "Se actualizó la información"; id = 0; }
                }
                else { msg = "No existe la información a eliminar"; }
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }

            return Json(new Response { IsSuccess = rdo, Message = msg, Id = id }, JsonRequestBehavior.AllowGet);

        }
        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file)
        {
            // The physical path is later built as FilePath + Filename with no separator added, so
            // the configured value must end with a path separator.
            string virtualPath = "~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string Filename = "";
            try
            {
                // Throwing here sends the missing-session case through the same catch as save
                // errors, giving a JSON failure instead of a redirect.
                if (SessionHelper.DatosEntrada() == null)
                {
                    throw new Exception("No existe el usuario de la sesión");
                }

                // An empty array skips the loop and still reports success with an empty FileName.
                // A null array throws inside the try and comes back as a JSON failure.
                foreach (var Archivo in file)
                {
                    var FilePath = Server.MapPath(virtualPath);
                    if (!Directory.Exists(FilePath))
                    {
                        //creando directorio
                        Directory.CreateDirectory(FilePath);
                    }
                    // The name is the prefix, a timestamp down to milliseconds, then the file's
                    // position in the array, then the extension from ToolsHelper. For example, the
                    // second file of one upload gets index 1 after the stamp, so files in the same
                    // request do not collide.
                    Filename = "Colonia_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Array.IndexOf(file, Archivo);
                    Filename += ToolsHelper.Extension_Archivo(Archivo.FileName);
                    Archivo.SaveAs(FilePath + Filename);
                }
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
            // This success reply is an anonymous object whose Message is the boolean true, not a
            // Response. FileName holds only the last file saved.
            var rdo = new { Message = true, FileName = Filename };
            return Json(rdo);
        }
        [HttpPost]
        public ActionResult FotoFileUpload(HttpPostedFileBase[] file)
        {
            // Identical flow to FileUpload; the separate action exists so that photo files get the
            // "Foto_Col_" prefix.
            string virtualPath = "~"+ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string Filename="";
            try
            {
                if (SessionHelper.DatosEntrada() == null)
                {
                    throw new Exception("No existe el usuario de la sesión");
                }

                foreach (var Archivo in file)
                {
                    var FilePath = Server.MapPath(virtualPath);
                    if (!Directory.Exists(FilePath))
                    {
                        //creando directorio
                        Directory.CreateDirectory(FilePath);
                    }
                    // Same naming scheme as FileUpload, so a photo and a colonia image saved in
                    // the same millisecond still differ by prefix.
                    Filename = "Foto_Col_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Array.IndexOf(file, Archivo);
                    Filename += ToolsHelper.Extension_Archivo(Archivo.FileName);
                    Archivo.SaveAs(FilePath + Filename);
                }
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
            // As with FileUpload, a multi-file post reports only the final generated name.
            var rdo = new { Message = true, FileName = Filename };
            return Json(rdo);
        }
	}
}
