/*
 * Writes an image to the HTTP response, scaled to a given size and encoded in a given format. The
 * constructor only stores its arguments, and ExecuteResult does the work and then disposes the
 * source image, so each instance serves a single response.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Web.Mvc;

namespace Lansazo.AlphaBook.Util
{
    /// <summary>
    /// Responde com a imagem redimensionada para o tamanho dado, no formato dado.
    /// </summary>
    public class ImageResult : ActionResult
    {
        private readonly Image _imagem;
        private readonly ImageFormat _formato;
        private readonly Size _tamanho;

        public ImageResult(Image imagem, ImageFormat formato, Size tamanho)
        {
            _imagem = imagem;
            _formato = formato;
            _tamanho = tamanho;
        }

        public override void ExecuteResult(ControllerContext context)
        {
            var codec = ImageCodecInfo.GetImageEncoders();
            var resposta = context.HttpContext.Response;
            // The MIME type comes from the installed encoder whose FormatID matches the format's
            // Guid. If no encoder matches, Find returns null and this line throws.
            resposta.ContentType = System.Array.Find(codec, c => c.FormatID == _formato.Guid).MimeType;

            // Bitmap(Image, Size) stretches the image to exactly this size, without keeping the
            // aspect ratio.
            using (var redimensionada = new Bitmap(_imagem, _tamanho))
            using (var saida = new System.IO.MemoryStream())
            {
                redimensionada.Save(saida, _formato);
                saida.WriteTo(resposta.OutputStream);
            }

            _imagem.Dispose();
        }
    }
}
