/*
 * Makes badge images. GenerarQR encodes text as a 300×300 QR bitmap, and GenerarImagen stacks a
 * photo, two text lines and that QR into one picture. The two bool properties record the outcome
 * of each step.
 */
using System.Drawing;
using ZXing;
using ZXing.Common;

namespace myhome.Clases
{
    public class GenerarImagenes
    {
        public bool img_se_genero_qr { get; set; }
        public bool img_se_aplico { get; set; }

        // Código QR del texto dado
        public Bitmap GenerarQR(string texto)
        {
            BarcodeWriter writer = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new EncodingOptions { Width = 300, Height = 300, Margin = 1 }
            };
            Bitmap qr = writer.Write(texto);
            img_se_genero_qr = qr != null;
            return qr;
        }

        // Gafete: la foto arriba, las dos leyendas y el QR abajo
        public Bitmap GenerarImagen(Bitmap foto, string leyenda_1, string leyenda_2, Bitmap qr)
        {
            int ancho = qr.Width;
            // Height is two squares of the QR's width plus a 60-pixel text band. With a 300-pixel
            // QR the image is 300×660: the photo fills 0–300, the legends sit at 305 and 330, and
            // the QR fills 360–660. The photo is stretched to a square whatever its aspect ratio.
            Bitmap imagen = new Bitmap(ancho, ancho * 2 + 60);
            using (Graphics g = Graphics.FromImage(imagen))
            using (Font letra = new Font(FontFamily.GenericSansSerif, 12))
            {
                g.Clear(Color.White);
                g.DrawImage(foto, 0, 0, ancho, ancho);
                g.DrawString(leyenda_1, letra, Brushes.Black, 5, ancho + 5);
                g.DrawString(leyenda_2, letra, Brushes.Black, 5, ancho + 30);
                g.DrawImage(qr, 0, ancho + 60, ancho, ancho);
            }
            img_se_aplico = true;
            return imagen;
        }
    }
}
