using Newtonsoft.Json;
using System;
using System.Diagnostics;

namespace myhome.Clases
{
    public class LogClaseObjeto
    {
        // Deja testigo (bitácora) del objeto que un usuario envía a una operación
        public bool TestigoObjeto<T>(T objeto, string usuario, string operacion)
        {
            Trace.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + usuario + " " + operacion + " " + JsonConvert.SerializeObject(objeto));
            return true;
        }
    }
}
