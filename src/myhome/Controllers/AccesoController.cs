/*
 * Runs the sign-in and account pages for residents, guards and administrators. Plain GET actions
 * return views, and most of them first call SessionHelper.DatosEntrada and send the user back to
 * Index when it yields null. The two login posts, Index and Acceso_Vigilante, encrypt the entered
 * key with CCryptorEngine and ask AccesoBL.Valida_Acceso for the access flags. A master user is
 * then sent to Primer_Ingreso after DatosGlobales stores its data. Any other user gets a session
 * string written through AddUserToSession and DatosGlobales, plus a home URL picked from the role
 * flags. Login and key-change replies keep IsSuccess true even when they fail, so callers tell the
 * outcome from Id (-1 failure, 0 success) and responseText.
 */
using Encriptar_DesEncriptar;
using myhome.BussinesLogic;
using myhome.Helpers;
using myhome.Models;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.Mvc;
namespace myhome.Controllers
{ 
    public class AccesoController : Controller
    {
        public ActionResult Index()
        {           
            return View();
        }
        //---------------------------------------------------------------------------
        public ActionResult Primer_Ingreso()
        {
            // Without session data no login has taken place, so the page falls back to the login
            // view; the master-user branch of both login posts sends users here.
            Acceso DatosUsuario = SessionHelper.DatosEntrada();
            if (DatosUsuario == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            return View();
        }
        //---------------------------------------------------------------------------
        public ActionResult Acceso_Vigilante()
        {           
            return View();
        }
        //---------------------------------------------------------------------------
        public ActionResult Recuperar_Clave()
        {
            // Same session guard as Primer_Ingreso: no session data means a return to the login
            // view.
            Acceso DatosUsuario = SessionHelper.DatosEntrada();
            if (DatosUsuario == null)
            {
                return RedirectToAction("Index", "Acceso");
            }
            return View();
        }
        //---------------------------------------------------------------------------
        public ActionResult Cambio_Clave()
        {
            Acceso DatosUsuario = SessionHelper.DatosEntrada();
            if (DatosUsuario == null)
            {
                return RedirectToAction("Index", "Acceso");
            }

            // ViewBag.Administrador gives the view a role number: 1 for Bit_Admin_Gral, 2 for
            // Bit_Admin_Col, 0 otherwise. Bit_Admin_Gral wins when both flags are set.
            if (DatosUsuario.Bit_Admin_Gral)
            {
                ViewBag.Administrador = 1;
            }
            else if (DatosUsuario.Bit_Admin_Col)
            {
                ViewBag.Administrador = 2;
            }
            else
            {
                ViewBag.Administrador = 0;
            }
            return View();
        }
        //---------------------------------------------------------------------------
        public JsonResult Datos_Usuario()
        {
            try
            {
                // The session Acceso object is serialized as it is, including when it is null; the
                // catch only turns exceptions from the helper or the serializer into an IsSuccess
                // false Response.
                Acceso DatosUsuario = SessionHelper.DatosEntrada();
                return Json(DatosUsuario, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        //---------------------------------------------------------------------------
        public JsonResult Salida()
        {
            // DatosUsuario is passed to AccesoBL.Salida as it comes from the session, with no null
            // check; a thrown exception becomes an IsSuccess false reply with its message and Id
            // 0.
            Acceso DatosUsuario = SessionHelper.DatosEntrada();
            AccesoBL bl = new AccesoBL();
            int id = 0;
            string msj = "No se pudo actualizar la información, intentelo más tarde";
            bool resuelt = false;

            try
            {
                resuelt = bl.Salida(DatosUsuario);
                msj = "Salida OK";
            }
            catch(Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }

            // IsSuccess carries the bool returned by AccesoBL.Salida, while Message is set to
            // "Salida OK" once that call returns without throwing, whatever the bool is.
            return Json(new Response { IsSuccess = resuelt, Message = msj, Id = id }, JsonRequestBehavior.AllowGet);
        }
        //---------------------------------------------------------------------------
        [HttpPost]
        public ActionResult Cambio_Clave(string pCveAnterior, string pCveNueva)
        {
            Acceso DatosUsuario = SessionHelper.DatosEntrada();
            AccesoBL bl = new AccesoBL();
            CCryptorEngine crypto = new CCryptorEngine();
            string msj = string.Empty;

            // Message carries the login URL ~/Acceso and Id is -1 when there is no session user to
            // change the key for.
            if (DatosUsuario == null)
            {
                return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso"), Id = -1, responseText = "No existe el usuario de la sesión" }, JsonRequestBehavior.AllowGet);
            }

            // The old key is checked by encrypting the entered value and comparing strings with
            // the stored Clave. The session's Clave must therefore hold the same encrypted form
            // that CCryptorEngine.Encriptar produces.
            string cveant = crypto.Encriptar(pCveAnterior);

            if (cveant != DatosUsuario.Clave)
            {
                return Json(new Response { IsSuccess = true, Message = "La clave anterior no es la correcta", Id = -1, responseText = "La clave anterior no es la correcta" }, JsonRequestBehavior.AllowGet);
            }
            
            try
            {
                // The new key is encrypted before AccesoBL.Cambio_Clave receives it; a false
                // result returns before the session is touched, so the session copy only changes
                // after the store accepted the change.
                string cve = crypto.Encriptar(pCveNueva);
                bool result = bl.Cambio_Clave(DatosUsuario, cve);

                if (!result)
                {
                    return Json(new Response { IsSuccess = true, Message = "No se pudo cambiar la clave", Id = -1, responseText = "No se pudo cambiar la clave" }, JsonRequestBehavior.AllowGet);
                }

                // The session copy is updated and the pipe-joined session string is rebuilt with
                // the new encrypted Clave. The string uses the same field layout as the login
                // posts, so all three must change together.
                DatosUsuario.Clave = cve;

                string sesion = "1" + "|" + DatosUsuario.Usuario + "|" + DatosUsuario.Clave + "|1|WEB|" + DatosUsuario.Id_Num_cnxSesion.ToString() + "|DatosUsuario" + "_pUP|" + DatosUsuario.Id_Usuario.ToString();
                SessionHelper.AddUserToSession(sesion, false);
                SessionHelper.DatosGlobales(DatosUsuario);
            }
            catch (Exception ex)
            {
                // Exceptions, including those from the session helpers, still come back with
                // IsSuccess true and Id -1; only the final reply's Id 0 with an empty responseText
                // marks success.
                return Json(new Response { IsSuccess = true, Message = ex.Message, Id = -1, responseText = ex.Message }, JsonRequestBehavior.AllowGet);
            }

            return Json(new Response { IsSuccess = true, Message = msj, Id = 0, responseText = ""}, JsonRequestBehavior.AllowGet);
        }
        //---------------------------------------------------------------------------
        [HttpPost]
        public ActionResult Acceso_Vigilante(string codigo)
        {
            // The USUARIO test looks at the whole string, not only at its first part; both text
            // checks run before the split so malformed input is answered with the retry URL.
            if (!codigo.Contains("USUARIO"))
            {
                return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso/Acceso_Vigilante"), Id = -1, responseText = "El código ingresado es incorrecto" }, JsonRequestBehavior.AllowGet);
            }

            if (!codigo.Contains("|"))
            {
                return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso/Acceso_Vigilante"), Id = -1, responseText = "El código ingresado es incorrecto" }, JsonRequestBehavior.AllowGet);
            }

            // Exactly four pipe-separated parts are required: part 1 must parse as an int, part 2
            // is the user name and part 3 the plain key. Example: "USUARIO|12|vig01|abc" gives
            // residencia 12, usuario vig01 and clave abc, while "USUARIO|12|vig01" has three parts
            // and is rejected.
            string[] datos = codigo.Split('|');

            if(datos.Length != 4)
            {
                return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso/Acceso_Vigilante"), Id = -1, responseText = "El código ingresado es incorrecto" }, JsonRequestBehavior.AllowGet);
            }

            int residencia;
            if (!int.TryParse(datos[1], out residencia))
            {
                return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso/Acceso_Vigilante"), Id = -1, responseText = "El código ingresado es incorrecto" }, JsonRequestBehavior.AllowGet);
            }
            string usuario = datos[2];
            string clave = datos[3];

            AccesoBL bl = new AccesoBL();
            CCryptorEngine crypto = new CCryptorEngine();

            // From here the flow matches the Index POST: Valida_Acceso gets the encrypted key,
            // while Valida_Acceso_Maestro below receives the plain key taken from the code.
            string cve = crypto.Encriptar(clave);

            string url = string.Empty;
            
            try
            {
                Acceso Niveles_Acceso = bl.Valida_Acceso(usuario, cve);


                // A non-empty Mensaje is the rejection text from Valida_Acceso and is shown as is;
                // Mensaje must not be null, since its Length is read directly.
                if (Niveles_Acceso.Mensaje.Length > 0)
                {
                    return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso"), Id = -1, responseText = Niveles_Acceso.Mensaje }, JsonRequestBehavior.AllowGet);
                }

                // DatosGlobales stores the master user's data before the Existe, Bit_Activo and
                // Bit_CambioClave checks run, so that data is set even when one of them ends the
                // login.
                if (Niveles_Acceso.Bit_Usuario_Maestro)
                {
                    Niveles_Acceso = bl.Valida_Acceso_Maestro(usuario, clave);
                    SessionHelper.DatosGlobales(Niveles_Acceso);

                    if (!Niveles_Acceso.Existe)
                    {
                        return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso"), Id = -1, responseText = "El usuario maestro o no existe o la clave es incorrecta" }, JsonRequestBehavior.AllowGet);
                    }

                    if (!Niveles_Acceso.Bit_Activo)
                    {
                        return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso"), Id = -1, responseText = "El usuario maestro no esta activo" }, JsonRequestBehavior.AllowGet);
                    }

                    // A set Bit_CambioClave means the first-access process was already completed,
                    // so only a master user still in first access reaches Primer_Ingreso. No
                    // session string is written on this path.
                    if (Niveles_Acceso.Bit_CambioClave)
                    {
                        return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso"), Id = -1, responseText = "El usuario maestro ya realizo su proceso de 1er acceso, favor de usar el usuario y contraseña que generaron." }, JsonRequestBehavior.AllowGet);
                    }

                    url = Url.Content("~/Acceso/Primer_Ingreso");

                }
                else
                {
                    // Rejection here needs all six flags clear; any single one of them,
                    // Bit_Rechazado included, lets the user go on to Datos_Usuario.
                    if (!Niveles_Acceso.Bit_Admin_Gral && !Niveles_Acceso.Bit_Admin_Col && !Niveles_Acceso.Bit_Caseta && !Niveles_Acceso.Bit_Activo && !Niveles_Acceso.Bit_Autorizado && !Niveles_Acceso.Bit_Rechazado)
                    {
                        return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso"), Id = -1, responseText = "El usuario no esta activo porque tiene pendiente el proceso de autorización / rechazo" }, JsonRequestBehavior.AllowGet);
                    }

                    // AccesoBL.Datos_Usuario loads the full record from the flags. The session
                    // string joins fixed fields (1, 1, WEB) with Usuario, the encrypted Clave,
                    // Id_Num_cnxSesion and Id_Usuario.
                    Acceso datos_Usuario = bl.Datos_Usuario(Niveles_Acceso);
                    string sesion = "1" + "|" + datos_Usuario.Usuario + "|" + datos_Usuario.Clave + "|1|WEB|" + datos_Usuario.Id_Num_cnxSesion.ToString() + "|DatosUsuario" + "_pUP|" + datos_Usuario.Id_Usuario.ToString();
                    SessionHelper.AddUserToSession(sesion, false);
                    SessionHelper.DatosGlobales(datos_Usuario);

                    // The role checks are not exclusive: each one that holds overwrites url, so
                    // the last match wins in the order Admin_Gral, Admin_Col, Residente, Caseta.
                    // Example: a user with Bit_Admin_Col and Bit_Caseta goes to ~/Home_Caseta;
                    // with no role flag url stays empty and the reply still has Id 0.
                    if (datos_Usuario.Bit_Admin_Gral)
                    {
                        url = Url.Content("~/Home_AdminGral");
                    }

                    if (datos_Usuario.Bit_Admin_Col)
                    {
                        url = Url.Content("~/Home_AdminCol");
                    }

                    if (datos_Usuario.Bit_Residente)
                    {
                        url = Url.Content("~/Home_Residente");
                    }

                    if (datos_Usuario.Bit_Caseta)
                    {
                        url = Url.Content("~/Home_Caseta");
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception from the business calls or session helpers becomes a reply with Id
                // -1, the login URL and the exception text.
                return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso"), Id = -1, responseText = ex.Message }, JsonRequestBehavior.AllowGet);
            }

            return Json(new Response { IsSuccess = true, Message = url, Id = 0, responseText = "" }, JsonRequestBehavior.AllowGet);
        }
        //---------------------------------------------------------------------------
        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file)
        {
            // The folder comes from the Archivo_Imagen app setting, prefixed with ~ so
            // Server.MapPath resolves it under the application root. This line runs before the
            // try, so a missing setting throws instead of producing a JSON error reply.
            string url = "~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string Ruta = "";
            try
            {
                // The session check sits inside the try so a missing user becomes an IsSuccess
                // false Response rather than an error page.
                if (SessionHelper.DatosEntrada() == null)
                {
                    throw new Exception("No existe el usuario de la sesión");
                }
                foreach (HttpPostedFileBase f in file)
                {
                    //Ruta de server
                    string rutacxp = Server.MapPath(url);

                    // Creating the folder when it is absent lets the first upload succeed on a
                    // fresh deployment.
                    if (!System.IO.Directory.Exists(rutacxp))
                    {
                        System.IO.Directory.CreateDirectory(rutacxp);
                    }
                    //----------
                    Ruta = "Residente_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Array.IndexOf(file, f);
                    Ruta += ToolsHelper.Extension_Archivo(f.FileName);
                    f.SaveAs(rutacxp + Ruta);
                }
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
            // Ruta holds only the last saved file's name, so with several files only that one is
            // returned; an empty array returns an empty name with IsSuccess true.
            return Json(new
            {
                IsSuccess = true,
                responseText = Ruta
            });
        }
        //---------------------------------------------------------------------------
        [HttpPost]
        public ActionResult Primer_Ingreso(string cvenueva, string cvenuevaconfirm, string Nombre, string Ap_Paterno, string Ap_Materno, string eMail, string Telefono_Fijo, string Telefono_Celular, string Login_Usuario, string Clave_Usuario, string Bit_Renta, string Bit_Datos, string archivos_IMG_add)
        {
            string childPath = string.Empty;
            int Bit_Rentaf = 0, Bit_Datosint = 0;

            // Only the exact string "1" sets a flag to 1; anything else, null included, leaves it
            // 0.
            if (Bit_Renta == "1") { Bit_Rentaf = 1; }
            if (Bit_Datos == "1") { Bit_Datosint = 1; }

            // The session object is used without a null check, so this post expects a logged-in
            // session. Its Codigo_Residencia is overwritten before registration.
            Acceso DatosUsuario = SessionHelper.DatosEntrada();
            DatosUsuario.Codigo_Residencia = 1234;
            // The form fields are copied one by one into a Residente, which
            // ResidenteBL.Registra_1er_Ingreso receives together with the session user.
            Residente res = new Residente();
            res.Nombre = Nombre;
            res.Ap_Materno = Ap_Materno;
            res.Ap_Paterno = Ap_Paterno;
            res.eMail = eMail;
            res.Telefono_Fijo = Telefono_Fijo;
            res.Telefono_Celular = Telefono_Celular;
            res.Login_Usuario = Login_Usuario;
            res.Clave_Usuario = Clave_Usuario;
            res.Bit_Datos = Bit_Datosint;
            res.Bit_Renta = Bit_Rentaf;
            res.Archivos_IMG_add = archivos_IMG_add;

            ResidenteBL bl = new ResidenteBL();
            int id = 0;
            string msj = "No se pudo actualizar la información, intentelo más tarde";
            bool resuelt = false;

            try
            {
                // An exception returns IsSuccess false with Id 0. Every other outcome returns
                // IsSuccess true, Id -1 and the login URL, so only responseText tells a created
                // user from a failed registration.
                resuelt = bl.Registra_1er_Ingreso(DatosUsuario, res);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }

            if (resuelt)
            {
                msj = "Se ingreso la información";
            }

            return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso"), Id = -1, responseText = resuelt ? "Se crea el usuario, espere a que se autorice." : msj }, JsonRequestBehavior.AllowGet);
        }
        //---------------------------------------------------------------------------
        public ActionResult VerificarCorreo(string Code)
        {
            try
            {
                // Any exception lands on NoVerificar, the same as a false result from
                // CorreoBL.Verificar_Correo_Usuario, so the user only ever sees the Verificar or
                // NoVerificar page.
                CorreoBL bl = new CorreoBL();
                var result = bl.Verificar_Correo_Usuario(Code);
                if (result == true)
                {
                    return RedirectToAction("Verificar", "Acceso");
                }
                else
                {
                    return RedirectToAction("NoVerificar", "Acceso");
                }

            }
            catch
            {
                return RedirectToAction("NoVerificar", "Acceso");
            }

        }
        //---------------------------------------------------------------------------
        public ActionResult Verificar()
        {
            return View();
        }
        //---------------------------------------------------------------------------
        public ActionResult NoVerificar()
        {
            return View();
        }
        //---------------------------------------------------------------------------
        [HttpPost]
        public ActionResult Index(string usuario, string clave)
        {
            AccesoBL bl = new AccesoBL();
            CCryptorEngine crypto = new CCryptorEngine();

            // The key is encrypted for Valida_Acceso, the same form Cambio_Clave compares against;
            // Valida_Acceso_Maestro below is given the plain key.
            string cve = crypto.Encriptar(clave);

            string url = string.Empty;

            try
            {
                Acceso Niveles_Acceso = bl.Valida_Acceso(usuario, cve);

                if(Niveles_Acceso.Mensaje.Length > 0)
                {
                    return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso"), Id = -1, responseText = Niveles_Acceso.Mensaje }, JsonRequestBehavior.AllowGet);
                }

                // These two checks together reject every non-master user whose Bit_Autorizado is
                // clear, whatever Bit_Activo says; master users skip both. Example: Bit_Activo
                // true, Bit_Autorizado false, not master is stopped by the second test.
                if (!Niveles_Acceso.Bit_Activo && !Niveles_Acceso.Bit_Autorizado && !Niveles_Acceso.Bit_Usuario_Maestro)
                {
                    return Json(new Response { IsSuccess =true, Message = Url.Content("~/Acceso"), Id = -1, responseText = "El usuario no esta autorizado para entrar" }, JsonRequestBehavior.AllowGet);
                }

                if(Niveles_Acceso.Bit_Activo && !Niveles_Acceso.Bit_Autorizado && !Niveles_Acceso.Bit_Usuario_Maestro)
                {
                    return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso"), Id = -1, responseText = "El usuario no esta autorizado para entrar" }, JsonRequestBehavior.AllowGet);
                }

                if (Niveles_Acceso.Bit_Usuario_Maestro)
                {
                    // Same master-user checks as in Acceso_Vigilante, including storing the data
                    // through DatosGlobales before the Existe, Bit_Activo and Bit_CambioClave
                    // tests.
                    Niveles_Acceso = bl.Valida_Acceso_Maestro(usuario, clave);
                    SessionHelper.DatosGlobales(Niveles_Acceso);

                    if (!Niveles_Acceso.Existe)
                    {
                        return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso"), Id = -1, responseText = "El usuario maestro o no existe o la clave es incorrecta" }, JsonRequestBehavior.AllowGet);
                    }

                    if (!Niveles_Acceso.Bit_Activo)
                    {
                        return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso"), Id = -1, responseText = "El usuario maestro no esta activo" }, JsonRequestBehavior.AllowGet);
                    }

                    if (Niveles_Acceso.Bit_CambioClave)
                    {
                        return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso"), Id = -1, responseText = "El usuario maestro ya realizo su proceso de 1er acceso, favor de usar el usuario y contraseña que generaron." }, JsonRequestBehavior.AllowGet);
                    }

                    url = Url.Content("~/Acceso/Primer_Ingreso");

                }
                else
                {
                    if (!Niveles_Acceso.Bit_Admin_Gral && !Niveles_Acceso.Bit_Admin_Col && !Niveles_Acceso.Bit_Caseta && !Niveles_Acceso.Bit_Activo && !Niveles_Acceso.Bit_Autorizado && !Niveles_Acceso.Bit_Rechazado)
                    {
                        return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso"), Id = -1, responseText = "El usuario no esta activo porque tiene pendiente el proceso de autorización / rechazo" }, JsonRequestBehavior.AllowGet);
                    }

                    Acceso datos_Usuario = bl.Datos_Usuario(Niveles_Acceso);
                    // The session string layout must stay identical to the one built in
                    // Cambio_Clave and Acceso_Vigilante.
                    string sesion = "1" + "|" + datos_Usuario.Usuario + "|" + datos_Usuario.Clave + "|1|WEB|" + datos_Usuario.Id_Num_cnxSesion.ToString() + "|DatosUsuario" + "_pUP|" + datos_Usuario.Id_Usuario.ToString();
                    SessionHelper.AddUserToSession(sesion,false);
                    SessionHelper.DatosGlobales(datos_Usuario);

                    // As in Acceso_Vigilante, each matching role overwrites url and the Caseta
                    // check, being last, takes precedence.
                    if (datos_Usuario.Bit_Admin_Gral)
                    {
                        url = Url.Content("~/Home_AdminGral");
                    }

                    if (datos_Usuario.Bit_Admin_Col)
                    {
                        url = Url.Content("~/Home_AdminCol");
                    }

                    if (datos_Usuario.Bit_Residente)
                    {
                        url = Url.Content("~/Home_Residente");
                    }

                    if (datos_Usuario.Bit_Caseta)
                    {
                        url = Url.Content("~/Home_Caseta");
                    }
                    
                }
            }
            catch(Exception ex)
            {
                // Business or session exceptions become a reply with Id -1, the login URL and the
                // exception text.
                return Json(new Response { IsSuccess = true, Message = Url.Content("~/Acceso"), Id = -1, responseText = ex.Message }, JsonRequestBehavior.AllowGet);
            }

            return Json(new Response { IsSuccess = true, Message = url, Id = 0, responseText = "" }, JsonRequestBehavior.AllowGet);
        }
        //---------------------------------------------------------------------------
    }//Fin del Controlador
}
