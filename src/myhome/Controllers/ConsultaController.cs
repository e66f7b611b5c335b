/*
 * Serves the MVC actions behind a set of read-only query screens: monthly account statements,
 * income and expenses, notices, marketplace listings, a visitor log, and several plain pages. Each
 * action first reads the login data with SessionHelper.DatosEntrada(). Actions that return a full
 * view or a partial view usually redirect to Index on the Acceso controller when that data is
 * null. The data actions pass the login data to ConsultaBL, AvisoBL, AnuncioBL or ComboBL and
 * return the result as a partial view or as JSON. Any exception is turned into a JSON Response
 * with IsSuccess false, so the calling page has to handle both the normal content and that error
 * object.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using myhome.BussinesLogic;
using myhome.Helpers;
using myhome.Models;

namespace myhome.Controllers
{
    /// <summary>
    /// Keeps no fields, so each request builds its own business-layer object and rereads the
    /// session. Actions that return View() take no model, and the data reaches the page through the
    /// Lista_ partial views or the JSON actions.
    /// </summary>
    public class ConsultaController : Controller
    {
        #region Estado de Cuenta
        /// <summary>
        /// Returns the account-statement view for the complex, or a redirect when there is no login
        /// data in the session.
        /// </summary>
        public ActionResult Pantalla_EdoCta_Complejo()
        {
            // A null result means no login is stored in the session; the redirect sends the user
            // to the access page and skips the view.
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            // The view gets the admin flag as the integer 1 or 0, not as a bool, so any markup
            // test against it must compare numbers.
            if (DatosAcceso.Bit_Admin_Col)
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
        /// Converts the year and the Spanish month name to integers, asks
        /// ConsultaBL.Estado_Cuenta_Colonia for that period's rows, and renders them as a partial
        /// view. Both inputs arrive as strings from the request.
        /// </summary>
        public ActionResult Lista_EdoCta_Complejo(string pAño, string pMes)
        {
            var BL = new ConsultaBL();
            // This empty list is always replaced by the business-layer result before it is used,
            // because the catch path never renders it.
            List<rptEdoCuentaColonia> LSTEdoCta = new List<rptEdoCuentaColonia>();
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            // The flag is set again because this partial view is produced by a separate request,
            // and ViewBag does not carry over from Pantalla_EdoCta_Complejo.
            if (DatosAcceso.Bit_Admin_Col)
            {
                ViewBag.Administrador = 1;
            }
            else
            {
                ViewBag.Administrador = 0;
            }

            try
            {
                // A null year gives 0. Text such as "2023a" throws a FormatException, which the
                // catch below returns as a JSON error.
                int vAño = Convert.ToInt32(pAño);
                int vMes = 0;
                // The match ignores case because of ToUpper: "marzo" becomes "MARZO" and gives 3.
                // A name outside the twelve cases, such as "March", leaves vMes at 0, and that 0
                // is passed on. A null pMes throws here and ends in the catch.
                switch (pMes.ToUpper())
                {
                    case "ENERO": vMes = 1; break;
                    case "FEBRERO": vMes = 2; break;
                    case "MARZO": vMes = 3; break;
                    case "ABRIL": vMes = 4; break;
                    case "MAYO": vMes = 5; break;
                    case "JUNIO": vMes = 6; break;
                    case "JULIO": vMes = 7; break;
                    case "AGOSTO": vMes = 8; break;
                    case "SEPTIEMBRE": vMes = 9; break;
                    case "OCTUBRE": vMes = 10; break;
                    case "NOVIEMBRE": vMes = 11; break;
                    case "DICIEMBRE": vMes = 12; break;
                }
                // The login data is passed along with the period, so the business layer can limit
                // the rows to the signed-in user's scope.
                LSTEdoCta = BL.Estado_Cuenta_Colonia(DatosAcceso, vAño, vMes);

                return PartialView(LSTEdoCta);
            }
            catch (Exception e)
            {
                // On failure the response is JSON, not HTML, with Id -1. A page that loads this
                // action into a container must check for that shape before inserting it.
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }


        /// <summary>
        /// The same session check and admin flag as the complex statement screen, for the residence
        /// statement view.
        /// </summary>
        public ActionResult Pantalla_EdoCta_Residencia()
        {
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            if (DatosAcceso.Bit_Admin_Col)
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
        /// Works like Lista_EdoCta_Complejo but calls Estado_Cuenta_Residencia and returns
        /// rptEdoCuentaResidencia rows. The year and month parsing rules are identical, and a month
        /// name it does not recognize still becomes 0.
        /// </summary>
        public ActionResult Lista_EdoCta_Residencia(string pAño, string pMes)
        {
            var BL = new ConsultaBL();
            List<rptEdoCuentaResidencia> LSTEdoCta = new List<rptEdoCuentaResidencia>();
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            if (DatosAcceso.Bit_Admin_Col)
            {
                ViewBag.Administrador = 1;
            }
            else
            {
                ViewBag.Administrador = 0;
            }

            try
            {
                int vAño = Convert.ToInt32(pAño);
                int vMes = 0;
                // This mapping is a copy of the one in the other Lista_ actions. A change to
                // accepted month names must be made in all four places.
                switch (pMes.ToUpper())
                {
                    case "ENERO": vMes = 1; break;
                    case "FEBRERO": vMes = 2; break;
                    case "MARZO": vMes = 3; break;
                    case "ABRIL": vMes = 4; break;
                    case "MAYO": vMes = 5; break;
                    case "JUNIO": vMes = 6; break;
                    case "JULIO": vMes = 7; break;
                    case "AGOSTO": vMes = 8; break;
                    case "SEPTIEMBRE": vMes = 9; break;
                    case "OCTUBRE": vMes = 10; break;
                    case "NOVIEMBRE": vMes = 11; break;
                    case "DICIEMBRE": vMes = 12; break;
                }
                LSTEdoCta = BL.Estado_Cuenta_Residencia(DatosAcceso, vAño, vMes);

                return PartialView(LSTEdoCta);
            }
            catch (Exception e)
            {
                // Parse errors and business-layer errors both end here as the same JSON error
                // shape, with Id -1.
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #region Ingresos y Gastos

        /// <summary>
        /// Returns the income view after the session check and sets the admin flag.
        /// </summary>
        public ActionResult Pantalla_Ingresos()
        {
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            if (DatosAcceso.Bit_Admin_Col)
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
        /// Converts the year and the month name as in the statement lists, then renders
        /// ConsultaBL.Ingresos_Colonia results as a partial view of rptIngresosColonia.
        /// </summary>
        public ActionResult Lista_Ingresos_Colonia(string pAño, string pMes)
        {
            var BL = new ConsultaBL();
            List<rptIngresosColonia> LSTEdoCta = new List<rptIngresosColonia>();
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            if (DatosAcceso.Bit_Admin_Col)
            {
                ViewBag.Administrador = 1;
            }
            else
            {
                ViewBag.Administrador = 0;
            }

            try
            {
                int vAño = Convert.ToInt32(pAño);
                int vMes = 0;
                // For example, pAño "2024" with pMes "Julio" reaches the business layer as (2024,
                // 7).
                switch (pMes.ToUpper())
                {
                    case "ENERO": vMes = 1; break;
                    case "FEBRERO": vMes = 2; break;
                    case "MARZO": vMes = 3; break;
                    case "ABRIL": vMes = 4; break;
                    case "MAYO": vMes = 5; break;
                    case "JUNIO": vMes = 6; break;
                    case "JULIO": vMes = 7; break;
                    case "AGOSTO": vMes = 8; break;
                    case "SEPTIEMBRE": vMes = 9; break;
                    case "OCTUBRE": vMes = 10; break;
                    case "NOVIEMBRE": vMes = 11; break;
                    case "DICIEMBRE": vMes = 12; break;
                }
                LSTEdoCta = BL.Ingresos_Colonia(DatosAcceso, vAño, vMes);

                return PartialView(LSTEdoCta);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }


        /// <summary>
        /// Returns the expenses view after the session check and sets the admin flag.
        /// </summary>
        public ActionResult Pantalla_Gastos()
        {
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            if (DatosAcceso.Bit_Admin_Col)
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
        /// Same flow as Lista_Ingresos_Colonia, but the data comes from Gastos_Colonia and the rows
        /// are rptGastosColonia.
        /// </summary>
        public ActionResult Lista_Gastos_Colonia(string pAño, string pMes)
        {
            var BL = new ConsultaBL();
            List<rptGastosColonia> LSTEdoCta = new List<rptGastosColonia>();
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            if (DatosAcceso.Bit_Admin_Col)
            {
                ViewBag.Administrador = 1;
            }
            else
            {
                ViewBag.Administrador = 0;
            }

            try
            {
                int vAño = Convert.ToInt32(pAño);
                int vMes = 0;
                switch (pMes.ToUpper())
                {
                    case "ENERO": vMes = 1; break;
                    case "FEBRERO": vMes = 2; break;
                    case "MARZO": vMes = 3; break;
                    case "ABRIL": vMes = 4; break;
                    case "MAYO": vMes = 5; break;
                    case "JUNIO": vMes = 6; break;
                    case "JULIO": vMes = 7; break;
                    case "AGOSTO": vMes = 8; break;
                    case "SEPTIEMBRE": vMes = 9; break;
                    case "OCTUBRE": vMes = 10; break;
                    case "NOVIEMBRE": vMes = 11; break;
                    case "DICIEMBRE": vMes = 12; break;
                }
                LSTEdoCta = BL.Gastos_Colonia(DatosAcceso, vAño, vMes);

                return PartialView(LSTEdoCta);
            }
            catch (Exception e)
            {
                // As in the other lists, a failure returns JSON in place of the partial view.
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion


        #region Comunica Complejo
        /// <summary>
        /// Only POST reaches this action. It turns the notice id into an int and asks AvisoBL to
        /// mark that notice as seen for the current login. The session value goes to the business
        /// layer as is, with no redirect when it is null.
        /// </summary>
        [HttpPost]
        public ActionResult MarcaAvisoVisto(string Id_Aviso)
        {
            var BL = new AvisoBL();
            var DatosAcceso = SessionHelper.DatosEntrada();
            // _Id is never changed, so every Response from this action carries Id 0.
            int _Id = 0;
            // This failure text is the default. It is replaced only when the business layer
            // returns true.
            var _msg = "No se pudo actualizar la información, intentelo más tarde";
            bool _result = false;
            try
            {
                // An id that is not numeric, such as "abc", throws here. The catch returns
                // IsSuccess false with the exception text in place of the default message.
                int NvoId = Convert.ToInt32(Id_Aviso);
                _result = BL.MarcaAvisoVisto(DatosAcceso, NvoId);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = _Id }, JsonRequestBehavior.AllowGet);
            }

            if (_result)
            {
                _msg = "Se ingreso la información";
            }

            // The JSON reports the business-layer result: true gives the success text and false
            // keeps the default failure text.
            return Json(new Response { IsSuccess = _result, Message = _msg, Id = _Id }, JsonRequestBehavior.AllowGet);

        }
        /// <summary>
        /// Returns the notices view for the complex. Unlike the statement screens, it sets no admin
        /// flag.
        /// </summary>
        public ActionResult Pantalla_Comunica_Complejo()
        {
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");

            }

            return View();
        }

        /// <summary>
        /// Returns the complex's notices as a JSON array of cons_Aviso. On error it returns a
        /// single Response object, so the client can tell the two cases apart by shape.
        /// </summary>
        public JsonResult Comunica_Complejo()
        {
            var BL = new ConsultaBL();
            List<cons_Aviso> LSTAvisos = new List<cons_Aviso>();
            var DatosAcceso = SessionHelper.DatosEntrada();
            try
            {
                // No null check on the session here. The business layer receives whatever
                // DatosEntrada returned.
                LSTAvisos = BL.Comunica_Complejo(DatosAcceso);
                return Json(LSTAvisos, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }


        /// <summary>
        /// Returns the residents' notices view after the session check.
        /// </summary>
        public ActionResult Pantalla_Comunica_Residentes()
        {
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");

            }

            return View();
        }

        /// <summary>
        /// Same pattern as Comunica_Complejo but uses ConsultaBL.Comunica_Residentes. The list
        /// comes back as JSON, or as a Response error object.
        /// </summary>
        public JsonResult Comunica_Residentes()
        {
            var BL = new ConsultaBL();
            List<cons_Aviso> LSTAvisos = new List<cons_Aviso>();
            var DatosAcceso = SessionHelper.DatosEntrada();
            try
            {
                LSTAvisos = BL.Comunica_Residentes(DatosAcceso);
                return Json(LSTAvisos, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the notice detail view after the session check. The view gets no model.
        /// </summary>
        public ActionResult Pantalla_Detalle_Aviso(string pId_Aviso)
        {
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");

            }

            return View();
        }

        /// <summary>
        /// Converts the notice id and returns the matching Aviso rows from
        /// AvisoBL.Dato_Aviso_Consulta as a JSON array. The result is a list, not a single object,
        /// even though one id is given.
        /// </summary>
        public JsonResult Datos_Aviso(string pId_Aviso, string pTipo)
        {
            var BL = new AvisoBL();
            List<Aviso> LSTAvisos = new List<Aviso>();
            try
            {
                var DatosAcceso = SessionHelper.DatosEntrada();
                // A null id converts to 0 and is sent to the query. Non-numeric text throws and
                // comes back as the JSON error.
                int _id_aviso = System.Convert.ToInt32(pId_Aviso);
                LSTAvisos = BL.Dato_Aviso_Consulta(DatosAcceso, _id_aviso);

                return Json(LSTAvisos, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// A copy of MarcaAvisoVisto that works on listings through AnuncioBL.MarcaAnuncioVisto,
        /// with the same default message, Id 0 and error path.
        /// </summary>
        [HttpPost]
        public ActionResult MarcaAnuncioVisto(string Id_Anuncio)
        {
            var BL = new AnuncioBL();
            var DatosAcceso = SessionHelper.DatosEntrada();
            int _Id = 0;
            var _msg = "No se pudo actualizar la información, intentelo más tarde";
            bool _result = false;
            try
            {
                int NvoId = Convert.ToInt32(Id_Anuncio);
                _result = BL.MarcaAnuncioVisto(DatosAcceso, NvoId);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = _Id }, JsonRequestBehavior.AllowGet);
            }

            if (_result)
            {
                _msg = "Se ingreso la información";
            }

            return Json(new Response { IsSuccess = _result, Message = _msg, Id = _Id }, JsonRequestBehavior.AllowGet);

        }

        #endregion

        #region Marketplace
        /// <summary>
        /// Returns the marketplace view after the session check.
        /// </summary>
        public ActionResult Pantalla_Marketplace()
        {
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");

            }

            return View();
        }
        /// <summary>
        /// Renders all listings as a partial view by passing an empty filter to
        /// ConsultaBL.Marketplace. It redirects when the session is empty.
        /// </summary>
        public ActionResult Lista_Marketplace()
        {
            var BL = new ConsultaBL();
            List<Marketplace> LSTAnuncio = new List<Marketplace>();
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            try
            {
                // The empty string is the filter value used for the unfiltered list. The JSON
                // action below passes the caller's text in its place.
                LSTAnuncio = BL.Marketplace(DatosAcceso, "");

                return PartialView(LSTAnuncio);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns listings as JSON for the given filter text. When the request has no filtro
        /// value, model binding leaves it null, and that null reaches the business layer unchanged.
        /// </summary>
        public JsonResult Marketplace(string filtro)
        {
            var BL = new ConsultaBL();
            List<Marketplace> LSTAnuncio = new List<Marketplace>();
            var DatosAcceso = SessionHelper.DatosEntrada();
            try
            {
                LSTAnuncio = BL.Marketplace(DatosAcceso, filtro);
                return Json(LSTAnuncio, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the listing detail view after the session check. No data is loaded here.
        /// </summary>
        public ActionResult Pantalla_Detalle_Marketplace(string pId_Anuncio)
        {
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");

            }

            return View();
        }
        /// <summary>
        /// Converts the listing id and returns the Anuncio rows from
        /// AnuncioBL.Dato_Anuncio_Consulta as a JSON array. Conversion or query errors become the
        /// Response error object.
        /// </summary>
        public JsonResult Datos_Anuncio(string pId_Anuncio)
        {
            var BL = new AnuncioBL();
            List<Anuncio> LSTAnuncio = new List<Anuncio>();
            try
            {
                var DatosAcceso = SessionHelper.DatosEntrada();
                int _id_anuncio = System.Convert.ToInt32(pId_Anuncio);
                LSTAnuncio = BL.Dato_Anuncio_Consulta(DatosAcceso, _id_anuncio);

                return Json(LSTAnuncio, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion

        #region Bitacora Visitantes

        /// <summary>
        /// Returns the visitor log view after the session check and sets the admin flag.
        /// </summary>
        public ActionResult Pantalla_Bitacora_Visitantes()
        {
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            if (DatosAcceso.Bit_Admin_Col)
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
        /// Parses the two date strings, calls ConsultaBL.Bitacora_Visitas with them and the
        /// appointment type text, and renders the rows as a partial view.
        /// </summary>
        public ActionResult Lista_Bitacora_Visitantes(string pFecIni, string pFecFin, string TipoCita)
        {
            var BL = new ConsultaBL();
            List<cons_Bitacora_Visitas> LSTbita = new List<cons_Bitacora_Visitas>();
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            if (DatosAcceso.Bit_Admin_Col)
            {
                ViewBag.Administrador = 1;
            }
            else
            {
                ViewBag.Administrador = 0;
            }

            try
            {
                // Convert.ToDateTime uses the server's current culture, so the order of day and
                // month in the string must match it. A null string gives DateTime.MinValue, and
                // text that cannot be read throws into the catch.
                DateTime FecIni = Convert.ToDateTime(pFecIni);
                DateTime FecFin = Convert.ToDateTime(pFecFin);
                // The dates pass through as parsed, with no check that FecIni comes before FecFin.
                // TipoCita is forwarded without conversion.
                LSTbita = BL.Bitacora_Visitas(DatosAcceso, FecIni, FecFin, TipoCita);

                return PartialView(LSTbita);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion


        #region Pendientes de Pago

        /// <summary>
        /// Returns the pending-payments view after the session check and sets the admin flag. No
        /// data action for this screen appears in this controller.
        /// </summary>
        public ActionResult Pantalla_Pendiente_Pago()
        {
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");

            }

            if (DatosAcceso.Bit_Admin_Col)
            {
                ViewBag.Administrador = 1;
            }
            else
            {
                ViewBag.Administrador = 0;
            }
            return View();
        }

        #endregion

        #region Directorio

        /// <summary>
        /// Returns the communication view with the same session check and admin flag.
        /// </summary>
        public ActionResult Pantalla_Comunicacion()
        {
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");

            }

            if (DatosAcceso.Bit_Admin_Col)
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
        /// Returns the directory view with the same session check and admin flag.
        /// </summary>
        public ActionResult Pantalla_Directorio()
        {
            var DatosAcceso = SessionHelper.DatosEntrada();
            if (DatosAcceso == null)
            {
                return RedirectToAction("Index", "Acceso");

            }

            if (DatosAcceso.Bit_Admin_Col)
            {
                ViewBag.Administrador = 1;
            }
            else
            {
                ViewBag.Administrador = 0;
            }
            return View();
        }
        #endregion

        #region Combos
        /// <summary>
        /// Returns the year options from ComboBL.Listar_Año as a JSON list of Combo. The session is
        /// read inside the try, so any failure there also becomes the JSON error.
        /// </summary>
        public JsonResult Combo_Año()
        {
            var BL = new ComboBL();

            try
            {
                var DatosAcceso = SessionHelper.DatosEntrada();
                List<Combo> tmp_combo = BL.Listar_Año(DatosAcceso);

                return Json(tmp_combo, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Returns the month options as JSON. The Lista_ actions map month names, so the text sent
        /// back from this list must match one of the twelve Spanish names they accept.
        /// </summary>
        public JsonResult Combo_Mes()
        {
            var BL = new ComboBL();

            try
            {
                var DatosAcceso = SessionHelper.DatosEntrada();
                List<Combo> tmp_combo = BL.Listar_Mes(DatosAcceso);

                return Json(tmp_combo, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }


        /// <summary>
        /// Returns appointment-type options as JSON. The value the client picks from this list is
        /// the kind of value Lista_Bitacora_Visitantes receives as TipoCita.
        /// </summary>
        public JsonResult Combo_Tipo_Cita()
        {
            var BL = new ComboBL();

            try
            {
                var DatosAcceso = SessionHelper.DatosEntrada();
                List<Combo> tmp_combo = BL.Listar_Tipo_Cita(DatosAcceso);

                return Json(tmp_combo, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Returns marketplace category options from ComboBL.Listar_mp_Categoria as JSON.
        /// </summary>
        public JsonResult Combo_Categoria()
        {
            var BL = new ComboBL();

            try
            {
                var DatosAcceso = SessionHelper.DatosEntrada();
                List<Combo> tmp_combo = BL.Listar_mp_Categoria(DatosAcceso);

                return Json(tmp_combo, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the cons_Contadores rows from ConsultaBL.Contadores for the current login as
        /// JSON. Failures return the Response error with Id -1.
        /// </summary>
        public JsonResult Contadores()
        {
            var BL = new ConsultaBL();

            try
            {
                var DatosAcceso = SessionHelper.DatosEntrada();
                List<cons_Contadores> tmp_contadores = BL.Contadores(DatosAcceso);

                return Json(tmp_contadores, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion
    }
}
