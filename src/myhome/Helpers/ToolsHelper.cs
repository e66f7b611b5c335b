using System;
using System.Configuration;
using System.Net.Configuration;
using System.Net.Mail;
using System.Web;

namespace myhome.Helpers
{
    public static class ToolsHelper
    {
        // Dirección del sitio tal como la pidió el navegador, sin diagonal final
        public static string UrlOriginal(HttpRequestBase Request)
        {
            return Request.Url.GetLeftPart(UriPartial.Authority) + Request.ApplicationPath.TrimEnd('/');
        }

        // Extensión del archivo subido; solo imágenes y PDF, para que nada que el servidor ejecute quede en la carpeta que sirve
        public static string Extension_Archivo(string archivo)
        {
            string extension = System.IO.Path.GetExtension(archivo);
            // The extension is compared in lower case but returned with the caller's casing. A
            // name without an extension is refused.
            if (Array.IndexOf(new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".pdf" }, extension.ToLowerInvariant()) < 0)
            {
                throw new Exception("Solo se aceptan imágenes y PDF");
            }
            return extension;
        }

        // Envía el correo como dice system.net/mailSettings del Web.config (Mono no toma solo la carpeta de recogida); sin dirección no envía nada
        public static void SendMail(string to, string subject, string body)
        {
            if (string.IsNullOrEmpty(to)) return;
            SmtpSection smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            using (MailMessage mail = new MailMessage(smtp.From, to, subject, body))
            using (SmtpClient cliente = new SmtpClient())
            {
                // The body is sent as HTML, so callers must escape any text they put into it.
                mail.IsBodyHtml = true;
                cliente.DeliveryMethod = smtp.DeliveryMethod;
                cliente.PickupDirectoryLocation = smtp.SpecifiedPickupDirectory.PickupDirectoryLocation;
                cliente.Send(mail);
            }
        }
    }
}
