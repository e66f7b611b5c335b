/*
 * Builds and sends a payment notice e-mail for one residence. Correo_Parametro carries the
 * session, the mail type and the payment details, and Correo keeps it for NetSendMail. NetSendMail
 * looks up the residence name and address through CorreoDB, composes the subject and body, and
 * sends them with ToolsHelper.SendMail.
 */
using myhome.DataBase;
using myhome.Helpers;
using myhome.Models;
using System;

namespace myhome.Clases
{
    public class Correo_Parametro
    {
        public Acceso entrada { get; set; }
        public int TipoCorreo { get; set; }
        public int Id { get; set; }
        public int Id_Residencia { get; set; }
        public float Importe { get; set; }
        public string Periodo { get; set; }
        public DateTime Fecha { get; set; }
    }

    public class Correo
    {
        private readonly Correo_Parametro parametro;

        public Correo(Correo_Parametro parametro)
        {
            this.parametro = parametro;
        }

        // Envía a la residencia el aviso del tipo de correo: 3 pago registrado, 5 pago rechazado
        public string NetSendMail()
        {
            Residencia_Correo residencia = new CorreoDB().Datos_Residencia(parametro.entrada, parametro.Id_Residencia);
            // Only the value 5 selects the rejection text; any other TipoCorreo, not just 3, gives
            // the registration text. With Importe 1250.5 the body shows 1250.50, and Fecha is
            // shown to the minute.
            string asunto = parametro.TipoCorreo == 5 ? "Pago rechazado" : "Pago registrado";
            string mensaje = (parametro.TipoCorreo == 5 ? "Se rechazó el pago" : "Se registró el pago") +
                " de la residencia " + residencia.Residencia + " por " + parametro.Importe.ToString("0.00") +
                " del periodo " + parametro.Periodo + " con fecha " + parametro.Fecha.ToString("yyyy-MM-dd HH:mm") + ".";
            ToolsHelper.SendMail(residencia.eMail, asunto, mensaje);
            return "Se envió el correo a " + residencia.eMail;
        }
    }
}
