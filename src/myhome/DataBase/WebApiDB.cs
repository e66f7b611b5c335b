/*
 * Sends every entity operation to the Web API and turns the reply into data. Ejecutar builds the
 * request body from the credential and the operation's fields, posts it, rejects failed or ERROR
 * replies with an exception and parses the rest as a DataSet. Operacion keeps only the success or
 * the exception, and Listar maps the first table onto model objects with Filas.
 */
using myhome.Clases;
using myhome.Models;
using myhome.Models.Request;
using myhome.Models.Response;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Reflection;

namespace myhome.DataBase
{
    // Lo que cada operación repite al hablar con el Web API, como lo hace Usuario_SistemaDB:
    // oEntrada, Id_Usuario y Cve_Operacion con los campos, api/<Entidad>/<Entidad>_pUP, revisión del resultado y DataSet.
    public static class WebApiDB
    {
        public static DataSet Ejecutar(Acceso entrada, string Entidad, string Cve_Operacion, object Campos)
        {
            RequestWebApi WebApi = new RequestWebApi();
            EntradaRequest _EntradaRequest = new EntradaRequest();
            if (entrada == null)
            {
                // Without a session the request still goes out, with a null user and password and
                // ids of 0.
                entrada = new Acceso();
            }

            string Endpoint = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
            _EntradaRequest.Id_Ambiente = 1;
            _EntradaRequest.Usuario = entrada.Usuario;
            _EntradaRequest.Clave = entrada.Clave;
            _EntradaRequest.Aplicacion = 1;
            _EntradaRequest.Equipo = "WEB";
            _EntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
            // For example, Entidad Colonia and operation LP give Pantalla ColoniaDB.LP and the URL
            // <Direccion_wa>api/Colonia/Colonia_pUP, so Direccion_wa must end with a slash.
            _EntradaRequest.Pantalla = Entidad + "DB." + Cve_Operacion;

            JObject _Request = Campos == null ? new JObject() : JObject.FromObject(Campos);
            // These three keys are set after the fields, so a field with the same name is
            // overwritten.
            _Request["oEntrada"] = JObject.FromObject(_EntradaRequest);
            _Request["Id_Usuario"] = entrada.Id_Usuario;
            _Request["Cve_Operacion"] = Cve_Operacion;

            Reply r = WebApi.Send(Endpoint + "api/" + Entidad + "/" + Entidad + "_pUP", _Request, "POST");
            if (r.result == 0)
            {
                throw new Exception(r.message);
            }
            string Resultado = r.data.ToString();
            if (Resultado.Contains("\"ERROR\":"))
            {
                throw new Exception(Resultado);
            }
            // DateParseHandling.None keeps date text as strings instead of turning it into
            // DateTime values.
            return JsonConvert.DeserializeObject<DataSet>(Resultado, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }

        public static bool Operacion(Acceso entrada, string Entidad, string Cve_Operacion, object Campos)
        {
            Ejecutar(entrada, Entidad, Cve_Operacion, Campos);
            return true;
        }

        public static List<T> Listar<T>(Acceso entrada, string Entidad, string Cve_Operacion, object Campos) where T : new()
        {
            // Tables[0] throws when the reply holds no table.
            return Filas<T>(Ejecutar(entrada, Entidad, Cve_Operacion, Campos).Tables[0]);
        }

        // Cada renglón en un modelo: cada columna a la propiedad del mismo nombre
        public static List<T> Filas<T>(DataTable tabla) where T : new()
        {
            List<T> results = new List<T>();
            foreach (DataRow dr in tabla.Rows)
            {
                T o = new T();
                foreach (DataColumn columna in tabla.Columns)
                {
                    PropertyInfo p = typeof(T).GetProperty(columna.ColumnName);
                    if (p != null && dr[columna] != DBNull.Value)
                    {
                        // Names must match exactly, columns without a property are ignored, and
                        // null cells leave the property at its default. ChangeType converts the
                        // cell, so an Int64 1 going to a bool property becomes true.
                        p.SetValue(o, Convert.ChangeType(dr[columna], p.PropertyType));
                    }
                }
                results.Add(o);
            }
            return results;
        }
    }
}
