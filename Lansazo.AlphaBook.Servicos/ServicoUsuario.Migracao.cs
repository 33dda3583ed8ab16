using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Migração da biblioteca de documentos para o banco (J43): as fotos de perfil dos usuários.
    /// </summary>
    public partial class ServicoUsuario
    {
        public IEnumerable<UsuarioDto> ListarUsuariosPorIndexMigracao(int inicial, int final)
        {
            return ListarPorIndex<UsuarioDto>(
                @"select u.id, u.login, u.nome, u.sobrenome, u.foto_perfil_referencia as FotoPerfilReferencia,
                         u.foto_perfil_original as FotoPerfilOriginal, u.foto_perfil_stream_id as IdStream
                    from usuario u", "id", inicial, final);
        }
    }
}
