/*
 * Turns an uploaded training-material form, a title plus an optional file, into a
 * MaterialTreinamento domain object. It reads the whole upload into memory and wraps it in an
 * Arquivo stamped with the current time and the uploading user.
 */
using Lansazo.AlphaBook.Dominio;
using System.Collections.Generic;
using System.Linq;

using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;
using System;
using System.Web;

namespace Lansazo.AlphaBook.Models.Admin
{
    public class MaterialTreinamentoModel
    {
        public string Titulo { get; set; }
        /// <summary>
        /// Read-only private alias of the public file property, which is the one form binding can
        /// set.
        /// </summary>
        private HttpPostedFileBase Arquivo { get { return file; } }
        public HttpPostedFileBase file { get; set; }

        internal MaterialTreinamento ToDominio(int UsuarioId)
        {
            byte[] BufferArquivo = new byte[0];

            if (Arquivo != null)
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    // Copies the full upload into memory, so a large file is held entirely as one
                    // byte array.
                    Arquivo.InputStream.CopyTo(ms);
                    BufferArquivo = ms.ToArray();
                }
            }

            return new MaterialTreinamento() {
                UsuarioId = UsuarioId,
                Titulo = Titulo,
                Arquivo = new Arquivo()
                {
                    DataCriacao = DateTime.Now,
                    NomeBiblioteca = "MaterialTreinamento",                    
                    Conteudo = BufferArquivo != null && BufferArquivo.Length > 0 ? BufferArquivo : null,
                    Nome = Arquivo != null ? Arquivo.FileName : null,
                    UsuarioUpload = UsuarioId
                }
            };
        }
    }
}
