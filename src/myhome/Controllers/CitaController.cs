/*
 * Serves the appointment ("cita") screens and AJAX endpoints of an ASP.NET MVC site, handing every
 * data operation to CitaBL or ComboBL. Most actions first read the signed-in user from
 * SessionHelper.DatosEntrada() and pass that object to the business layer; page and list actions
 * send users with no session to Acceso/Index. Write actions return a Response JSON with IsSuccess
 * and Message. Registering or finalizing an appointment also renders a QR image to a configured
 * folder and then records that file name through CitaBL.Finalizar_Archivo. Download later serves
 * those images back from the same folder.
 */
using myhome.Helpers;
using myhome.Models;
using myhome.BussinesLogic;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace myhome.Controllers
{
    /// <summary>
    /// Holds no fields, so each action builds its own CitaBL or ComboBL instance and reads session
    /// data again; nothing is shared between requests except the session and the image folder on
    /// disk.
    /// </summary>
    public class CitaController : Controller
    {
        /// <summary>
        /// Session-gated page: a null DatosEntrada means nobody is signed in, so the user is sent
        /// to the Acceso login page instead of the view.
        /// </summary>
        public ActionResult Pantalla_Visitas()
        {
            // SessionHelper returns null when there is no signed-in user, and the check below
            // relies on that.
            Acceso DatosEntrada = SessionHelper.DatosEntrada();
            if (DatosEntrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            return View();
        }
        public ActionResult Pantalla_Registrar()
        {
            Acceso DatosEntrada = SessionHelper.DatosEntrada();
            if (DatosEntrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            return View();
        }
        /// <summary>
        /// Creates an appointment and, on success, its QR image. Unlike the page actions, it has no
        /// session redirect and passes DatosEntrada to CitaBL as it is, even when null.
        /// </summary>
        [HttpPost]
        public ActionResult Registrar_Cita(string pNom_Persona,
                                            string pTipoCita,
                                            string pFecha,
                                            string pHora,
                                            string pMotivo)
        {
            CitaBL ctrl = new CitaBL();
            Acceso DatosEntrada = SessionHelper.DatosEntrada();
            // Stays 0 and is echoed as Response.Id in every reply; the new appointment number
            // travels only inside Message.
            int id = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool result = false;
            int pId_Cita = 0;
            try
            {
                // On success the business layer sets pId_Cita to the new appointment's key, which
                // the QR content and file name below depend on.
                result = ctrl.Registrar_Cita(DatosEntrada, pNom_Persona, pTipoCita, pFecha, pHora, pMotivo, out pId_Cita);
                if (result)
                {
                    // QR payload is the literal prefix and the key, for example id 57 gives
                    // "CITA|57".
                    String Encabezado_QR = "CITA|" + pId_Cita.ToString();
                    string nombre_archivo = string.Empty;
                    // Must run before Finalizar_Archivo, because the image file name only exists
                    // once this call sets it through the out parameter; its bool result is not
                    // used.
                    GenerarImagenQRCitaSoloQR(Encabezado_QR, pId_Cita, out nombre_archivo);
                    ctrl.Finalizar_Archivo(DatosEntrada, pId_Cita, nombre_archivo);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from image generation or Finalizar_Archivo after
                // Registrar_Cita already returned true, is reported as IsSuccess false with the
                // exception text.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = id, }, JsonRequestBehavior.AllowGet);
            }
            if (result)
            {
                mensaje = "Se genero la cita " + pId_Cita.ToString();
            }
            return Json(new Response { IsSuccess = result, Message = mensaje, Id = id }, JsonRequestBehavior.AllowGet);
        }
       
        public ActionResult Pantalla_Bitacora()
        {
            Acceso DatosEntrada = SessionHelper.DatosEntrada();
            if (DatosEntrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            return View();
        }
        /// <summary>
        /// Returns the visitor log partial for a date range and appointment type. A JSON error
        /// object comes back instead of HTML when parsing or the query throws, so the caller must
        /// handle both shapes.
        /// </summary>
        public ActionResult Lista_Bitacora_Visitantes(string pFecIni, string pFecFin, string TipoCita)
        {
            CitaBL ctrl = new CitaBL();
            List<BitacVisita> data = new List<BitacVisita>();
            Acceso DatosEntrada = SessionHelper.DatosEntrada();

            if (DatosEntrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            // ViewBag.Administrador is 1 or 0 so the partial view can switch admin-only content
            // from Bit_Admin_Col.
            if (DatosEntrada.Bit_Admin_Col)
            {
                ViewBag.Administrador = 1;
            }
            else
            {
                ViewBag.Administrador = 0;
            }
            try
            {
                // Missing parameters fall back to 1900-01-01 for both dates and "-1" for the type,
                // so a request with no filters still reaches Bitacora_Visitas with concrete
                // values.
                if (pFecIni == null) { pFecIni = "1900-01-01"; }
                if (pFecFin == null) { pFecFin = "1900-01-01"; }
                if (TipoCita == null) { TipoCita = "-1"; }

                // Convert.ToDateTime parses with the server's current culture; a string it cannot
                // read throws FormatException, which the catch turns into the JSON error.
                DateTime Fec_ini = Convert.ToDateTime(pFecIni);
                DateTime Fec_Fin = Convert.ToDateTime(pFecFin);

                data = ctrl.Bitacora_Visitas(DatosEntrada,
                                            Fec_ini,
                                            Fec_Fin,
                                            TipoCita);
                return PartialView(data);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        
        public ActionResult Pantalla_Visitas_Vigentes()
        {
            Acceso DatosEntrada = SessionHelper.DatosEntrada();
            if (DatosEntrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            return View();
        }
        
        public ActionResult Pantalla_Cita_Nueva()
        {
            Acceso DatosEntrada = SessionHelper.DatosEntrada();
            if (DatosEntrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            return View();
        }
        /// <summary>
        /// Lists appointments for the current user as a partial. Any failure, including a missing
        /// setting, yields PartialView(null), so the view must tolerate a null model.
        /// </summary>
        public ActionResult Lista_Cita_Nueva()
        {
            CitaBL ctrl = new CitaBL();
            List<Cita> data = new List<Cita>();
            Acceso DatosEntrada = SessionHelper.DatosEntrada();

            if (DatosEntrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            int pTotal_Enproceso = 0;
            try
            {
                // If the Mostrar_Texto setting is absent, AppSettings returns null and ToString
                // throws, so the request falls into the catch.
                ViewBag.Mostrar = System.Configuration.ConfigurationManager.AppSettings["Mostrar_Texto"].ToString().ToUpper();
                // Listar also reports through its out parameter a count of in-process
                // appointments, which the view reads from ViewBag.EnProceso.
                data = ctrl.Listar(DatosEntrada, out pTotal_Enproceso);
                ViewBag.EnProceso = pTotal_Enproceso;
                return PartialView(data);
            }
            catch
            {
                return PartialView(null);
            }
        }
        /// <summary>
        /// Same query as Lista_Cita_Nueva but without the Mostrar_Texto flag, so this partial's
        /// view cannot rely on ViewBag.Mostrar.
        /// </summary>
        public ActionResult Lista_Cita_Bitacora()
        {
            CitaBL ctrl = new CitaBL();
            List<Cita> data = new List<Cita>();
            Acceso DatosEntrada = SessionHelper.DatosEntrada();

            if (DatosEntrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            int pTotal_Enproceso = 0;
            try
            {
                data = ctrl.Listar(DatosEntrada, out pTotal_Enproceso);
                ViewBag.EnProceso = pTotal_Enproceso;
                return PartialView(data);
            }
            catch
            {
                return PartialView(null);
            }
        }
        /// <summary>
        /// Renders without any session check, unlike the other page actions.
        /// </summary>
        public ActionResult Pantalla_Cita()
        {
            return View();
        }
        /// <summary>
        /// Same behavior as Lista_Cita_Nueva, serving a different partial view by action name.
        /// </summary>
        public ActionResult Lista_Cita()
        {
            CitaBL ctrl = new CitaBL();
            List<Cita> data = new List<Cita>();
            Acceso DatosEntrada = SessionHelper.DatosEntrada();

            if (DatosEntrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            int pTotal_Enproceso = 0;
            try
            {
                ViewBag.Mostrar = System.Configuration.ConfigurationManager.AppSettings["Mostrar_Texto"].ToString().ToUpper();
                data = ctrl.Listar(DatosEntrada, out pTotal_Enproceso);
                ViewBag.EnProceso = pTotal_Enproceso;
                return PartialView(data);
            }
            catch
            {
                return PartialView(null);
            }
        }

        public ActionResult Lista_Visitantes(string pId_Cita)
        {
            CitaBL ctrl = new CitaBL();
            List<CitaCapturaVisitante> data = new List<CitaCapturaVisitante>();
            Acceso DatosEntrada = SessionHelper.DatosEntrada();
 
            if (DatosEntrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            try
            { 
                // A null id converts to 0, while non-numeric text throws and ends in
                // PartialView(null).
                int interId_Cita = Convert.ToInt32(pId_Cita);
                data = ctrl.DatosVisitante(DatosEntrada, interId_Cita);
                return PartialView(data);
            }
            catch
            {
                return PartialView(null);
            }
        }

        /// <summary>
        /// Has no session redirect; the raw DatosEntrada, possibly null, goes to ComboBL. Success
        /// returns a bare list and failure returns a Response object, so the client tells them
        /// apart by shape.
        /// </summary>
        public JsonResult Combo_Tipo_Cita()
        {
            ComboBL ctrl = new ComboBL();
            try
            {
                Acceso DatosEntrada = SessionHelper.DatosEntrada();
                List<Combo> data = ctrl.Listar_Tipo_Cita(DatosEntrada);
                return Json(data, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Returns the appointment header rows as JSON. A null pId_Cita throws on Length and comes
        /// back as the error Response.
        /// </summary>
        public JsonResult FolioCaptura(string pId_Cita)
        {
            CitaBL ctrl = new CitaBL();
            List<CitaCaptura> data = new List<CitaCaptura>();
            Acceso DatosEntrada = SessionHelper.DatosEntrada();
            int pId_Cita_Mtto = 0;

            try
            {
                if (pId_Cita.Length > 0)
                {
                    pId_Cita_Mtto = Convert.ToInt32(pId_Cita);
                }
                // pId_Cita_Mtto is passed as out, so DatosEncabezado receives no id from here and
                // whatever it assigns replaces the value parsed above.
                data = ctrl.DatosEncabezado(DatosEntrada, out pId_Cita_Mtto);
                ViewBag.Id_Cita = pId_Cita;
                return Json(data, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Loads header data through the same call as FolioCaptura but renders the view with no
        /// model; only the raw id string reaches the view, through ViewBag.Id_Cita.
        /// </summary>
        public ActionResult Pantalla_Mtto_Cita(string pId_Cita)
        {
            CitaBL ctrl = new CitaBL();
            List<CitaCaptura> data = new List<CitaCaptura>();
            Acceso DatosEntrada = SessionHelper.DatosEntrada();
            int pId_Cita_Mtto = 0;

            if (DatosEntrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            try
            {
                if (pId_Cita.Length > 0)
                {
                    pId_Cita_Mtto = Convert.ToInt32(pId_Cita);
                }
                data = ctrl.DatosEncabezado(DatosEntrada, out pId_Cita_Mtto);
                ViewBag.Id_Cita = pId_Cita;
                return View();
            }
            catch (Exception ex)
            {
                // A failure returns JSON from a page action, so a browser navigating here sees the
                // serialized Response instead of an HTML page.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Adds a visitor to an appointment. The ids and fields stay strings and are passed to
        /// CitaBL unconverted, so validation and parsing happen there. Response.Id is always 0.
        /// </summary>
        [HttpPost]
        public ActionResult Agregar_Visitante(string Id_Cita, 
                                              string Nom_Persona,
                                              string Celular,
                                              string eMail)
        {
            CitaBL ctrl = new CitaBL();
            Acceso DatosEntrada = SessionHelper.DatosEntrada();
            int id = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool result = false;
            try
            {
                result = ctrl.Agregar_Visitante(DatosEntrada, Id_Cita, Nom_Persona, Celular, eMail);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = id, }, JsonRequestBehavior.AllowGet);
            }
            if (result)
            {
                mensaje = "Se ingreso la información";
            }
            return Json(new Response { IsSuccess = result, Message = mensaje, Id = id }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Removes a visitor matched by appointment id and name; the success text is the same
        /// generic message the other write actions use.
        /// </summary>
        [HttpPost]
        public ActionResult Quitar_Visitante(string Id_Cita, string Nom_Persona)
        {
            CitaBL ctrl = new CitaBL();
            Acceso DatosEntrada = SessionHelper.DatosEntrada();
            int id = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool result = false;
            try
            {
                result = ctrl.Quitar_Visitante(DatosEntrada, Id_Cita, Nom_Persona);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = id, }, JsonRequestBehavior.AllowGet);
            }
            if (result)
            {
                mensaje = "Se ingreso la información";
            }
            return Json(new Response { IsSuccess = result, Message = mensaje, Id = id }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Saves edits to an appointment's type, date, time and reason, with every value passed as
        /// the string received.
        /// </summary>
        [HttpPost]
        public ActionResult Guardar_Captura(string pId_Cita, 
                                            string pDesc_TipoCita,
                                            string pFec_Cita, 
                                            string pHora_Cita, 
                                            string pDesc_Motivo)
        {
            CitaBL ctrl = new CitaBL();
            Acceso DatosEntrada = SessionHelper.DatosEntrada();
            int id = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool result = false;
            try
            {
                result = ctrl.Guardar_Captura( DatosEntrada, pId_Cita, pDesc_TipoCita, pFec_Cita, pHora_Cita, pDesc_Motivo );
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = id, }, JsonRequestBehavior.AllowGet);
            }
            if (result)
            {
                mensaje = "Se ingreso la información";
            }
            return Json(new Response { IsSuccess = result, Message = mensaje, Id = id }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Completes an appointment and then produces its QR image in the same order as
        /// Registrar_Cita. The key for the image comes from Finalizar's out parameter, not from the
        /// Id_Cita string.
        /// </summary>
        [HttpPost]
        public ActionResult Finalizar(string Id_Cita)
        {
            CitaBL ctrl = new CitaBL();
            Acceso DatosEntrada = SessionHelper.DatosEntrada();
            int id = 0;
            int pId_Cita = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool result = false;
            try
            {
                result = ctrl.Finalizar(DatosEntrada, Id_Cita, out pId_Cita);
                if (result)
                {
                    String Encabezado_QR = "CITA|" + pId_Cita.ToString();
                    string nombre_archivo = string.Empty;
                    GenerarImagenQRCitaSoloQR(Encabezado_QR, pId_Cita, out nombre_archivo);
                    ctrl.Finalizar_Archivo(DatosEntrada, pId_Cita, nombre_archivo);
                }
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = id, }, JsonRequestBehavior.AllowGet);
            }
            if (result)
            {
                mensaje = "Se genero la cita " + pId_Cita.ToString();
            }
            return Json(new Response { IsSuccess = result, Message = mensaje, Id = id }, JsonRequestBehavior.AllowGet);
        }
        
        /// <summary>
        /// Cancel and Cancelar_Cita call separate business methods with identical inputs and reply
        /// format; what distinguishes them lies in CitaBL.
        /// </summary>
        [HttpPost]
        public ActionResult Cancelar(string Id_Cita)
        {
            CitaBL ctrl = new CitaBL();
            Acceso DatosEntrada = SessionHelper.DatosEntrada();
            int id = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool result = false;
            try
            {
                result = ctrl.Cancelar(DatosEntrada, Id_Cita);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = id, }, JsonRequestBehavior.AllowGet);
            }
            if (result)
            {
                mensaje = "Se ingreso la información";
            }
            return Json(new Response { IsSuccess = result, Message = mensaje, Id = id }, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult Cancelar_Cita(string Id_Cita)
        {
            CitaBL ctrl = new CitaBL();
            Acceso DatosEntrada = SessionHelper.DatosEntrada();
            int id = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool result = false;
            try
            {
                result = ctrl.Cancelar_Cita(DatosEntrada, Id_Cita);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = id, }, JsonRequestBehavior.AllowGet);
            }
            if (result)
            {
                mensaje = "Se ingreso la información";
            }
            return Json(new Response { IsSuccess = result, Message = mensaje, Id = id }, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Returns the arrival and departure partial for one appointment; a null id becomes 0, and
        /// unparsable text or a query failure gives PartialView(null).
        /// </summary>
        public ActionResult ArriboSalida_Cita(string pId_Cita)
        {
            CitaBL ctrl = new CitaBL();
            List<ArriboSalida> data = new List<ArriboSalida>();
            Acceso DatosEntrada = SessionHelper.DatosEntrada();
            int pId_Cita_Dato = 0;

            if (DatosEntrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            try
            {
                pId_Cita_Dato = Convert.ToInt32(pId_Cita);
                data = ctrl.ArriboSalida_Cita(DatosEntrada, pId_Cita_Dato);
                return PartialView(data);
            }
            catch
            {
                return PartialView(null);
            }
        }
        /// <summary>
        /// Renders the QR for a string and saves it as JPEG in the Archivo_Imagen folder, creating
        /// the folder when needed. The file is written whatever the generation flag says; the flag
        /// is only returned.
        /// </summary>
        private bool GenerarImagenQRCitaSoloQR(String Cadena_a_generar_QR, 
                                               int Id_Cita,
                                               out string Nombre_Archivo)
        {
            bool result = false;
            Clases.GenerarImagenes GenImg = new Clases.GenerarImagenes();
            System.Drawing.Bitmap qrBitMap = GenImg.GenerarQR(Cadena_a_generar_QR);
            result = GenImg.img_se_genero_qr;
           
                // The setting is treated as an app-relative path after "~"; a missing setting
                // makes ToString throw, and that exception reaches the calling action's catch.
                string rutaArchivoImagen = "~" + System.Configuration.ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
                string nombreArchivo_QR = "";
                String pathFINAL = Server.MapPath(rutaArchivoImagen);
                if (!System.IO.Directory.Exists(pathFINAL))
                {
                    System.IO.Directory.CreateDirectory(pathFINAL);
                }
                // Name is "Cita_", the key, "_" and then year, month, day, hour, minute, second
                // and millisecond concatenated without padding. For key 57 it begins "Cita_57_",
                // which keeps names distinct per appointment and per moment.
                nombreArchivo_QR = "Cita_" + Id_Cita.ToString() + "_" + DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() +
                            DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString() + ".jpg";

                // The file name is appended straight to the mapped path with no separator
                // inserted, and any existing file with that name is removed before saving.
                if (System.IO.File.Exists(pathFINAL + nombreArchivo_QR))
                {
                    System.IO.File.Delete(pathFINAL + nombreArchivo_QR);
                }
        
                qrBitMap.Save(pathFINAL + nombreArchivo_QR, System.Drawing.Imaging.ImageFormat.Jpeg);
                // Disposal frees the bitmap's GDI+ handle right after the save instead of waiting
                // for finalization.
                qrBitMap.Dispose();
                Nombre_Archivo = nombreArchivo_QR;
            return result;
        }
        /// <summary>
        /// Builds a composite image from a photo, two captions and the QR, and saves it only when
        /// the photo path is non-empty, the QR was generated and GenerarImagen reports success.
        /// Otherwise it writes nothing and returns false.
        /// </summary>
        private bool GenerarImagenQRCitaCompleta(String Cadena_a_generar_QR,
                                                 string Ruta_Foto,
                                                 string leyenda_1,
                                                 string leyenda_2)
        {
            bool result = false;
            bool Genero_QR_Completo = false;
            Clases.GenerarImagenes GenImg = new Clases.GenerarImagenes();
            System.Drawing.Bitmap qrBitMap = GenImg.GenerarQR(Cadena_a_generar_QR);
            Genero_QR_Completo = GenImg.img_se_genero_qr;
            // A null Ruta_Foto throws here, because Length is read before any null check.
            if (Ruta_Foto.Length > 0)
            {
                System.Drawing.Bitmap LaFoto = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(Ruta_Foto);
                if (Genero_QR_Completo)
                {
                    Clases.GenerarImagenes GenImg2nd = new Clases.GenerarImagenes();
                    System.Drawing.Bitmap Imagen_QR_Completo = GenImg2nd.GenerarImagen(LaFoto,leyenda_1,leyenda_2, qrBitMap);
                    result = GenImg2nd.img_se_aplico;
                    if (result)
                    {
                        string rutaArchivoImagen = "~" + System.Configuration.ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
                        string nombreArchivo_QR = "";
                        String pathFINAL = Server.MapPath(rutaArchivoImagen);
                        if (!System.IO.Directory.Exists(pathFINAL))
                        {
                            System.IO.Directory.CreateDirectory(pathFINAL);
                        }
                        // Unlike the QR-only version, this name carries no appointment key, only
                        // the timestamp digits.
                        nombreArchivo_QR = "Cita_" + DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() +
                                    DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString() + ".jpg";

                        if (System.IO.File.Exists(pathFINAL + nombreArchivo_QR))
                        {
                            System.IO.File.Delete(pathFINAL + nombreArchivo_QR);
                        }
                        Imagen_QR_Completo.Save(pathFINAL + nombreArchivo_QR, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a whole file in one Read call and throws IOException with the path as its message
        /// if fewer bytes come back than the stream length. An empty file gives an empty array.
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
        /// Sends a saved image from the Archivo_Imagen folder to a signed-in user, always named
        /// cita.jpg and typed as a generic binary stream. File errors are not caught here.
        /// </summary>
        public ActionResult Download(string fullName)
        {
            if (SessionHelper.DatosEntrada() == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            var fileName ="cita.jpg";
            // Path.GetFileName keeps only the last segment of fullName, so any directory parts in
            // the request are dropped and the lookup stays within the configured folder name.
            string rutaArchivoImagen = "~" + System.Configuration.ConfigurationManager.AppSettings["Archivo_Imagen"] + System.IO.Path.GetFileName(fullName);
            String path = Server.MapPath(rutaArchivoImagen);
            byte[] fileBytes = GetFile(path);
            return File(fileBytes, System.Net.Mime.MediaTypeNames.Application.Octet, fileName);
        }


    }
}
