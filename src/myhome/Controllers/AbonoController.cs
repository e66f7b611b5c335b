/*
 * Runs the screens for payments (Abono) made against charges (Cargo). It serves full pages,
 * partial-view lists, JSON lookups, authorize and reject actions, create/update/delete,
 * receipt-file upload and an Excel export of charges with a balance. Most actions first read the
 * session's Acceso through SessionHelper.DatosEntrada and hand it to AbonoBL or ComboBL. The page
 * and list actions send a missing session to Acceso/Index. The JSON and POST actions pass whatever
 * the session returns straight on. A successful authorize, reject, add or modify builds a
 * Correo_Parametro and sends mail through Correo. The export projects Abono rows into
 * DocumentoResult, turns them into a DataTable with CustomLINQtoDataSetMethods and writes them
 * with ClosedXML.
 */
using myhome.Clases;
using myhome.Helpers;
using myhome.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Runtime.InteropServices;
using myhome.BussinesLogic;
using System.IO;
using ClosedXML;
using ClosedXML.Excel;
using System.Configuration;
using System.Data;




namespace myhome.Controllers
{
    /// <summary>
    /// The controller keeps no fields. Each action creates its own AbonoBL or ComboBL, so the only
    /// state shared between requests is the session read through SessionHelper.
    /// </summary>
    public class AbonoController : Controller
    {
        #region ABONOS PENDIENTE POR TRANSFERENCIA BANCARIA GALRETOR
        /// <summary>
        /// Returns only the page shell, with no model. It just requires a session.
        /// </summary>
        public ActionResult Pantalla_Pagos()
        {
            // A null Acceso means there is no session. Every page action in this controller treats
            // it the same way, by redirecting to the Acceso controller's Index.
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            return View();
        }
        /// <summary>
        /// Returns a partial view of the pending payments that AbonoBL lists for the session's
        /// Acceso.
        /// </summary>
        public ActionResult Listar_Pagos_Pendientes()
        {
            AbonoBL _BL = new AbonoBL();
            List<Pago> loLista = new List<Pago>();
            Acceso entrada = SessionHelper.DatosEntrada();
            
            if (entrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            // ViewBag.Administrador is an int flag, 1 or 0, not a bool. The partial views read it,
            // so it must be set before any return that renders a view, including the null-model
            // path.
            if (entrada.Bit_Admin_Col == true)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            // Any exception from the business layer is swallowed. The partial view then gets a
            // null model, so the view must handle null, and the client receives no error text.
            try
            {
                loLista = _BL.Listar_Pagos_Pendientes(entrada);

                return PartialView(loLista);
            }
            catch
            {
                return PartialView(null);
            }
        }
        #endregion

        #region CAMBIO ESTATUS ABONO PENDIENTE
        public ActionResult Pantalla_PagPendiente()
        {
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            return View();
        }
        /// <summary>
        /// Same flow as Listar_Pagos_Pendientes, but the rows come from
        /// AbonoBL.Listar_Pagos_Pendientes_Autorizar.
        /// </summary>
        public ActionResult Listar_Pagos_Pendientes_Autorizar()
        {
            AbonoBL _BL = new AbonoBL();
            List<Pago> loLista = new List<Pago>();
            Acceso entrada = SessionHelper.DatosEntrada();

            if (entrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            if (entrada.Bit_Admin_Col == true)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            try
            {
                loLista = _BL.Listar_Pagos_Pendientes_Autorizar(entrada);

                return PartialView(loLista);
            }
            catch
            {
                return PartialView(null);
            }
        }
        #endregion

        #region ABONOS PENDIENTE POR TRANSFERENCIA BANCARIA AUTORIZAR
        public ActionResult Pantalla_PagPorAut()
        {
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            return View();
        }
        /// <summary>
        /// Same flow again, with rows from AbonoBL.Listar_Pagos_Autorizados. The admin flag is set
        /// before the call, so it reaches the view even when the call fails.
        /// </summary>
        public ActionResult Listar_Pagos_Autorizados()
        {
            AbonoBL _BL = new AbonoBL();
            List<Pago> loLista = new List<Pago>();
            Acceso entrada = SessionHelper.DatosEntrada();

            if (entrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            if (entrada.Bit_Admin_Col == true)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            try
            {
                loLista = _BL.Listar_Pagos_Autorizados(entrada);

                return PartialView(loLista);
            }
            catch
            {
                return PartialView(null);
            }
        }
        #endregion

        #region ABONOS AUTORIZADOS GALRETOR
        public ActionResult Pantalla_PagAut()
        {
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            return View();
        }
        #endregion

        /// <summary>
        /// Flat row shape for the Excel export. Its six fields are the only Abono values handed to
        /// CopyToDataTable, so the sheet shows these values and nothing else. Adding a column means
        /// adding a field here and setting it in the projection.
        /// </summary>
        private class DocumentoResult
        {
            public int Id_Cnsc_Cargo;
            public string cbResidenciaadd;
            public string cbTipo_Cargoadd;
            public decimal Imp_Saldo;
            public string Estatus;
            public string Con_Abonos;
        }
        #region EXPORTAR EXCEL CARGOS CON SALDO

        /// <summary>
        /// Produces an .xlsx download of the same list that Lista_Cargos_Con_Saldo shows. It
        /// applies no search filter and no sort, so rows keep the order AbonoBL returns.
        /// </summary>
        public ActionResult Exportar_Cargos_Con_Saldo()
        {

            AbonoBL _BL = new AbonoBL();
            List<Abono> loLista = new List<Abono>();
            Acceso entrada = SessionHelper.DatosEntrada();

            if (entrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            if (entrada.Bit_Admin_Col == true)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;


            try
            {
                loLista = _BL.Listar_Cargos_Con_Saldo(entrada);

                var query =

                    from item in loLista.AsEnumerable()
                    select new DocumentoResult
                    {
                        // Imp_Saldo goes through Convert.ToDecimal so that the DataTable column is
                        // decimal whatever type Abono uses for it.
                        Id_Cnsc_Cargo = item.Id_Cnsc_Cargo,
                        cbResidenciaadd = item.cbResidenciaadd,
                        cbTipo_Cargoadd = item.cbTipo_Cargoadd,
                        Imp_Saldo = Convert.ToDecimal(item.Imp_Saldo),
                        Estatus = item.Estatus,
                        Con_Abonos = item.Con_Abonos
                    };


                // The extension method defined at the bottom of this file. It builds the DataTable
                // that ClosedXML turns into a worksheet.
                var tpe = CustomLINQtoDataSetMethods.CopyToDataTable(query);

                // Fixed download name: every export arrives as the same file name.
                var ms_file = "Cargos_Con_Saldo.xlsx";
                // The workbook is saved into a MemoryStream. stream.ToArray copies the bytes, so
                // the FileResult no longer depends on the stream or the workbook, which the using
                // blocks dispose on the way out.
                using (var wb = new XLWorkbook())
                {
                    wb.Worksheets.Add(tpe);
                    using (MemoryStream stream = new MemoryStream())
                    {
                        wb.SaveAs(stream);

                        return File(stream.ToArray(), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", ms_file);
                    }
                }

            }
            catch
            {
                {
                    // On failure the response is an empty partial view (HTML), not a spreadsheet.
                    // A caller expecting a file gets no error detail.
                    return PartialView(null);
                }
            }
        }




        /// <summary>
        /// Calls Marshal.ReleaseComObject on obj and ignores any exception it throws. Passing a
        /// non-COM object, for example, raises ArgumentException, which is swallowed. A full
        /// GC.Collect is forced in every case through the finally block. Setting obj to null only
        /// clears the local parameter.
        /// </summary>
        private void releaseObject(object obj)
        {
            try
            {
                Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch
            {
                obj = null;
            }
            finally
            {
                GC.Collect();
            }
        }
        #endregion

        #region CAMBIAR ESTATUS EN ABONOS
        /// <summary>
        /// Page shell for charges with a balance. It sets the admin flag for the page itself.
        /// </summary>
        public ActionResult Pantalla_Cargos_Con_Saldo()
        {
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            if (entrada.Bit_Admin_Col == true)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            return View();
        }

        /// <summary>
        /// val is the sort key and valSearch the search text. Both are echoed into ViewBag first so
        /// the view can rebuild its sort and search links, even if loading fails.
        /// </summary>
        public ActionResult Lista_Cargos_Con_Saldo(string val, string valSearch, string ID)
        {
            ViewBag.CurrentSort = val;
            ViewBag.Buscar = valSearch;

            AbonoBL _BL = new AbonoBL();
            List<Abono> loLista = new List<Abono>();
            Acceso entrada = SessionHelper.DatosEntrada();

            if (entrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            if (entrada.Bit_Admin_Col == true)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            try
            {
                loLista = _BL.Listar_Cargos_Con_Saldo(entrada);

                if (!String.IsNullOrEmpty(valSearch))
                {
                    // The filter keeps rows whose residence text or charge number, read as text,
                    // contains valSearch. string.Contains is ordinal and case-sensitive. For
                    // example, "12" matches charges 12, 112 and 1203. A null cbResidenciaadd makes
                    // Contains throw, and the catch below turns that into a null model.
                    loLista = loLista.FindAll(x => x.cbResidenciaadd.Contains(valSearch) || x.Id_Cnsc_Cargo.ToString().Contains(valSearch));
                }
                // A missing or empty sort key falls back to ascending by Id_Cnsc_Cargo. The bare
                // key "Id_Cnsc_Cargo" is simply kept.
                if (val == "Id_Cnsc_Cargo" || String.IsNullOrEmpty(val))
                {
                    val = "Id_Cnsc_Cargo";
                }

                // Each key is a column name: the plain name sorts ascending, and the same name
                // with "Desc" appended sorts descending. An unknown key matches no case, so the
                // list stays in business-layer order while ViewBag.Order still receives that key.
                // Fec_Abono, Imp_Cargo and Imp_Abono can be sorted here but are not part of the
                // export.
                switch (val)
                {
                    case "Id_Cnsc_Cargo":
                        loLista = loLista.OrderBy(c => c.Id_Cnsc_Cargo).ToList();
                        break;
                    case "Id_Cnsc_CargoDesc":
                        loLista = loLista.OrderByDescending(c => c.Id_Cnsc_Cargo).ToList();
                        break;
                    case "cbResidenciaadd":
                        loLista = loLista.OrderBy(c => c.cbResidenciaadd).ToList();
                        break;
                    case "cbResidenciaaddDesc":
                        loLista = loLista.OrderByDescending(c => c.cbResidenciaadd).ToList();
                        break;
                    case "cbTipo_Cargoadd":
                        loLista = loLista.OrderBy(c => c.cbTipo_Cargoadd).ToList();
                        break;
                    case "cbTipo_CargoaddDesc":
                        loLista = loLista.OrderByDescending(c => c.cbTipo_Cargoadd).ToList();
                        break;
                    case "Imp_Saldo":
                        loLista = loLista.OrderBy(c => c.Imp_Saldo).ToList();
                        break;
                    case "Imp_SaldoDesc":
                        loLista = loLista.OrderByDescending(c => c.Imp_Saldo).ToList();
                        break;
                    case "Estatus":
                        loLista = loLista.OrderBy(c => c.Estatus).ToList();
                        break;
                    case "EstatusDesc":
                        loLista = loLista.OrderByDescending(c => c.Estatus).ToList();
                        break;
                    case "Con_Abonos":
                        loLista = loLista.OrderBy(c => c.Con_Abonos).ToList();
                        break;
                    case "Con_AbonosDesc":
                        loLista = loLista.OrderByDescending(c => c.Con_Abonos).ToList();
                        break;
                    case "Fec_Abono":
                        loLista = loLista.OrderBy(c => c.Fec_Abono).ToList();
                        break;
                    case "Fec_AbonoDesc":
                        loLista = loLista.OrderByDescending(c => c.Fec_Abono).ToList();
                        break;
                    case "Imp_Cargo":
                        loLista = loLista.OrderBy(c => c.Imp_Cargo).ToList();
                        break;
                    case "Imp_CargoDesc":
                        loLista = loLista.OrderByDescending(c => c.Imp_Cargo).ToList();
                        break;
                    case "Imp_Abono":
                        loLista = loLista.OrderBy(c => c.Imp_Abono).ToList();
                        break;
                    case "Imp_AbonoDesc":
                        loLista = loLista.OrderByDescending(c => c.Imp_Abono).ToList();
                        break;

                }
                // Records the sort actually applied, after the default has been filled in, so the
                // view can mark the column and offer the opposite direction.
                ViewBag.Order = val;

                return PartialView(loLista);

            }
            catch
            {
                return PartialView(null);
            }
        }

        #endregion

        #region GET CARGO
        /// <summary>
        /// Returns the charge's rows as a JSON array. On error it returns a single Response object
        /// with IsSuccess false and Id -1, so the client has to tell the two shapes apart.
        /// Convert.ToInt32 turns a null ID into 0. A non-numeric ID throws FormatException, which
        /// lands in the catch.
        /// </summary>
        public JsonResult Datos_Cargo(string ID)
        {
            AbonoBL _BL = new AbonoBL();
            List<Abono> registros = new List<Abono>();
            try
            {
                Acceso entrada = SessionHelper.DatosEntrada();
                int ID_Int = Convert.ToInt32(ID);
                registros = _BL.Datos_Cargo(entrada, ID_Int);
                return Json(registros, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // The exception message is sent to the client as-is in Message.
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #region CARGOS - ABONOS AUTORIZADOS ANULADOS
        public ActionResult Pantalla_Cargos_Con_Abono()
        {
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            if (entrada.Bit_Admin_Col == true)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            return View();
        }

        /// <summary>
        /// Lists the payments recorded against one charge. A null pId_Cnsc_Cargo becomes 0 and is
        /// passed to AbonoBL unchanged. A non-numeric value ends in a null-model partial view.
        /// </summary>
        public ActionResult Listar_Cargos_Con_Abono(string pId_Cnsc_Cargo)
        {
            AbonoBL _BL = new AbonoBL();
            List<Abono> loLista = new List<Abono>();
            Acceso entrada = SessionHelper.DatosEntrada();

            if (entrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            if (entrada.Bit_Admin_Col == true)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            try
            {
                int Id_Cnsc_Cargo = Convert.ToInt32(pId_Cnsc_Cargo);
                loLista = _BL.Listar_Cargos_Con_Abono(entrada, Id_Cnsc_Cargo);

                return PartialView(loLista);
            }
            catch
            {
                return PartialView(null);
            }
        }
        #endregion

        #region GET CARGO - ABONO
        /// <summary>
        /// Same pattern as Datos_Cargo, backed by AbonoBL.Datos_Cargo_Abono.
        /// </summary>
        public JsonResult Datos_Cargo_Abono(string ID)
        {
            AbonoBL _BL = new AbonoBL();
            List<Abono> registros = new List<Abono>();
            try
            {
                Acceso entrada = SessionHelper.DatosEntrada();
                int ID_Int = Convert.ToInt32(ID);
                registros = _BL.Datos_Cargo_Abono(entrada, ID_Int);
                return Json(registros, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #region ABONOS POR AUTORIZAR
        public ActionResult Pantalla_Abonos_Capturados()
        {
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            if (entrada.Bit_Admin_Col == true)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            return View();
        }

        /// <summary>
        /// Lists captured payments, through AbonoBL.Listar_Abonos_Capturados, with the usual
        /// session redirect and null-model fallback.
        /// </summary>
        public ActionResult Listar_Abonos_Capturados()
        {
            AbonoBL _BL = new AbonoBL();
            List<Abono> loLista = new List<Abono>();
            Acceso entrada = SessionHelper.DatosEntrada();

            if (entrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            if (entrada.Bit_Admin_Col == true)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            try
            {
                loLista = _BL.Listar_Abonos_Capturados(entrada);

                return PartialView(loLista);
            }
            catch
            {
                return PartialView(null);
            }
        }
        #endregion

        #region ACCIONES DEPLEGABLES AUTORIZAR - RECHAZAR
        /// <summary>
        /// GET form for the reject action. It returns the view with no model and no session check.
        /// </summary>
        public ActionResult Rechazar_Captura_Abono()
        {
            return View();
        }

        /// <summary>
        /// Rejects one captured payment. An ID of 0 or below skips the business call and returns
        /// the "nothing to delete" message. When AbonoBL reports success, a type 5 mail goes out
        /// and only then is the success text set. If the mail step throws, the catch returns
        /// IsSuccess false even though Rechazar_Captura_Abono has already returned true.
        /// </summary>
        [HttpPost]
        public ActionResult Rechazar_Captura_Abono(string ID, string Id_Residencia, string Imp_Abono)
        {
            AbonoBL _BL = new AbonoBL();
            Acceso entrada = SessionHelper.DatosEntrada();
            int ID_Int = 0;
            // Default reply used when the business call returns false.
            string Respuesta = "No se pudo actualizar la información, intentelo más tarde";
            bool correcto = false;
            try
            {
                int Id_Int = Convert.ToInt32(ID);
                if (Id_Int > 0)
                {
                    correcto = _BL.Rechazar_Captura_Abono(entrada, Id_Int);
                    if (correcto == true)
                    {
                        //ENVIAR CORREO

                        Correo_Parametro parametro = new Correo_Parametro();
                        parametro.entrada = entrada;
                        parametro.TipoCorreo = 5;
                        parametro.Id = 0;
                        parametro.Id_Residencia = Convert.ToInt32(Id_Residencia);
                        parametro.Importe = (float)Convert.ToDouble(Imp_Abono);
                        // The "yyyy-MMMM" format gives a four-digit year, a hyphen and the full
                        // month name in the current culture.
                        parametro.Periodo = DateTime.Now.ToString("yyyy-MMMM");
                        parametro.Fecha = DateTime.Now;
                        Correo c = new Correo(parametro);
                        c.NetSendMail();

                        Respuesta = "Se actualizó la información";
                    }
                }
                else
                {
                    // Reached for an ID of 0 or below. This is also the result when ID is null,
                    // because Convert.ToInt32 turns null into 0.
                    Respuesta = "No existe la información a eliminar";
                }
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = ID_Int }, JsonRequestBehavior.AllowGet);
            }

            // The final reply carries correcto together with whichever message was last assigned.
            return Json(new Response() { IsSuccess = correcto, Message = Respuesta, Id = ID_Int }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Autorizar_Captura_Abono()
        {
            return View();
        }

        /// <summary>
        /// Mirrors Rechazar_Captura_Abono step for step. The differences are that it calls
        /// AbonoBL.Autorizar_Captura_Abono and sends mail type 3, the same type used by Add and
        /// Modify.
        /// </summary>
        [HttpPost]
        public ActionResult Autorizar_Captura_Abono(string ID, string Id_Residencia, string Imp_Abono)
        {
            AbonoBL _BL = new AbonoBL();
            Acceso entrada = SessionHelper.DatosEntrada();
            int ID_Int = 0;
            string Respuesta = "No se pudo actualizar la información, intentelo más tarde";
            bool correcto = false;
            try
            {
                int Id_Int = Convert.ToInt32(ID);
                if (Id_Int > 0)
                {
                    correcto = _BL.Autorizar_Captura_Abono(entrada, Id_Int);
                    if (correcto == true)
                    {
                        //ENVIAR CORREO
                        Correo_Parametro parametro = new Correo_Parametro();
                        parametro.entrada = entrada;
                        parametro.TipoCorreo = 3;
                        parametro.Id = 0;
                        parametro.Id_Residencia = Convert.ToInt32(Id_Residencia);
                        parametro.Importe = (float)Convert.ToDouble(Imp_Abono);
                        parametro.Periodo = DateTime.Now.ToString("yyyy-MMMM");
                        parametro.Fecha = DateTime.Now;
                        Correo c = new Correo(parametro);
                        c.NetSendMail();

                        Respuesta = "Se actualizó la información";
                    }
                }
                else
                {
                    Respuesta = "No existe la información a eliminar";
                }
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = ID_Int }, JsonRequestBehavior.AllowGet);
            }

            return Json(new Response() { IsSuccess = correcto, Message = Respuesta, Id = ID_Int }, JsonRequestBehavior.AllowGet);
        }
        #endregion
        #region ABONO--CUENTAS POR COBRAR
        /// <summary>
        /// Page shell for accounts-receivable payments. It sets the admin flag for the page.
        /// </summary>
        public ActionResult Pantalla_Abono()
        {
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            if (entrada.Bit_Admin_Col == true)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;
            return View();
        }

        /// <summary>
        /// Partial view of all payments from AbonoBL.Listar for the session's Acceso.
        /// </summary>
        public ActionResult Lista_Abono()
        {
            AbonoBL _BL = new AbonoBL();
            List<Abono> loLista = new List<Abono>();
            Acceso entrada = SessionHelper.DatosEntrada();

            if (entrada == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            if (entrada.Bit_Admin_Col == true)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            try
            {
                loLista = _BL.Listar(entrada);

                return PartialView(loLista);
            }
            catch
            {
                return PartialView(null);
            }
        }

        #region COMBOS
        //Combo RESIDENCIA
        public JsonResult Combo_Residencia()
        {
            // Each combo action returns a JSON list of Combo items from ComboBL, or on error a
            // Response with Id -1. None of them checks for a null session before calling ComboBL.
            ComboBL _BL = new ComboBL();
            try
            {
                Acceso entrada = SessionHelper.DatosEntrada();
                List<Combo> lstLista = _BL.Listar_Residencia(entrada);
                return Json(lstLista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        //COMBO TIPO DE CARGO
        public JsonResult Combo_Tipo_Cargo()
        {
            ComboBL _BL = new ComboBL();
            try
            {
                Acceso entrada = SessionHelper.DatosEntrada();
                List<Combo> lstLista = _BL.Listar_Tipo_Cargo(entrada);
                return Json(lstLista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        //COMBO TIPO DE PAGO
        public JsonResult Combo_Tipo_Pago()
        {
            ComboBL _BL = new ComboBL();
            try
            {
                Acceso entrada = SessionHelper.DatosEntrada();
                List<Combo> lstLista = _BL.Listar_Tipo_Pago(entrada);
                return Json(lstLista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #region GET
        /// <summary>
        /// Returns one payment as a JSON array through AbonoBL.Dato_Abono, with the same null and
        /// non-numeric ID handling as Datos_Cargo.
        /// </summary>
        public JsonResult Datos_Abono(string ID)
        {
            AbonoBL _BL = new AbonoBL();
            List<Abono> registros = new List<Abono>();
            try
            {
                Acceso entrada = SessionHelper.DatosEntrada();
                int ID_Int = Convert.ToInt32(ID);
                registros = _BL.Dato_Abono(entrada, ID_Int);
                return Json(registros, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #region CRUD
        // ADICIÓN
        public ActionResult Add()
        {
            // GET form for adding a payment. It renders the view without a model.
            return View();
        }

        /// <summary>
        /// Registers the posted Abono, then mails only when registration succeeded and Estatus is
        /// not "1". A payment posted with Estatus "1" is saved without a mail. The text returned by
        /// NetSendMail is replaced below whenever correcto is true, which covers every case where a
        /// mail was sent.
        /// </summary>
        [HttpPost]
        public ActionResult Add(Abono oAbono)
        {
            AbonoBL _BL = new AbonoBL();
            Acceso entrada = SessionHelper.DatosEntrada();
            int ID_Int = 0;
            string Respuesta = "No se pudo actualizar la información, intentelo más tarde";
            bool correcto = false;
            try
            {
                correcto = _BL.Registrar(entrada, oAbono);

                // A null Estatus becomes "". That value counts as "not 1", so such a payment does
                // trigger the mail.
                if (oAbono.Estatus == null) { oAbono.Estatus = ""; }
                if (correcto && oAbono.Estatus != "1")
                {
                    Correo_Parametro parametro = new Correo_Parametro();
                    parametro.entrada = entrada;
                    parametro.TipoCorreo = 3;
                    parametro.Id = 0;
                    parametro.Id_Residencia = oAbono.Id_Residencia;
                    parametro.Importe = (float)oAbono.Imp_Abono;
                    parametro.Periodo = DateTime.Now.ToString("yyyy-MMMM");
                    parametro.Fecha = DateTime.Now;
                    Correo c = new Correo(parametro);
                    Respuesta = c.NetSendMail();
                }
            }
            catch (Exception ex)
            {
                // Errors from Registrar and from the mail step both end here. The client cannot
                // tell whether the record was saved before the failure.
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = ID_Int }, JsonRequestBehavior.AllowGet);
            }

            if (correcto == true)
            {
                Respuesta = "Se ingreso la información";
            }
            return Json(new Response() { IsSuccess = correcto, Message = Respuesta, Id = ID_Int }, JsonRequestBehavior.AllowGet);
        }

        // MODIFICACIÓN
        public ActionResult Modify()
        {
            return View();
        }

        /// <summary>
        /// Updates the posted Abono. Unlike Add, it sends the type 3 mail after every successful
        /// update, whatever Estatus holds.
        /// </summary>
        [HttpPost]
        public ActionResult Modify(Abono oAbono)
        {
            AbonoBL _BL = new AbonoBL();
            Acceso entrada = SessionHelper.DatosEntrada();
            int ID_Int = 0;
            string Respuesta = "No se pudo actualizar la información, intentelo más tarde";
            bool correcto = false;
            try
            {
                // The whole posted model goes to AbonoBL.Actualizar. Which fields it writes is up
                // to the business layer.
                correcto = _BL.Actualizar(entrada, oAbono);

                if (correcto)
                {
                    Correo_Parametro parametro = new Correo_Parametro();
                    parametro.entrada = entrada;
                    parametro.TipoCorreo = 3;
                    parametro.Id = 0;
                    parametro.Id_Residencia = oAbono.Id_Residencia;
                    parametro.Importe = (float)oAbono.Imp_Abono;
                    parametro.Periodo = DateTime.Now.ToString("yyyy-MMMM");
                    parametro.Fecha = DateTime.Now;
                    Correo c = new Correo(parametro);
                    Respuesta = c.NetSendMail();
                }
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = ID_Int }, JsonRequestBehavior.AllowGet);
            }

            if (correcto == true)
            {
                Respuesta = "Se actualizó la información";
            }
            return Json(new Response() { IsSuccess = correcto, Message = Respuesta, Id = ID_Int }, JsonRequestBehavior.AllowGet);
        }

        // ELIMINACIÓN
        public ActionResult Delete()
        {
            return View();
        }

        /// <summary>
        /// Deletes one payment by ID. There is no mail on this path. IDs of 0 or below, including a
        /// null ID, are answered without calling AbonoBL.
        /// </summary>
        [HttpPost]
        public ActionResult Delete(string ID)
        {
            AbonoBL _BL = new AbonoBL();
            Acceso entrada = SessionHelper.DatosEntrada();
            int ID_Int = 0;
            string Respuesta = "No se pudo actualizar la información, intentelo más tarde";
            bool correcto = false;
            try
            {
                int Id_Int = Convert.ToInt32(ID);
                if (Id_Int > 0)
                {
                    correcto = _BL.Eliminar(entrada, Id_Int);
                    if (correcto == true)
                    {
                        Respuesta = "Se actualizó la información";
                    }
                }
                else
                {
                    Respuesta = "No existe la información a eliminar";
                }
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = ID_Int }, JsonRequestBehavior.AllowGet);
            }

            return Json(new Response() { IsSuccess = correcto, Message = Respuesta, Id = ID_Int }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Saves each uploaded file under the folder named by the "Archivo_Imagen" app setting,
        /// relative to the site root. On success it replies with the generated name. With several
        /// files, only the last name is returned, even though every file is saved. The success
        /// reply is an anonymous object with success and nameFile, not a Response.
        /// </summary>
        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file)
        {
            // The setting is read before the try block. A missing key therefore throws outside the
            // JSON error handling.
            string Ruta_Archivo = @"~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string nameFile = "";
            try
            {
                // A missing session is turned into an exception so it leaves through the same JSON
                // error reply as any save failure. A null file array fails in the foreach and
                // takes the same path.
                if (SessionHelper.DatosEntrada() == null)
                {
                    throw new Exception("No existe el usuario de la sesión");
                }
                foreach (HttpPostedFileBase f in file)
                {
                    // The folder is mapped and created on demand inside the loop. The path must
                    // end in a separator, because the name is appended to it by plain string
                    // concatenation.
                    var rootPath = Server.MapPath(Ruta_Archivo);
                    if (!System.IO.Directory.Exists(rootPath)) { System.IO.Directory.CreateDirectory(rootPath); }

                    // The name is "Abono_", then a millisecond timestamp, then the file's index in
                    // the array, then the extension taken from the client name. The second file of
                    // a request therefore ends in "1" before its extension, which keeps names
                    // distinct within one request.
                    nameFile = "Abono_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Array.IndexOf(file, f);

                    //Nombre del Archivo
                    nameFile += ToolsHelper.Extension_Archivo(f.FileName);
                    f.SaveAs(rootPath + nameFile);
                }
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }

            // nameFile tells the client which stored file to reference, for example when it later
            // posts the Abono.
            return Json(new { success = true, nameFile });
        }
        #endregion

        #endregion
    }
    /// <summary>
    /// Lets any sequence of objects become a DataTable through ObjectShredder&lt;T&gt;.
    /// Exportar_Cargos_Con_Saldo uses it to feed ClosedXML.
    /// </summary>
    public static class CustomLINQtoDataSetMethods
    {
        /// <summary>
        /// Both remaining Shred arguments are passed as null. The result depends only on the
        /// sequence and on the members of T.
        /// </summary>
        public static DataTable CopyToDataTable<T>(this IEnumerable<T> source)
        {
            return new ObjectShredder<T>().Shred(source, null, null);
        }
    }
}
