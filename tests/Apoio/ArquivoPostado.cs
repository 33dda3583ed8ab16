using System.IO;
using System.Web;

namespace Lansazo.AlphaBook.Tests.Apoio
{
    /// <summary>
    /// Um arquivo enviado num formulário, com nome e conteúdo.
    /// </summary>
    public class ArquivoPostado : HttpPostedFileBase
    {
        private readonly MemoryStream _conteudo;
        private readonly string _nome;

        public ArquivoPostado(string nome, byte[] conteudo)
        {
            _nome = nome;
            _conteudo = new MemoryStream(conteudo);
        }

        public override string FileName { get { return _nome; } }
        public override Stream InputStream { get { return _conteudo; } }
        public override int ContentLength { get { return (int)_conteudo.Length; } }
    }
}
