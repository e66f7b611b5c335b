/*
 * Runs an e-mail based account flow: registration, sign-in, requesting a recovery link and setting
 * a new password through that link. Passwords and recovery tokens are SHA512 hashes from
 * CryptoHelper, and UsuariosBL looks users up by e-mail or token and saves them. RecuperarCuenta
 * stores a URL-encoded token and mails a ResetPass link that carries it. ResetPass finds the user
 * by that token, stores the new password hash and clears the token. Every JSON reply has IsSuccess
 * true, so Message and Id carry the outcome.
 */
using myhome.BussinesLogic;
using myhome.Helpers;
using myhome.Models;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Security.Cryptography;

namespace myhome.Controllers
{
    public class AccountController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
        //--------------------------------------------------------------------------------
        [HttpPost]
        public ActionResult Index(string email, string password, bool? recordar)
        {
            UsuariosBL bl = new UsuariosBL();
            int status = 0;
            string message = "El usuario y/o contraseña son incorrectos.";
            // A missing checkbox arrives as null and is turned into false, so recordar.Value below
            // cannot throw.
            recordar = (recordar == true ? true : false);
            bool existe = bl.ExisteUsuarioCorreo(email);
            if (existe)
            {
                List<Usuarios> usuario = bl.DatosUsuario(email);
                // Only the first user returned for the e-mail is checked, with
                // CryptoHelper.Confirm comparing the password against its stored SHA512 hash.
                if (usuario != null && CryptoHelper.Confirm(password, usuario[0].Password, CryptoHelper.Supported_HA.SHA512))
                {
                    // Id -1 marks success and 0 failure. Message becomes the ~/Home URL only for
                    // Rol_Id 1; a successful login with another role keeps the error text but
                    // still has Id -1.
                    status = -1;
                    // The user's Id and the remember flag go to AddUserToSession, and
                    // ActualizarSession receives the whole user list.
                    SessionHelper.AddUserToSession(usuario[0].Id.ToString(), recordar.Value);
                    SessionHelper.ActualizarSession(usuario);
                    if(usuario[0].Rol_Id == 1)
                    {
                        message = Url.Content("~/Home");
                    }


                }

            }
            return Json(new Response { IsSuccess = true, Message = message, Id = status }, JsonRequestBehavior.AllowGet);
        }

        //--------------------------------------------------------------------------------
        public ActionResult Registrarme()
        {

            return View();
        }
        //--------------------------------------------------------------------------------
        [HttpPost]
        public ActionResult Registrarme(string CorreoElectronico, string Password)
        {
            UsuariosBL bl = new UsuariosBL();
            string message = "";
            int status = 0;
            // A duplicate address is caught twice: first by ExisteUsuarioCorreo, then by a
            // DatosUsuario lookup whose non-empty list also counts as already registered.
            bool existe = bl.ExisteUsuarioCorreo(CorreoElectronico);
            if (!existe)
            {
                List<Usuarios> clienteCorreo = bl.DatosUsuario(CorreoElectronico);
                if (clienteCorreo.Count > 0)
                {
                    message = "El usuario ya existe en nuestra base de datos, intente recuperar su cuenta para cambiar su contraseña.";
                }
                else
                {
                    // The password is stored only as its CryptoHelper SHA512 hash, the same form
                    // Index checks with Confirm.
                    string passHash = CryptoHelper.ComputeHash(Password, CryptoHelper.Supported_HA.SHA512, null);
                    bool r = bl.Registrar(new Usuarios
                    {
                        Activo = true,
                        CorreoElectronico = CorreoElectronico,
                        Fecha = DateTime.Now,
                        Nombres = "",
                        Password = passHash,
                        Rol_Id = 1,
                        Telefono = "",
                        
                    });

                    if (r)
                    {

                        // The welcome mail links to the URL that ToolsHelper.UrlOriginal builds
                        // from the current request.
                        var rqt = new Uri(ToolsHelper.UrlOriginal(Request));


                        string mensaje = "Gracias por suscribirse al sistema de ELVANIA.ADO, puede entrar con el usuario y contraseña registrada. <a href='" + rqt + "'>ELVANIA.ADO</a>";
                        ToolsHelper.SendMail(CorreoElectronico, "Gracias por registrarte a ELVANIA.ADO", mensaje);



                        message = "Te registraste correctamente, ya puedes entrar al sistema.";
                        // The new record is read back so its Id can be returned; status stays 0 on
                        // every failure path.
                        List<Usuarios> clientenuevo = bl.DatosUsuario(CorreoElectronico);
                        status = clientenuevo[0].Id;

                    }
                    else
                    {
                        message = "Disculpe las molestias, por el momento no podemos conectarnos con el servidor, intentelo nuevamente.";

                    }

                }
            }
            else
            {
                message = "El usuario ya existe en nuestra base de datos, intente recuperar su cuenta para cambiar su contraseña.";
            }
            return Json(new Response { IsSuccess = true, Message = message, Id = status }, JsonRequestBehavior.AllowGet);
        }
        //--------------------------------------------------------------------------------
        public ActionResult RecuperarCuenta()
        {

            return View();
        }
        //--------------------------------------------------------------------------------
        [HttpPost]
        public ActionResult RecuperarCuenta(string CorreoElectronico)
        {
            UsuariosBL bl = new UsuariosBL();
            int status = 0;
            string message = "El correo no se encuentra registrado.";
            bool existe = bl.ExisteUsuarioCorreo(CorreoElectronico);
            if (existe)
            {
                List<Usuarios> usuario = bl.DatosUsuario(CorreoElectronico);
                if (usuario != null)
                {
                    usuario[0].Activo = true;
                    // The token is the SHA512 hash of the Id followed by the e-mail, for example
                    // "7" plus the address for user 7. It is URL-encoded once, then both saved and
                    // placed in the link.
                    string code = usuario[0].Id.ToString() + usuario[0].CorreoElectronico;
                    string token = CryptoHelper.ComputeHash(code, CryptoHelper.Supported_HA.SHA512, null);
                    usuario[0].Token = Server.UrlEncode(token);
                    bool r = bl.Actualizar(new Usuarios
                    {
                        Activo = usuario[0].Activo,
                        CorreoElectronico = usuario[0].CorreoElectronico,
                        Fecha = DateTime.Now,
                        Nombres = usuario[0].Nombres,
                        Password = usuario[0].Password,
                        Rol_Id = usuario[0].Rol_Id,
                        Token = usuario[0].Token,
                        Telefono = usuario[0].Telefono

                    });
                    string link = ToolsHelper.UrlOriginal(Request) + "/Account/ResetPass/?tkn=" + usuario[0].Token;
                    string mensaje = "Para restaurar tu cuenta de ELVANIA.ADO, entra a la siguiente liga y crea una nueva contraseña. <br/><br/> <a href='" + link + "'>ELVANIA.ADO recuperar cuenta</a>";
                    // The mail is sent only after Actualizar saved the token, so the link refers
                    // to a stored token; Id stays 0 in every reply of this action.
                    if (r)
                    {
                        ToolsHelper.SendMail(CorreoElectronico, "Recuperar cuenta de ELVANIA.ADO", mensaje);
                    }
                    message = r ? "Se envío un correo con la información requerida para recuperar su cuenta." : "Disculpe las molestias, por el momento no podemos conectarnos con el servidor, intentelo nuevamente.";

                }

            }
            return Json(new Response { IsSuccess = true, Message = message, Id = status }, JsonRequestBehavior.AllowGet);
        }
        //--------------------------------------------------------------------------------
        public ActionResult ResetPass(string tkn)
        {
            if (!string.IsNullOrEmpty(tkn))
            {
                UsuariosBL bl = new UsuariosBL();
                // The query value is URL-encoded again before the lookup, giving it the encoded
                // form RecuperarCuenta stored; ViewBag.tkn passes that encoded value to the view.
                tkn = Server.UrlEncode(tkn);
                ViewBag.tkn = tkn;
                List<Usuarios> usuario = bl.DatosUsuarioToken(tkn);
                // A null list means no user holds the token, and the visitor is sent to Home/Index
                // instead of the reset form.
                if (usuario != null)
                {
                    return View();
                }

            }
            return RedirectToAction("Index", "Home");
        }
        //--------------------------------------------------------------------------------
        [HttpPost]
        public ActionResult ResetPass(string Password, string tkn)
        {
            UsuariosBL bl = new UsuariosBL();
            string message = "";
            int status = 0;
            // An empty token skips the lookup; the posted value is used as it is, without the
            // extra encoding the GET overload applies.
            List<Usuarios> usuario = string.IsNullOrEmpty(tkn) ? null : bl.DatosUsuarioToken(tkn);
            if (usuario != null)
            {
                string passHash = CryptoHelper.ComputeHash(Password, CryptoHelper.Supported_HA.SHA512, null);
                usuario[0].Password = passHash;
                // Clearing Token in the same update as the new hash makes the link usable for one
                // reset only.
                usuario[0].Token = "";
                bool r = bl.Actualizar(new Usuarios
                {
                    Activo = usuario[0].Activo,
                    CorreoElectronico = usuario[0].CorreoElectronico,
                    Fecha = DateTime.Now,
                    Nombres = usuario[0].Nombres,
                    Password = usuario[0].Password,
                    Rol_Id = usuario[0].Rol_Id,
                    Token = usuario[0].Token,
                    Telefono = usuario[0].Telefono

                });
                message = r ? "Se actualizó la contraseña correctamente, ya puede entrar al sistema ELVANIA.ADO." : "Disculpe las molestias, por el momento no podemos conectarnos con el servidor, intentelo nuevamente.";

            }
            else
            {
                // Every failed token lookup is reported as an expired token.
                message = "El token se encuentra vencido, necesita recuperar nuevamente su cuenta.";

            }
            return Json(new Response { IsSuccess = true, Message = message, Id = status }, JsonRequestBehavior.AllowGet);
        }

        //--------------------------------------------------------------------------------

    }
}
