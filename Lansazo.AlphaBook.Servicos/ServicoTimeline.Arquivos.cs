using System.Collections.Generic;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Postagens dos arquivos (J36-J39).
    /// </summary>
    public partial class ServicoTimeline
    {
        /// <summary>
        /// Posta a versão nova de um documento nos projetos da postagem original (o principal
        /// continua principal), como uma postagem comum; sem texto (a observação da versão), o
        /// texto é o título.
        /// </summary>
        public long PostarVersao(Postagem postagem, IEnumerable<ProjetoDto> projetos)
        {
            return Postar(new Postagem
            {
                Titulo = postagem.Titulo,
                Conteudo = string.IsNullOrWhiteSpace(postagem.Conteudo) ? postagem.Titulo : postagem.Conteudo,
                DataRetroativa = postagem.DataRetroativa,
                DataLembrete = postagem.DataLembrete,
                Privacidade = postagem.Privacidade,
                DepartamentoPrivacidade = postagem.DepartamentoPrivacidade,
                UsuariosEspecificos = postagem.UsuariosEspecificos,
                Usuario = postagem.Usuario,
                Projetos = projetos.Select(p => new DadosProjeto { Id = p.Id, Principal = p.Principal }).ToList()
            });
        }

        /// <summary>
        /// Desfaz a postagem cujos anexos não puderam ser gravados: ela sai com os seus arquivos.
        /// </summary>
        public void CancelarPostagem(long postagemId)
        {
            Conexao.Execute("delete from postagem where id = @postagemId; " + ServicoArquivo.RemoverConteudosSemUso, new { postagemId });
        }

        /// <summary>
        /// Acrescenta o texto (um aviso, como o da exclusão de um anexo) ao texto da postagem.
        /// </summary>
        public void AtualizarConteudoPostagem(long postagemId, string conteudo)
        {
            Conexao.Execute("update postagem set conteudo = coalesce(conteudo || E'\\n', '') || @conteudo where id = @postagemId", new { postagemId, conteudo });
        }

        /// <summary>
        /// Os anexos de imagem da postagem, por nome.
        /// </summary>
        public List<FotoPostDto> ListarFotosPost(long postagemId)
        {
            return Conexao.Query<FotoPostDto>(
                @"select a.id as IdArquivo, a.nome_original as NomeOriginal, a.referencia, a.arquivo_stream_id as IdStream
                    from arquivo a
                   where " + ServicoArquivo.AnexosDaPostagem("@postagemId") + @"
                     and lower(a.nome_original) ~ '\.(jpe?g|png|gif|bmp)$'
                   order by a.nome_original", new { postagemId }).ToList();
        }
    }
}
