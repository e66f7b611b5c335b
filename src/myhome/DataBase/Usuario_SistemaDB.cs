/*
 * Wraps a single web API endpoint for system users: lists users, loads one user, inserts, updates
 * and deletes users, and records image files against a user. Each public method builds an
 * EntradaRequest envelope from the caller's Acceso and a Usuario_SistemaRequest whose
 * Cve_Operacion picks the operation, then POSTs it with RequestWebApi. The reading methods turn
 * the JSON reply into a DataSet and join the user rows in table 0 with the file rows in tables 1
 * to 3 by user id. Registrar and Actualizar send the user record first and then call Foto_Archivo,
 * so the photo list is stored only after the main request has gone through. Failures in any step
 * come back to the caller as a plain Exception that carries only the message.
 */
using myhome.Clases;
using myhome.Models;
using myhome.Models.Request;
using myhome.Models.Response;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;

namespace myhome.DataBase
{
    /// <summary>
    /// Holds no state between calls: every method creates its own request objects, web client and
    /// crypto engine, so one instance can serve any number of calls in any order.
    /// </summary>
    public class Usuario_SistemaDB
    {



        /// <summary>
        /// Returns one Usuario_Sistema per row of table 0 in the reply, with image paths joined
        /// from tables 1 to 3. It works like Listar, but sends a different operation code and also
        /// fills Texto from Texto_Acceso plus the decrypted password.
        /// </summary>
        public List<Usuario_Sistema> Listar_Caseta(Acceso entrada)
        {
            List<Usuario_Sistema> results = new List<Usuario_Sistema>();
            RequestWebApi WebApi = new RequestWebApi();
            Reply r = new Reply();
            Models.Request.EntradaRequest _EntradaRequest = new Models.Request.EntradaRequest();
            Models.Request.Usuario_SistemaRequest _Usuario_SistemaRequest = new Models.Request.Usuario_SistemaRequest();
            // Used only to decrypt the Clave_Usuario column of each returned row, so the objects
            // carry the decrypted value instead of the stored one.
            Encriptar_DesEncriptar.CCryptorEngine oEncri_Dec = new Encriptar_DesEncriptar.CCryptorEngine();

            try
            {
                // Base address of the web API, read from AppSettings on every call. If the key is
                // missing the indexer returns null and ToString throws, which the catch below
                // turns into a plain Exception.
                string Endpoint = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                // Envelope fields shared by every request in this class: environment and
                // application are fixed at 1 and Equipo at "WEB", while user, password and session
                // come from the caller's Acceso. Pantalla is a free text label sent with the
                // request.
                _EntradaRequest.Id_Ambiente = 1;
                _EntradaRequest.Usuario = entrada.Usuario;
                _EntradaRequest.Clave = entrada.Clave;
                _EntradaRequest.Aplicacion = 1;
                _EntradaRequest.Equipo = "WEB";
                _EntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                _EntradaRequest.Pantalla = "Usuario_SistemaDB.Listar";



                _Usuario_SistemaRequest.oEntrada = _EntradaRequest;
                _Usuario_SistemaRequest.Id_Usuario = entrada.Id_Usuario;
                // The operation code is the only request field that sets this call apart from
                // Listar, which sends "L". Everything else in the user part of the payload is
                // blank.
                _Usuario_SistemaRequest.Cve_Operacion = "LC";

                // Every request field is set explicitly, even when empty, so the serialized body
                // has no nulls. The same blank pattern repeats in each read and delete method
                // below.
                _Usuario_SistemaRequest.uId_Usuario = 0;        
                _Usuario_SistemaRequest.Login_Usuario = "";
                _Usuario_SistemaRequest.Clave_Usuario = "";
                _Usuario_SistemaRequest.Bit_Admin_Gral = false;
                _Usuario_SistemaRequest.Bit_Admin_Col = false;
                _Usuario_SistemaRequest.Bit_Residente = false;
                _Usuario_SistemaRequest.Bit_Caseta = false;
                _Usuario_SistemaRequest.Nombre = "";
                _Usuario_SistemaRequest.Ap_Paterno = "";
                _Usuario_SistemaRequest.Ap_Materno = "";
                _Usuario_SistemaRequest.eMail = "";                
                _Usuario_SistemaRequest.Telefono_Fijo = "";
                _Usuario_SistemaRequest.Telefono_Celular = "";
                _Usuario_SistemaRequest.Id_Cnsc_Puesto = 0; /* combo de puestos */
                _Usuario_SistemaRequest.Id_Colonia = 0; /* combo de colonias */
                _Usuario_SistemaRequest.Archivos_IMG = "";  /* Todos los archivos separados por | */


                // All methods in this class POST to this one action and differ only in the
                // payload. The reply is read through result, message and data.
                r = WebApi.Send(Endpoint + "api/Usuario_Sistema/Usuario_Sistema_pUP", _Usuario_SistemaRequest, "POST");
                // A result of 0 means the call itself failed. Its message becomes the exception
                // text and nothing is parsed.
                if (r.result == 0)
                {
                    throw new Exception(r.message);
                }
                string Resultado = r.data.ToString();
                // A call can succeed at transport level and still carry an error in data. Any
                // payload that contains the text "ERROR": anywhere is rejected, and the whole raw
                // JSON becomes the exception message.
                if (Resultado.Contains("\"ERROR\":"))
                {
                    throw new Exception(Resultado);
                }

                DataSet Data1;
                // Json.NET builds one DataTable per top-level property, and the code reads the
                // tables by position: 0 holds user rows, 1 to 3 hold file rows with Id_Usuario and
                // Ruta_Archivo. If the reply has fewer than four tables, the indexers below throw.
                Data1 = JsonConvert.DeserializeObject<DataSet>(Resultado);
                // Prefix put in front of each Ruta_Archivo to form the image paths kept on the
                // returned objects. It is read once per call and shared by all rows.
                string Archivo_Imagen = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                // For each user row, tables 1, 2 and 3 are scanned in full, so the work grows as
                // users times file rows. Convert.ToInt32 on a DBNull id throws
                // InvalidCastException, which ends the whole call.
                foreach (DataRow dr in Data1.Tables[0].Rows)
                {
                    int uId_Usuario = Convert.ToInt32(dr["uId_Usuario"]);
                    string Foto = string.Empty;
                    string foto_IMG_add = string.Empty;
                    string Archivo = string.Empty;
                    string Archivos_IMG_add = string.Empty;
                    bool Bit_Foto = true;
                    // Table 1 collects every matching file into one string. Each path is put after
                    // a leading pipe, so with prefix img/ and rows a.png and b.png the result is
                    // "|img/a.png|img/b.png". No match leaves it empty.
                    foreach (DataRow dFotos1 in Data1.Tables[1].Rows)
                    {
                        if (uId_Usuario == Convert.ToInt32(dFotos1["Id_Usuario"]))
                        {
                            Archivos_IMG_add = Archivos_IMG_add + "|" + Archivo_Imagen + dFotos1["Ruta_Archivo"].ToString();
                        }
                    }
                    // Table 2 builds the same kind of pipe list for foto_IMG_add, and Bit_Foto
                    // lets only the first matching row set Foto. Row order in the reply decides
                    // which photo is the main one.
                    foreach (DataRow dFotos2 in Data1.Tables[2].Rows)
                    {
                        if (uId_Usuario == Convert.ToInt32(dFotos2["Id_Usuario"]))
                        {
                            foto_IMG_add = foto_IMG_add + "|" + Archivo_Imagen + dFotos2["Ruta_Archivo"].ToString();
                            if (Bit_Foto)
                            {
                                Foto = Archivo_Imagen + dFotos2["Ruta_Archivo"].ToString();
                                Bit_Foto = false;
                            }
                        }
                    }
                    // With no matching row in table 2, Foto points to No_Foto_256.png under the
                    // same prefix. That way the list view gets a path to show either way.
                    if (Foto.Length == 0)
                    {
                        string Sin_foto = "No_Foto_256.png";
                        Foto = Archivo_Imagen + Sin_foto;
                    }


                    // Bit_Foto is reused as a first-match flag, so it has to be reset before table
                    // 3. Archivo keeps only the first matching path and stays empty if none match.
                    Bit_Foto = true;
                    foreach (DataRow dFotos3 in Data1.Tables[3].Rows)
                    {
                        if (uId_Usuario == Convert.ToInt32(dFotos3["Id_Usuario"]))
                        {
                            if (Bit_Foto)
                            {
                                Archivo = Archivo_Imagen + dFotos3["Ruta_Archivo"].ToString();
                                Bit_Foto = false;
                            }
                        }
                    }

                    // Runs for every row. Whatever Desencriptar does with an empty or malformed
                    // value decides what ends up in Clave_Usuario and Texto.
                    string Clave = oEncri_Dec.Desencriptar(dr["Clave_Usuario"].ToString());
                    // Texto is built only in this method: the Texto_Acceso column followed
                    // directly by the decrypted password, with no separator.
                    string Texto = dr["Texto_Acceso"].ToString() + Clave;

                    // The add and mod pairs (puesto, colonia, file lists) get the same values, so
                    // both the add form and the edit form start filled from this row. Puesto and
                    // colonia are carried by name, and Registrar and Actualizar map them back to
                    // ids.
                    Usuario_Sistema o = new Usuario_Sistema
                    {
                        uId_Usuario = Convert.ToInt32(dr["uId_Usuario"]),
                        Login_Usuario = dr["Login_Usuario"].ToString(),
                        Clave_Usuario = Clave,
                        Bit_Admin_Gral = Convert.ToBoolean(dr["Bit_Admin_Gral"]),
                        Bit_Admin_Col = Convert.ToBoolean(dr["Bit_Admin_Col"]),
                        Bit_Residente = Convert.ToBoolean(dr["Bit_Residente"]),
                        Bit_Caseta = Convert.ToBoolean(dr["Bit_Caseta"]),
                        Nombre = dr["Nombre"].ToString(),
                        Ap_Paterno = dr["Ap_Paterno"].ToString(),
                        Ap_Materno = dr["Ap_Materno"].ToString(),
                        eMail = dr["eMail"].ToString(),
                        Telefono_Fijo = dr["Telefono_Fijo"].ToString(),
                        Telefono_Celular = dr["Telefono_Celular"].ToString(),
                        cbPuestoadd = dr["Nom_Puesto"].ToString(),
                        cbPuestomod = dr["Nom_Puesto"].ToString(),
                        cbColoniaadd = dr["Nom_Colonia"].ToString(),
                        cbColoniamod = dr["Nom_Colonia"].ToString(),
                        Archivos_IMG_add = Archivos_IMG_add,
                        Archivos_IMG_mod = Archivos_IMG_add,
                        Archivo = Archivo,
                        Foto = Foto,
                        foto_IMG_add = foto_IMG_add,
                        foto_IMG_mod = foto_IMG_add,
                        Texto = Texto,
                    };
                    results.Add(o);
                }
                // An empty table 0 gives an empty list, not an error.
                return results;
            }
            catch (Exception ex)
            {
                // Every failure, including web, JSON and conversion errors, is rethrown as a plain
                // Exception with only the original message. The original type and stack trace do
                // not reach the caller.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Lists users with operation "L" and the same join of tables 0 to 3 as Listar_Caseta. It
        /// differs only in that it leaves Texto unset.
        /// </summary>
        public List<Usuario_Sistema> Listar(Acceso entrada)
        {
            List<Usuario_Sistema> results = new List<Usuario_Sistema>();
            RequestWebApi WebApi = new RequestWebApi();
            Reply r = new Reply();
            Models.Request.EntradaRequest _EntradaRequest = new Models.Request.EntradaRequest();
            Models.Request.Usuario_SistemaRequest _Usuario_SistemaRequest = new Models.Request.Usuario_SistemaRequest();
            Encriptar_DesEncriptar.CCryptorEngine oEncri_Dec = new Encriptar_DesEncriptar.CCryptorEngine();

            try
            {
                string Endpoint = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                _EntradaRequest.Id_Ambiente = 1;
                _EntradaRequest.Usuario = entrada.Usuario;
                _EntradaRequest.Clave = entrada.Clave;
                _EntradaRequest.Aplicacion = 1;
                _EntradaRequest.Equipo = "WEB";
                _EntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                _EntradaRequest.Pantalla = "Usuario_SistemaDB.Listar";



                _Usuario_SistemaRequest.oEntrada = _EntradaRequest;
                _Usuario_SistemaRequest.Id_Usuario = entrada.Id_Usuario;
                // Apart from Pantalla, this code is the only input besides the caller's identity.
                // No filter on a user id is sent: uId_Usuario stays 0.
                _Usuario_SistemaRequest.Cve_Operacion = "L";

                _Usuario_SistemaRequest.uId_Usuario = 0;        
                _Usuario_SistemaRequest.Login_Usuario = "";
                _Usuario_SistemaRequest.Clave_Usuario = "";
                _Usuario_SistemaRequest.Bit_Admin_Gral = false;
                _Usuario_SistemaRequest.Bit_Admin_Col = false;
                _Usuario_SistemaRequest.Bit_Residente = false;
                _Usuario_SistemaRequest.Bit_Caseta = false;
                _Usuario_SistemaRequest.Nombre = "";
                _Usuario_SistemaRequest.Ap_Paterno = "";
                _Usuario_SistemaRequest.Ap_Materno = "";
                _Usuario_SistemaRequest.eMail = "";                
                _Usuario_SistemaRequest.Telefono_Fijo = "";
                _Usuario_SistemaRequest.Telefono_Celular = "";
                _Usuario_SistemaRequest.Id_Cnsc_Puesto = 0; /* combo de puestos */
                _Usuario_SistemaRequest.Id_Colonia = 0; /* combo de colonias */
                _Usuario_SistemaRequest.Archivos_IMG = "";  /* Todos los archivos separados por | */


                r = WebApi.Send(Endpoint + "api/Usuario_Sistema/Usuario_Sistema_pUP", _Usuario_SistemaRequest, "POST");
                if (r.result == 0)
                {
                    throw new Exception(r.message);
                }
                string Resultado = r.data.ToString();
                if (Resultado.Contains("\"ERROR\":"))
                {
                    throw new Exception(Resultado);
                }

                DataSet Data1;
                Data1 = JsonConvert.DeserializeObject<DataSet>(Resultado);
                string Archivo_Imagen = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                foreach (DataRow dr in Data1.Tables[0].Rows)
                {
                    int uId_Usuario = Convert.ToInt32(dr["uId_Usuario"]);
                    string Foto = string.Empty;
                    string foto_IMG_add = string.Empty;
                    string Archivo = string.Empty;
                    string Archivos_IMG_add = string.Empty;
                    bool Bit_Foto = true;
                    foreach (DataRow dFotos1 in Data1.Tables[1].Rows)
                    {
                        if (uId_Usuario == Convert.ToInt32(dFotos1["Id_Usuario"]))
                        {
                            Archivos_IMG_add = Archivos_IMG_add + "|" + Archivo_Imagen + dFotos1["Ruta_Archivo"].ToString();
                        }
                    }
                    foreach (DataRow dFotos2 in Data1.Tables[2].Rows)
                    {
                        if (uId_Usuario == Convert.ToInt32(dFotos2["Id_Usuario"]))
                        {
                            foto_IMG_add = foto_IMG_add + "|" + Archivo_Imagen + dFotos2["Ruta_Archivo"].ToString();
                            if (Bit_Foto)
                            {
                                Foto = Archivo_Imagen + dFotos2["Ruta_Archivo"].ToString();
                                Bit_Foto = false;
                            }
                        }
                    }
                    if (Foto.Length == 0)
                    {
                        string Sin_foto = "No_Foto_256.png";
                        Foto = Archivo_Imagen + Sin_foto;
                    }


                    Bit_Foto = true;
                    foreach (DataRow dFotos3 in Data1.Tables[3].Rows)
                    {
                        if (uId_Usuario == Convert.ToInt32(dFotos3["Id_Usuario"]))
                        {
                            if (Bit_Foto)
                            {
                                Archivo = Archivo_Imagen + dFotos3["Ruta_Archivo"].ToString();
                                Bit_Foto = false;
                            }
                        }
                    }

                    // The decrypted password is put on each listed object, the same as in
                    // Listar_Caseta.
                    string Clave = oEncri_Dec.Desencriptar(dr["Clave_Usuario"].ToString());

                    Usuario_Sistema o = new Usuario_Sistema
                    {
                        uId_Usuario = Convert.ToInt32(dr["uId_Usuario"]),
                        Login_Usuario = dr["Login_Usuario"].ToString(),
                        Clave_Usuario = Clave,
                        Bit_Admin_Gral = Convert.ToBoolean(dr["Bit_Admin_Gral"]),
                        Bit_Admin_Col = Convert.ToBoolean(dr["Bit_Admin_Col"]),
                        Bit_Residente = Convert.ToBoolean(dr["Bit_Residente"]),
                        Bit_Caseta = Convert.ToBoolean(dr["Bit_Caseta"]),
                        Nombre = dr["Nombre"].ToString(),
                        Ap_Paterno = dr["Ap_Paterno"].ToString(),
                        Ap_Materno = dr["Ap_Materno"].ToString(),
                        eMail = dr["eMail"].ToString(),
                        Telefono_Fijo = dr["Telefono_Fijo"].ToString(),
                        Telefono_Celular = dr["Telefono_Celular"].ToString(),
                        cbPuestoadd = dr["Nom_Puesto"].ToString(),
                        cbPuestomod = dr["Nom_Puesto"].ToString(),
                        cbColoniaadd = dr["Nom_Colonia"].ToString(),
                        cbColoniamod = dr["Nom_Colonia"].ToString(),
                        Archivos_IMG_add = Archivos_IMG_add,
                        Archivos_IMG_mod = Archivos_IMG_add,
                        Archivo = Archivo,
                        Foto = Foto,
                        foto_IMG_add = foto_IMG_add,
                        foto_IMG_mod = foto_IMG_add,
                    };
                    results.Add(o);
                }
                return results;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Loads the user with id pId by sending it in uId_Usuario with operation "LP". The result
        /// is still a list, with one element per row the service returns in table 0. Photo handling
        /// here differs from the list methods.
        /// </summary>
        public List<Usuario_Sistema> Dato_Usuario_Sistema(Acceso entrada, int pId)
        {
            List<Usuario_Sistema> results = new List<Usuario_Sistema>();
            RequestWebApi WebApi = new RequestWebApi();
            Reply r = new Reply();
            Models.Request.EntradaRequest _EntradaRequest = new Models.Request.EntradaRequest();
            Models.Request.Usuario_SistemaRequest _Usuario_SistemaRequest = new Models.Request.Usuario_SistemaRequest();
            Encriptar_DesEncriptar.CCryptorEngine oEncri_Dec = new Encriptar_DesEncriptar.CCryptorEngine();

            try
            {
                string Endpoint = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                _EntradaRequest.Id_Ambiente = 1;
                _EntradaRequest.Usuario = entrada.Usuario;
                _EntradaRequest.Clave = entrada.Clave;
                _EntradaRequest.Aplicacion = 1;
                _EntradaRequest.Equipo = "WEB";
                _EntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                _EntradaRequest.Pantalla = "Usuario_SistemaDB.Dato_Usuario_Sistema";

                _Usuario_SistemaRequest.oEntrada = _EntradaRequest;
                _Usuario_SistemaRequest.Id_Usuario = entrada.Id_Usuario;
                _Usuario_SistemaRequest.Cve_Operacion = "LP";

                // The target user goes in uId_Usuario, while Id_Usuario keeps the identity of the
                // caller making the request.
                _Usuario_SistemaRequest.uId_Usuario = pId;
                _Usuario_SistemaRequest.Login_Usuario = "";
                _Usuario_SistemaRequest.Clave_Usuario = "";
                _Usuario_SistemaRequest.Bit_Admin_Gral = false;
                _Usuario_SistemaRequest.Bit_Admin_Col = false;
                _Usuario_SistemaRequest.Bit_Residente = false;
                _Usuario_SistemaRequest.Bit_Caseta = false;
                _Usuario_SistemaRequest.Nombre = "";
                _Usuario_SistemaRequest.Ap_Paterno = "";
                _Usuario_SistemaRequest.Ap_Materno = "";
                _Usuario_SistemaRequest.eMail = "";
                _Usuario_SistemaRequest.Telefono_Fijo = "";
                _Usuario_SistemaRequest.Telefono_Celular = "";
                _Usuario_SistemaRequest.Id_Cnsc_Puesto = 0; /* combo de puestos */
                _Usuario_SistemaRequest.Id_Colonia = 0; /* combo de colonias */
                _Usuario_SistemaRequest.Archivos_IMG = "";  /* Todos los archivos separados por | */


                r = WebApi.Send(Endpoint + "api/Usuario_Sistema/Usuario_Sistema_pUP", _Usuario_SistemaRequest, "POST");
                if (r.result == 0)
                {
                    throw new Exception(r.message);
                }
                string Resultado = r.data.ToString();
                if (Resultado.Contains("\"ERROR\":"))
                {
                    throw new Exception(Resultado);
                }

                DataSet Data1;
                Data1 = JsonConvert.DeserializeObject<DataSet>(Resultado);

                string Archivo_Imagen = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                foreach (DataRow dr in Data1.Tables[0].Rows)
                {
                    int uId_Usuario = Convert.ToInt32(dr["uId_Usuario"]);
                    string Foto = string.Empty;  
                    string foto_IMG_add = string.Empty;
                    string Archivo = string.Empty;
                    string Archivos_IMG_add = string.Empty;
                    bool Bit_Foto = true;
                    foreach (DataRow dFotos1 in Data1.Tables[1].Rows)
                    {
                        if (uId_Usuario == Convert.ToInt32(dFotos1["Id_Usuario"]))
                        {
                            Archivos_IMG_add = Archivos_IMG_add + "|" + Archivo_Imagen + dFotos1["Ruta_Archivo"].ToString();                            
                        }
                    }
                    foreach (DataRow dFotos2 in Data1.Tables[2].Rows)
                    {
                        if (uId_Usuario == Convert.ToInt32(dFotos2["Id_Usuario"]))
                        {
                            foto_IMG_add = foto_IMG_add + "|" + Archivo_Imagen + dFotos2["Ruta_Archivo"].ToString();
                            if (Bit_Foto)
                            {
                                // Unlike the list methods, Foto here is the bare Ruta_Archivo,
                                // with no Archivo_Imagen prefix and no No_Foto fallback. A user
                                // without photos gets an empty Foto, while foto_IMG_add still
                                // carries prefixed paths.
                                Foto = dFotos2["Ruta_Archivo"].ToString();
                                Bit_Foto = false;
                            }
                        }
                    }


                    Bit_Foto = true;
                    foreach (DataRow dFotos3 in Data1.Tables[3].Rows)
                    {
                        if (uId_Usuario == Convert.ToInt32(dFotos3["Id_Usuario"]))
                        {
                            if (Bit_Foto)
                            {
                                Archivo = Archivo_Imagen + dFotos3["Ruta_Archivo"].ToString();
                                Bit_Foto = false;
                            }
                        }
                    }

                    string Clave = oEncri_Dec.Desencriptar(dr["Clave_Usuario"].ToString());

                    // uId_Usuario_mod is set only by the two single-user loaders. Actualizar sends
                    // it as the id of the record to update, so an edit has to start from an object
                    // loaded here.
                    Usuario_Sistema o = new Usuario_Sistema
                    {
                        uId_Usuario = Convert.ToInt32(dr["uId_Usuario"]),
                        uId_Usuario_mod = Convert.ToInt32(dr["uId_Usuario"]),
                        Login_Usuario = dr["Login_Usuario"].ToString(),
                        Clave_Usuario = Clave,
                        Bit_Admin_Gral = Convert.ToBoolean(dr["Bit_Admin_Gral"]),
                        Bit_Admin_Col = Convert.ToBoolean(dr["Bit_Admin_Col"]),
                        Bit_Residente = Convert.ToBoolean(dr["Bit_Residente"]),
                        Bit_Caseta = Convert.ToBoolean(dr["Bit_Caseta"]),
                        Nombre = dr["Nombre"].ToString(),
                        Ap_Paterno = dr["Ap_Paterno"].ToString(),
                        Ap_Materno = dr["Ap_Materno"].ToString(),
                        eMail = dr["eMail"].ToString(),
                        Telefono_Fijo = dr["Telefono_Fijo"].ToString(),
                        Telefono_Celular = dr["Telefono_Celular"].ToString(),
                        cbPuestoadd = dr["Nom_Puesto"].ToString(),
                        cbPuestomod = dr["Nom_Puesto"].ToString(),
                        cbColoniaadd = dr["Nom_Colonia"].ToString(),
                        cbColoniamod = dr["Nom_Colonia"].ToString(),
                        Archivos_IMG_add = Archivos_IMG_add,
                        Archivos_IMG_mod = Archivos_IMG_add,
                        Archivo = Archivo,
                        Foto = Foto,
                        foto_IMG_add = foto_IMG_add,
                        foto_IMG_mod = foto_IMG_add,
                    };
                    results.Add(o);
                }
                return results;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same as Dato_Usuario_Sistema, with the same Pantalla text, except that it sends
        /// operation "LPC". The reply is parsed and mapped the same way, including the bare Foto
        /// value.
        /// </summary>
        public List<Usuario_Sistema> Dato_Usuario_Sistema_Caseta(Acceso entrada, int pId)
        {
            List<Usuario_Sistema> results = new List<Usuario_Sistema>();
            RequestWebApi WebApi = new RequestWebApi();
            Reply r = new Reply();
            Models.Request.EntradaRequest _EntradaRequest = new Models.Request.EntradaRequest();
            Models.Request.Usuario_SistemaRequest _Usuario_SistemaRequest = new Models.Request.Usuario_SistemaRequest();
            Encriptar_DesEncriptar.CCryptorEngine oEncri_Dec = new Encriptar_DesEncriptar.CCryptorEngine();

            try
            {
                string Endpoint = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                _EntradaRequest.Id_Ambiente = 1;
                _EntradaRequest.Usuario = entrada.Usuario;
                _EntradaRequest.Clave = entrada.Clave;
                _EntradaRequest.Aplicacion = 1;
                _EntradaRequest.Equipo = "WEB";
                _EntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                _EntradaRequest.Pantalla = "Usuario_SistemaDB.Dato_Usuario_Sistema";

                _Usuario_SistemaRequest.oEntrada = _EntradaRequest;
                _Usuario_SistemaRequest.Id_Usuario = entrada.Id_Usuario;
                // The operation code is the only request difference from Dato_Usuario_Sistema.
                _Usuario_SistemaRequest.Cve_Operacion = "LPC";

                _Usuario_SistemaRequest.uId_Usuario = pId;
                _Usuario_SistemaRequest.Login_Usuario = "";
                _Usuario_SistemaRequest.Clave_Usuario = "";
                _Usuario_SistemaRequest.Bit_Admin_Gral = false;
                _Usuario_SistemaRequest.Bit_Admin_Col = false;
                _Usuario_SistemaRequest.Bit_Residente = false;
                _Usuario_SistemaRequest.Bit_Caseta = false;
                _Usuario_SistemaRequest.Nombre = "";
                _Usuario_SistemaRequest.Ap_Paterno = "";
                _Usuario_SistemaRequest.Ap_Materno = "";
                _Usuario_SistemaRequest.eMail = "";
                _Usuario_SistemaRequest.Telefono_Fijo = "";
                _Usuario_SistemaRequest.Telefono_Celular = "";
                _Usuario_SistemaRequest.Id_Cnsc_Puesto = 0; /* combo de puestos */
                _Usuario_SistemaRequest.Id_Colonia = 0; /* combo de colonias */
                _Usuario_SistemaRequest.Archivos_IMG = "";  /* Todos los archivos separados por | */


                r = WebApi.Send(Endpoint + "api/Usuario_Sistema/Usuario_Sistema_pUP", _Usuario_SistemaRequest, "POST");
                if (r.result == 0)
                {
                    throw new Exception(r.message);
                }
                string Resultado = r.data.ToString();
                if (Resultado.Contains("\"ERROR\":"))
                {
                    throw new Exception(Resultado);
                }

                DataSet Data1;
                Data1 = JsonConvert.DeserializeObject<DataSet>(Resultado);

                string Archivo_Imagen = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                foreach (DataRow dr in Data1.Tables[0].Rows)
                {
                    int uId_Usuario = Convert.ToInt32(dr["uId_Usuario"]);
                    string Foto = string.Empty;
                    string foto_IMG_add = string.Empty;
                    string Archivo = string.Empty;
                    string Archivos_IMG_add = string.Empty;
                    bool Bit_Foto = true;
                    foreach (DataRow dFotos1 in Data1.Tables[1].Rows)
                    {
                        if (uId_Usuario == Convert.ToInt32(dFotos1["Id_Usuario"]))
                        {
                            Archivos_IMG_add = Archivos_IMG_add + "|" + Archivo_Imagen + dFotos1["Ruta_Archivo"].ToString();
                        }
                    }
                    foreach (DataRow dFotos2 in Data1.Tables[2].Rows)
                    {
                        if (uId_Usuario == Convert.ToInt32(dFotos2["Id_Usuario"]))
                        {
                            foto_IMG_add = foto_IMG_add + "|" + Archivo_Imagen + dFotos2["Ruta_Archivo"].ToString();
                            if (Bit_Foto)
                            {
                                // As in Dato_Usuario_Sistema, Foto is the unprefixed path of the
                                // first matching table 2 row, or empty if there is none.
                                Foto = dFotos2["Ruta_Archivo"].ToString();
                                Bit_Foto = false;
                            }
                        }
                    }


                    Bit_Foto = true;
                    foreach (DataRow dFotos3 in Data1.Tables[3].Rows)
                    {
                        if (uId_Usuario == Convert.ToInt32(dFotos3["Id_Usuario"]))
                        {
                            if (Bit_Foto)
                            {
                                Archivo = Archivo_Imagen + dFotos3["Ruta_Archivo"].ToString();
                                Bit_Foto = false;
                            }
                        }
                    }

                    string Clave = oEncri_Dec.Desencriptar(dr["Clave_Usuario"].ToString());

                    Usuario_Sistema o = new Usuario_Sistema
                    {
                        uId_Usuario = Convert.ToInt32(dr["uId_Usuario"]),
                        uId_Usuario_mod = Convert.ToInt32(dr["uId_Usuario"]),
                        Login_Usuario = dr["Login_Usuario"].ToString(),
                        Clave_Usuario = Clave,
                        Bit_Admin_Gral = Convert.ToBoolean(dr["Bit_Admin_Gral"]),
                        Bit_Admin_Col = Convert.ToBoolean(dr["Bit_Admin_Col"]),
                        Bit_Residente = Convert.ToBoolean(dr["Bit_Residente"]),
                        Bit_Caseta = Convert.ToBoolean(dr["Bit_Caseta"]),
                        Nombre = dr["Nombre"].ToString(),
                        Ap_Paterno = dr["Ap_Paterno"].ToString(),
                        Ap_Materno = dr["Ap_Materno"].ToString(),
                        eMail = dr["eMail"].ToString(),
                        Telefono_Fijo = dr["Telefono_Fijo"].ToString(),
                        Telefono_Celular = dr["Telefono_Celular"].ToString(),
                        cbPuestoadd = dr["Nom_Puesto"].ToString(),
                        cbPuestomod = dr["Nom_Puesto"].ToString(),
                        cbColoniaadd = dr["Nom_Colonia"].ToString(),
                        cbColoniamod = dr["Nom_Colonia"].ToString(),
                        Archivos_IMG_add = Archivos_IMG_add,
                        Archivos_IMG_mod = Archivos_IMG_add,
                        Archivo = Archivo,
                        Foto = Foto,
                        foto_IMG_add = foto_IMG_add,
                        foto_IMG_mod = foto_IMG_add,
                    };
                    results.Add(o);
                }
                return results;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// Turns a puesto name from the form back into its id. It calls ComboDB.Listar_Puesto on
        /// every use, so each lookup costs a full list request.
        /// </summary>
        int GetIdPuesto(Acceso entrada, string Nom_Puesto)
        {
            ComboDB o = new ComboDB();

            var result0 = o.Listar_Puesto(entrada);


            // Matches by exact, case-sensitive equality on DescCombo and takes the first hit. Two
            // puestos with the same name would both resolve to the first one in list order.
            Combo found = result0.Find(x => x.DescCombo == Nom_Puesto);

            if (found != null)
            {
                return Convert.ToInt32(found.IdCombo);
            }
            // Returns 0 when no name matches, the same value the callers use when no puesto was
            // picked. The request then cannot tell the two cases apart.
            return 0;                    
        }

        /// <summary>
        /// Same lookup as GetIdPuesto, but over ComboDB.Listar_Colonia, with the same first-match
        /// rule and 0 when nothing is found.
        /// </summary>
        int GetIdColonia(Acceso entrada, string Nom_Colonia)
        {
            ComboDB o = new ComboDB();

            var result0 = o.Listar_Colonia(entrada);


            Combo found = result0.Find(x => x.DescCombo == Nom_Colonia);

            if (found != null)
            {
                return Convert.ToInt32(found.IdCombo);
            }
            return 0;
        }

        /// <summary>
        /// Inserts a new user from the add form fields and writes the new id to Id_Usuario. It then
        /// stores the photo list with a second request. Returns true or throws, never false.
        /// </summary>
        public bool Registrar(Acceso entrada, Usuario_Sistema usuario_sistema, ref int Id_Usuario)
        {
            RequestWebApi WebApi = new RequestWebApi();
            Reply r = new Reply();
            Models.Request.EntradaRequest _EntradaRequest = new Models.Request.EntradaRequest();
            Models.Request.Usuario_SistemaRequest _Usuario_SistemaRequest = new Models.Request.Usuario_SistemaRequest();
            Encriptar_DesEncriptar.CCryptorEngine oEncri_Dec = new Encriptar_DesEncriptar.CCryptorEngine();

            myhome.Clases.LogClaseObjeto _LogClaseObjeto = new LogClaseObjeto();


            try
            {
                // Records the incoming object as it arrived, before any normalizing or validation,
                // so even input that later fails is recorded.
                _LogClaseObjeto.TestigoObjeto<Usuario_Sistema>(usuario_sistema, entrada.Usuario, "EI : Usuario_SistemaDB/Registrar");


                string Archivos_IMG = string.Empty; string foto_IMG = string.Empty;

                // Null form fields become empty strings so that the Split calls below always have
                // a string to work on.
                if (usuario_sistema.Archivos_IMG_add != null)
                {
                    Archivos_IMG = usuario_sistema.Archivos_IMG_add;
                }

                if (usuario_sistema.foto_IMG_add != null)
                {
                    foto_IMG = usuario_sistema.foto_IMG_add;
                }



                // When no photo list came in, the general file list is used as the photo source,
                // and the "Foto" filter below picks the photo entries out of it.
                if (foto_IMG.Length == 0)
                {
                    foto_IMG = Archivos_IMG;
                }


                // Keeps only entries containing "User" (case-sensitive) and reduces each to its
                // last path segment. Example: "|img/User_1.png|img/Foto_2.png" gives
                // "|User_1.png". Empty pieces from leading pipes are skipped because they do not
                // contain "User".
                string[] Archivos_IMGvec1 = Archivos_IMG.Split('|');
                Archivos_IMG = string.Empty;
                foreach (string p1 in Archivos_IMGvec1)
                {
                    if (p1.Contains("User"))
                    {
                        if (p1.Contains("/"))
                        {
                            string[] pvec1 = p1.Split('/');
                            string p2 = pvec1[pvec1.Length - 1];
                            Archivos_IMG = Archivos_IMG + "|" + p2;
                        }
                        else
                        {
                            Archivos_IMG = Archivos_IMG + "|" + p1;
                        }
                        
                        
                    }
                }



                // The same reduction as above, but keeping entries that contain "Foto". Example:
                // "|img/Foto_2.png|img/User_1.png" gives "|Foto_2.png". If nothing matches,
                // foto_IMG ends empty and is still sent to Foto_Archivo.
                string[] foto_IMGvec1 = foto_IMG.Split('|');
                foto_IMG = string.Empty;
                foreach (string p1 in foto_IMGvec1)
                {
                    if (p1.Contains("Foto"))
                    {
                        if (p1.Contains("/"))
                        {
                            string[] pvec1 = p1.Split('/');
                            string p2 = pvec1[pvec1.Length - 1];
                            foto_IMG = foto_IMG + "|" + p2;
                        }
                        else
                        {
                            foto_IMG = foto_IMG + "|" + p1;
                        }                        
                    }
                }

                // The form password is encrypted here, before the role check, and sent in
                // encrypted form. The plain value from the form is not put in the request.
                string Clave = oEncri_Dec.Encriptar(usuario_sistema.Clave_Usuario);

                // A role choice is required. A null radio value stops the insert before any lookup
                // or web call.
                if (usuario_sistema.radios_g1 == null)
                {
                    throw new Exception("Favor de seleccionar una opción");
                }

                int Id_Cnsc_Puesto = 0;
                // Each non-null combo name costs one list request to resolve its id. An empty
                // string is still looked up and, unless a combo has an empty name, resolves to 0.
                if (usuario_sistema.cbPuestoadd != null)
                {
                    Id_Cnsc_Puesto = GetIdPuesto(entrada, usuario_sistema.cbPuestoadd);
                }
                int Id_Colonia = 0;
                if (usuario_sistema.cbColoniaadd != null)
                {
                    Id_Colonia = GetIdColonia(entrada, usuario_sistema.cbColoniaadd);
                }



                // Radio values "1" to "4" each set one role flag. Flags are only ever set to true
                // here, so any flag already true on the bound object is also sent. Any other value
                // passes the null check and sets no flag.
                if (usuario_sistema.radios_g1 == "1")
                {
                    usuario_sistema.Bit_Admin_Gral = true;
                }
                if (usuario_sistema.radios_g1 == "2")
                {
                    usuario_sistema.Bit_Admin_Col = true;
                }
                if (usuario_sistema.radios_g1 == "3")
                {
                    usuario_sistema.Bit_Residente = true;
                }
                if (usuario_sistema.radios_g1 == "4")
                {
                    usuario_sistema.Bit_Caseta = true;
                }


                string Endpoint = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                _EntradaRequest.Id_Ambiente = 1;
                _EntradaRequest.Usuario = entrada.Usuario;
                _EntradaRequest.Clave = entrada.Clave;
                _EntradaRequest.Aplicacion = 1;
                _EntradaRequest.Equipo = "WEB";
                _EntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                _EntradaRequest.Pantalla = "Usuario_SistemaDB.Registrar";



                _Usuario_SistemaRequest.oEntrada = _EntradaRequest;
                _Usuario_SistemaRequest.Id_Usuario = entrada.Id_Usuario;
                // "I" with uId_Usuario 0 asks for a new record. The service's reply carries the
                // new id.
                _Usuario_SistemaRequest.Cve_Operacion = "I";

                _Usuario_SistemaRequest.uId_Usuario = 0;
                _Usuario_SistemaRequest.Login_Usuario = usuario_sistema.Login_Usuario;
                _Usuario_SistemaRequest.Clave_Usuario = Clave;
                _Usuario_SistemaRequest.Bit_Admin_Gral = usuario_sistema.Bit_Admin_Gral;
                _Usuario_SistemaRequest.Bit_Admin_Col = usuario_sistema.Bit_Admin_Col;
                _Usuario_SistemaRequest.Bit_Residente = usuario_sistema.Bit_Residente;
                _Usuario_SistemaRequest.Bit_Caseta = usuario_sistema.Bit_Caseta;
                _Usuario_SistemaRequest.Nombre = usuario_sistema.Nombre;
                _Usuario_SistemaRequest.Ap_Paterno = usuario_sistema.Ap_Paterno;
                _Usuario_SistemaRequest.Ap_Materno = usuario_sistema.Ap_Materno;
                _Usuario_SistemaRequest.eMail = usuario_sistema.eMail;
                _Usuario_SistemaRequest.Telefono_Fijo = usuario_sistema.Telefono_Fijo;
                _Usuario_SistemaRequest.Telefono_Celular = usuario_sistema.Telefono_Celular;
                _Usuario_SistemaRequest.Id_Cnsc_Puesto = Id_Cnsc_Puesto; /* combo de puestos */
                _Usuario_SistemaRequest.Id_Colonia = Id_Colonia; /* combo de colonias */
                // Only the filtered "User" file names go with the insert. The filtered photo names
                // are sent afterwards by Foto_Archivo, which needs the new id.
                _Usuario_SistemaRequest.Archivos_IMG = Archivos_IMG;  /* Todos los archivos separados por | */


                r = WebApi.Send(Endpoint + "api/Usuario_Sistema/Usuario_Sistema_pUP", _Usuario_SistemaRequest, "POST");
                if (r.result == 0)
                {
                    throw new Exception(r.message);
                }
                string Resultado = r.data.ToString();
                if (Resultado.Contains("\"ERROR\":"))
                {
                    throw new Exception(Resultado);
                }


                DataSet Data1;
                Data1 = JsonConvert.DeserializeObject<DataSet>(Resultado);

                // The new id is read from the first row of table 0. An empty table makes Rows[0]
                // throw, and the caller then gets an exception even though the insert request was
                // accepted.
                Id_Usuario = Convert.ToInt32(Data1.Tables[0].Rows[0]["Id_Usuario"]);

                // Second request, made after the insert. If it fails, the user record already
                // exists, yet Registrar throws and the ref id has already been written.
                Foto_Archivo(entrada, Id_Usuario, foto_IMG);

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        
        /// <summary>
        /// Updates the user whose id is in uId_Usuario_mod, using the _mod form fields, then
        /// replaces its photo list through Foto_Archivo. The normalizing steps match Registrar, but
        /// the role check and flag mapping run before the combo lookups.
        /// </summary>
        public bool Actualizar(Acceso entrada, Usuario_Sistema usuario_sistema)
        {
            RequestWebApi WebApi = new RequestWebApi();
            Reply r = new Reply();
            Models.Request.EntradaRequest _EntradaRequest = new Models.Request.EntradaRequest();
            Models.Request.Usuario_SistemaRequest _Usuario_SistemaRequest = new Models.Request.Usuario_SistemaRequest();
            Encriptar_DesEncriptar.CCryptorEngine oEncri_Dec = new Encriptar_DesEncriptar.CCryptorEngine();

            myhome.Clases.LogClaseObjeto _LogClaseObjeto = new LogClaseObjeto();


            try
            {
                _LogClaseObjeto.TestigoObjeto<Usuario_Sistema>(usuario_sistema, entrada.Usuario, "EI : Usuario_SistemaDB/Actualizar");


                string Archivos_IMG = string.Empty; string foto_IMG = string.Empty;

                // The edit form fills the _mod properties, the same ones the loaders fill from the
                // database, so unchanged files come back with their full prefixed paths.
                if (usuario_sistema.Archivos_IMG_mod != null)
                {
                    Archivos_IMG = usuario_sistema.Archivos_IMG_mod;
                }

                if (usuario_sistema.foto_IMG_mod != null)
                {
                    foto_IMG = usuario_sistema.foto_IMG_mod;
                }



                // As in Registrar, an empty photo list falls back to the general file list before
                // the "Foto" filter runs.
                if (foto_IMG.Length == 0)
                {
                    foto_IMG = Archivos_IMG;
                }


                string[] Archivos_IMGvec1 = Archivos_IMG.Split('|');
                Archivos_IMG = string.Empty;
                foreach (string p1 in Archivos_IMGvec1)
                {
                    if (p1.Contains("User"))
                    {
                        if (p1.Contains("/"))
                        {
                            string[] pvec1 = p1.Split('/');
                            string p2 = pvec1[pvec1.Length - 1];
                            Archivos_IMG = Archivos_IMG + "|" + p2;
                        }
                        else
                        {
                            Archivos_IMG = Archivos_IMG + "|" + p1;
                        }
                    }
                }


                string[] foto_IMGvec1 = foto_IMG.Split('|');
                foto_IMG = string.Empty;
                foreach (string p1 in foto_IMGvec1)
                {
                    if (p1.Contains("Foto"))
                    {
                        if (p1.Contains("/"))
                        {
                            string[] pvec1 = p1.Split('/');
                            string p2 = pvec1[pvec1.Length - 1];
                            foto_IMG = foto_IMG + "|" + p2;
                        }
                        else
                        {
                            foto_IMG = foto_IMG + "|" + p1;
                        }
                    }
                }


                // The password is encrypted and sent again on every update. The edit form
                // therefore has to carry the current password for it to stay the same.
                string Clave = oEncri_Dec.Encriptar(usuario_sistema.Clave_Usuario);

                // The edit form's own radio group is required. A null value stops the update
                // before any lookup or web call.
                if (usuario_sistema.radios_g1_mod == null)
                {
                    throw new Exception("Favor de seleccionar una opción");
                }
                
                // Same mapping as in Registrar, onto radios_g1_mod. Flags that the loaders set
                // true from the database stay true, because none is reset here.
                if (usuario_sistema.radios_g1_mod == "1")
                {
                    usuario_sistema.Bit_Admin_Gral = true;
                }
                if (usuario_sistema.radios_g1_mod == "2")
                {
                    usuario_sistema.Bit_Admin_Col = true;
                }
                if (usuario_sistema.radios_g1_mod == "3")
                {
                    usuario_sistema.Bit_Residente = true;
                }
                if (usuario_sistema.radios_g1_mod == "4")
                {
                    usuario_sistema.Bit_Caseta = true;
                }

                // The combo names come from the _mod fields. Names that cannot be resolved are
                // sent as 0.
                int Id_Cnsc_Puesto = 0;
                if (usuario_sistema.cbPuestomod != null)
                {
                    Id_Cnsc_Puesto = GetIdPuesto(entrada, usuario_sistema.cbPuestomod);
                }
                int Id_Colonia = 0;
                if (usuario_sistema.cbColoniamod != null)
                {
                    Id_Colonia = GetIdColonia(entrada, usuario_sistema.cbColoniamod);
                }

                string Endpoint = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                _EntradaRequest.Id_Ambiente = 1;
                _EntradaRequest.Usuario = entrada.Usuario;
                _EntradaRequest.Clave = entrada.Clave;
                _EntradaRequest.Aplicacion = 1;
                _EntradaRequest.Equipo = "WEB";
                _EntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                _EntradaRequest.Pantalla = "Usuario_SistemaDB.Actualizar";

                _Usuario_SistemaRequest.oEntrada = _EntradaRequest;
                _Usuario_SistemaRequest.Id_Usuario = entrada.Id_Usuario;
                // "U" with uId_Usuario_mod picks the record to update. An object that was not
                // loaded through a single-user loader would send that field's default value.
                _Usuario_SistemaRequest.Cve_Operacion = "U";

                _Usuario_SistemaRequest.uId_Usuario = usuario_sistema.uId_Usuario_mod;
                _Usuario_SistemaRequest.Login_Usuario = usuario_sistema.Login_Usuario;
                _Usuario_SistemaRequest.Clave_Usuario = Clave;
                _Usuario_SistemaRequest.Bit_Admin_Gral = usuario_sistema.Bit_Admin_Gral;
                _Usuario_SistemaRequest.Bit_Admin_Col = usuario_sistema.Bit_Admin_Col;
                _Usuario_SistemaRequest.Bit_Residente = usuario_sistema.Bit_Residente;
                _Usuario_SistemaRequest.Bit_Caseta = usuario_sistema.Bit_Caseta;
                _Usuario_SistemaRequest.Nombre = usuario_sistema.Nombre;
                _Usuario_SistemaRequest.Ap_Paterno = usuario_sistema.Ap_Paterno;
                _Usuario_SistemaRequest.Ap_Materno = usuario_sistema.Ap_Materno;
                _Usuario_SistemaRequest.eMail = usuario_sistema.eMail;
                _Usuario_SistemaRequest.Telefono_Fijo = usuario_sistema.Telefono_Fijo;
                _Usuario_SistemaRequest.Telefono_Celular = usuario_sistema.Telefono_Celular;
                _Usuario_SistemaRequest.Id_Cnsc_Puesto = Id_Cnsc_Puesto; /* combo de puestos */
                _Usuario_SistemaRequest.Id_Colonia = Id_Colonia; /* combo de colonias */
                _Usuario_SistemaRequest.Archivos_IMG = Archivos_IMG;  /* Todos los archivos separados por | */


                r = WebApi.Send(Endpoint + "api/Usuario_Sistema/Usuario_Sistema_pUP", _Usuario_SistemaRequest, "POST");
                if (r.result == 0)
                {
                    throw new Exception(r.message);
                }
                string Resultado = r.data.ToString();
                if (Resultado.Contains("\"ERROR\":"))
                {
                    throw new Exception(Resultado);
                }


                // The photo list is replaced only after the update request has succeeded, keyed by
                // the same id. An empty list is also sent.
                Foto_Archivo(entrada, usuario_sistema.uId_Usuario_mod, foto_IMG);


                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends operation "D" for user pId and returns true, or throws on a transport or "ERROR"
        /// failure. The reply payload is not read any further.
        /// </summary>
        public bool Eliminar(Acceso entrada, int pId)
        {
            List<Usuario_Sistema> results = new List<Usuario_Sistema>();
            RequestWebApi WebApi = new RequestWebApi();
            Reply r = new Reply();
            Models.Request.EntradaRequest _EntradaRequest = new Models.Request.EntradaRequest();
            Models.Request.Usuario_SistemaRequest _Usuario_SistemaRequest = new Models.Request.Usuario_SistemaRequest();


            try
            {
                string Endpoint = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                _EntradaRequest.Id_Ambiente = 1;
                _EntradaRequest.Usuario = entrada.Usuario;
                _EntradaRequest.Clave = entrada.Clave;
                _EntradaRequest.Aplicacion = 1;
                _EntradaRequest.Equipo = "WEB";
                _EntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                _EntradaRequest.Pantalla = "Usuario_SistemaDB.Eliminar";



                _Usuario_SistemaRequest.oEntrada = _EntradaRequest;
                _Usuario_SistemaRequest.Id_Usuario = entrada.Id_Usuario;
                // Only the operation code and uId_Usuario carry meaning here. Every other user
                // field is blanked, as in the read methods.
                _Usuario_SistemaRequest.Cve_Operacion = "D";

                _Usuario_SistemaRequest.uId_Usuario = pId;
                _Usuario_SistemaRequest.Login_Usuario = "";
                _Usuario_SistemaRequest.Clave_Usuario = "";
                _Usuario_SistemaRequest.Bit_Admin_Gral = false;
                _Usuario_SistemaRequest.Bit_Admin_Col = false;
                _Usuario_SistemaRequest.Bit_Residente = false;
                _Usuario_SistemaRequest.Bit_Caseta = false;
                _Usuario_SistemaRequest.Nombre = "";
                _Usuario_SistemaRequest.Ap_Paterno = "";
                _Usuario_SistemaRequest.Ap_Materno = "";
                _Usuario_SistemaRequest.eMail = "";
                _Usuario_SistemaRequest.Telefono_Fijo = "";
                _Usuario_SistemaRequest.Telefono_Celular = "";
                _Usuario_SistemaRequest.Id_Cnsc_Puesto = 0; /* combo de puestos */
                _Usuario_SistemaRequest.Id_Colonia = 0; /* combo de colonias */
                _Usuario_SistemaRequest.Archivos_IMG = "";  /* Todos los archivos separados por | */


                r = WebApi.Send(Endpoint + "api/Usuario_Sistema/Usuario_Sistema_pUP", _Usuario_SistemaRequest, "POST");
                if (r.result == 0)
                {
                    throw new Exception(r.message);
                }
                string Resultado = r.data.ToString();
                if (Resultado.Contains("\"ERROR\":"))
                {
                    throw new Exception(Resultado);
                }
                // Success means the call came back without a failure result and without the error
                // marker.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends operation "GF" for user pId_Usuario, with Archivo passed through unchanged in
        /// Archivos_IMG. Callers provide the file string in whatever form the service expects,
        /// since no filtering is done here.
        /// </summary>
        public bool Gafete_Archivo(Acceso entrada, int pId_Usuario, string Archivo)
        {
            List<Usuario_Sistema> results = new List<Usuario_Sistema>();
            RequestWebApi WebApi = new RequestWebApi();
            Reply r = new Reply();
            Models.Request.EntradaRequest _EntradaRequest = new Models.Request.EntradaRequest();
            Models.Request.Usuario_SistemaRequest _Usuario_SistemaRequest = new Models.Request.Usuario_SistemaRequest();


            try
            {
                string Endpoint = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                _EntradaRequest.Id_Ambiente = 1;
                _EntradaRequest.Usuario = entrada.Usuario;
                _EntradaRequest.Clave = entrada.Clave;
                _EntradaRequest.Aplicacion = 1;
                _EntradaRequest.Equipo = "WEB";
                _EntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                _EntradaRequest.Pantalla = "Usuario_SistemaDB.Eliminar";



                _Usuario_SistemaRequest.oEntrada = _EntradaRequest;
                _Usuario_SistemaRequest.Id_Usuario = entrada.Id_Usuario;
                _Usuario_SistemaRequest.Cve_Operacion = "GF";

                _Usuario_SistemaRequest.uId_Usuario = pId_Usuario;
                _Usuario_SistemaRequest.Login_Usuario = "";
                _Usuario_SistemaRequest.Clave_Usuario = "";
                _Usuario_SistemaRequest.Bit_Admin_Gral = false;
                _Usuario_SistemaRequest.Bit_Admin_Col = false;
                _Usuario_SistemaRequest.Bit_Residente = false;
                _Usuario_SistemaRequest.Bit_Caseta = false;
                _Usuario_SistemaRequest.Nombre = "";
                _Usuario_SistemaRequest.Ap_Paterno = "";
                _Usuario_SistemaRequest.Ap_Materno = "";
                _Usuario_SistemaRequest.eMail = "";
                _Usuario_SistemaRequest.Telefono_Fijo = "";
                _Usuario_SistemaRequest.Telefono_Celular = "";
                _Usuario_SistemaRequest.Id_Cnsc_Puesto = 0; /* combo de puestos */
                _Usuario_SistemaRequest.Id_Colonia = 0; /* combo de colonias */
                // The file value is passed through unchanged. The pipe-joined, filtered form that
                // Registrar and Actualizar build is not applied here.
                _Usuario_SistemaRequest.Archivos_IMG = Archivo;  /* Todos los archivos separados por | */


                r = WebApi.Send(Endpoint + "api/Usuario_Sistema/Usuario_Sistema_pUP", _Usuario_SistemaRequest, "POST");
                if (r.result == 0)
                {
                    throw new Exception(r.message);
                }
                string Resultado = r.data.ToString();
                if (Resultado.Contains("\"ERROR\":"))
                {
                    throw new Exception(Resultado);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends operation "FF" with the user id and a file string in Archivos_IMG. Registrar and
        /// Actualizar call it with their filtered "Foto" list, for example "|Foto_2.png", right
        /// after their main request.
        /// </summary>
        public bool Foto_Archivo(Acceso entrada, int pId_Usuario, string Archivo)
        {
            List<Usuario_Sistema> results = new List<Usuario_Sistema>();
            RequestWebApi WebApi = new RequestWebApi();
            Reply r = new Reply();
            Models.Request.EntradaRequest _EntradaRequest = new Models.Request.EntradaRequest();
            Models.Request.Usuario_SistemaRequest _Usuario_SistemaRequest = new Models.Request.Usuario_SistemaRequest();


            try
            {
                string Endpoint = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                _EntradaRequest.Id_Ambiente = 1;
                _EntradaRequest.Usuario = entrada.Usuario;
                _EntradaRequest.Clave = entrada.Clave;
                _EntradaRequest.Aplicacion = 1;
                _EntradaRequest.Equipo = "WEB";
                _EntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                _EntradaRequest.Pantalla = "Usuario_SistemaDB.Eliminar";



                _Usuario_SistemaRequest.oEntrada = _EntradaRequest;
                _Usuario_SistemaRequest.Id_Usuario = entrada.Id_Usuario;
                // The operation code is the only request difference from Gafete_Archivo. Both also
                // send the same Pantalla text as Eliminar.
                _Usuario_SistemaRequest.Cve_Operacion = "FF";

                _Usuario_SistemaRequest.uId_Usuario = pId_Usuario;
                _Usuario_SistemaRequest.Login_Usuario = "";
                _Usuario_SistemaRequest.Clave_Usuario = "";
                _Usuario_SistemaRequest.Bit_Admin_Gral = false;
                _Usuario_SistemaRequest.Bit_Admin_Col = false;
                _Usuario_SistemaRequest.Bit_Residente = false;
                _Usuario_SistemaRequest.Bit_Caseta = false;
                _Usuario_SistemaRequest.Nombre = "";
                _Usuario_SistemaRequest.Ap_Paterno = "";
                _Usuario_SistemaRequest.Ap_Materno = "";
                _Usuario_SistemaRequest.eMail = "";
                _Usuario_SistemaRequest.Telefono_Fijo = "";
                _Usuario_SistemaRequest.Telefono_Celular = "";
                _Usuario_SistemaRequest.Id_Cnsc_Puesto = 0; /* combo de puestos */
                _Usuario_SistemaRequest.Id_Colonia = 0; /* combo de colonias */
                // The value given by Registrar and Actualizar may be an empty string when no photo
                // entry passed the filter, and it is sent as is.
                _Usuario_SistemaRequest.Archivos_IMG = Archivo;  /* Todos los archivos separados por | */


                r = WebApi.Send(Endpoint + "api/Usuario_Sistema/Usuario_Sistema_pUP", _Usuario_SistemaRequest, "POST");
                if (r.result == 0)
                {
                    throw new Exception(r.message);
                }
                string Resultado = r.data.ToString();
                if (Resultado.Contains("\"ERROR\":"))
                {
                    throw new Exception(Resultado);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
