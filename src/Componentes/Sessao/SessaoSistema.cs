using System.Web.Mvc;

namespace Lansazo.AlphaBook.Componentes.Sessao
{
    /// <summary>
    /// Sessão da requisição: guarda o usuário no ViewData, onde as views também o leem.
    /// </summary>
    public class SessaoSistema
    {
        public const string ChaveUsuario = "Usuario";

        private readonly ViewDataDictionary _viewData;

        public SessaoSistema(ViewDataDictionary viewData)
        {
            _viewData = viewData;
        }

        public SessaoUsuario Usuario
        {
            get
            {
                var usuario = _viewData[ChaveUsuario] as SessaoUsuario;

                if (null == usuario)
                {
                    usuario = new SessaoUsuario();
                    _viewData[ChaveUsuario] = usuario;
                }

                return usuario;
            }
        }
    }
}
