/*
 * Sends one JSON request to a Web API address and reads the answer as a Reply object, using the
 * HTTP verb chosen by the caller.
 */
using myhome.Models.Response;
using Newtonsoft.Json;
using System.IO;
using System.Net;
using System.Text;

namespace myhome.Clases
{
    public class RequestWebApi
    {
        // Envía el objeto como JSON al Web API y regresa su respuesta (Reply)
        public Reply Send(string url, object objeto, string metodo)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = metodo;
            request.ContentType = "application/json; charset=utf-8";
            byte[] cuerpo = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(objeto));
            // A body is always written, so passing GET as metodo makes GetRequestStream throw.
            using (Stream s = request.GetRequestStream())
            {
                s.Write(cuerpo, 0, cuerpo.Length);
            }
            // Non-success status codes make GetResponse throw WebException instead of returning a
            // Reply.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return JsonConvert.DeserializeObject<Reply>(reader.ReadToEnd(), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            }
        }
    }
}
