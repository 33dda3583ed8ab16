using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Anexos das postagens, documentos e templates (J36-J40). Cada versão guarda o conteúdo no
    /// banco (arquivo_stream) com uma referência "/biblioteca/id.extensão", pela qual é baixada;
    /// o arquivo fica com a versão atual.
    /// </summary>
    public partial class ServicoArquivo
    {
        /// <summary>
        /// Limite, em bytes, da soma dos arquivos de um e-mail (10 MB).
        /// </summary>
        public const long LimiteEmail = 10 * 1024 * 1024;

        /// <summary>
        /// A tabela que os conteúdos das versões levam em arquivo_stream.
        /// </summary>
        private const string TabelaVersao = "historico_arquivo";

        internal const string SelectArquivoDto =
            @"select a.id as IdArquivo, a.nome_original as NomeOriginal, a.data_criacao as DataCriacao, a.referencia,
                     a.arquivo_stream_id as IdStream, coalesce(a.postagem_id, 0) as PostagemId
                from arquivo a ";

        /// <summary>
        /// Os anexos da postagem dada pela expressão: os arquivos dela e os que tiveram nela uma
        /// versão nova publicada.
        /// </summary>
        internal static string AnexosDaPostagem(string postagem)
        {
            return string.Format("(a.postagem_id = {0} or exists (select 1 from historico_arquivo h where h.arquivo_id = a.id and h.postagem_id = {0}))", postagem);
        }

        /// <summary>
        /// Apaga os conteúdos de versões que nenhum arquivo, versão ou e-mail usa mais.
        /// </summary>
        internal const string RemoverConteudosSemUso =
            @"delete from arquivo_stream s where s.tabela = 'historico_arquivo'
                 and not exists (select 1 from historico_arquivo h where h.arquivo_stream_id = s.id)
                 and not exists (select 1 from arquivo a where a.arquivo_stream_id = s.id)
                 and not exists (select 1 from email_arquivo e where e.arquivo_stream_id = s.id)";

        /// <summary>
        /// Inclui o arquivo (anexo da postagem, ou template sem ela) com a primeira versão.
        /// </summary>
        public void IncluirAnexo(Arquivo arquivo)
        {
            ValidarVersao(arquivo);

            using (var transacao = Conexao.BeginTransaction())
            {
                var arquivoId = Conexao.ExecuteScalar<long>(
                    "insert into arquivo (nome_original) values (@Nome) returning id", new { arquivo.Nome }, transacao);

                GravarVersao(arquivoId, arquivo, transacao);
                transacao.Commit();
            }
        }

        /// <summary>
        /// Inclui uma versão nova do arquivo (Id), que passa a ser a atual; com postagem, o arquivo
        /// fica nela.
        /// </summary>
        public void IncluirVersaoAnexo(Arquivo arquivo)
        {
            ValidarVersao(arquivo);
            Validar(new[]
            {
                Conexao.ExecuteScalar<bool>("select exists (select 1 from arquivo where id = @Id)", new { arquivo.Id })
                    ? null : string.Format(Comum.NaoEncontrado, "Arquivo")
            });

            using (var transacao = Conexao.BeginTransaction())
            {
                GravarVersao(arquivo.Id, arquivo, transacao);
                transacao.Commit();
            }
        }

        private static void ValidarVersao(Arquivo arquivo)
        {
            Validar(new[]
            {
                string.IsNullOrWhiteSpace(arquivo.Nome) ? string.Format(Comum.DeveSerSelecionado, "Arquivo") : null,
                arquivo.Conteudo == null || arquivo.Conteudo.Length == 0 ? string.Format(Documentos.ArquivoVazio, arquivo.Nome) : null,
                arquivo.ClassificacaoTaxonomia == null || arquivo.ClassificacaoTaxonomia.Id == 0 ? string.Format(Comum.DeveSerPreenchida, "Classificação") : null
            });
        }

        /// <summary>
        /// Guarda o conteúdo, registra a versão e faz dela a atual do arquivo.
        /// </summary>
        private void GravarVersao(long arquivoId, Arquivo arquivo, IDbTransaction transacao)
        {
            var extensao = Path.GetExtension(arquivo.Nome);
            var conteudoId = GravarArquivoStream(new ImageStreamFileMigracaoDto
            {
                ImagemOriginalNome = arquivo.Nome,
                ImagemExtensao = extensao,
                ArquivoBytes = arquivo.Conteudo,
                Tabela = TabelaVersao,
                IdUsuario = arquivo.UsuarioUpload
            }, transacao);

            var versao = new
            {
                arquivoId,
                postagemId = arquivo.Post == null ? null : arquivo.Post.Id,
                arquivo.Nome,
                referencia = "/" + arquivo.NomeBiblioteca + "/" + conteudoId.ToString("N") + extensao,
                conteudoId,
                tamanho = arquivo.Conteudo.LongLength,
                arquivo.Observacao,
                usuarioId = arquivo.UsuarioUpload,
                classificacaoId = arquivo.ClassificacaoTaxonomia.Id,
                biblioteca = arquivo.NomeBiblioteca
            };

            Conexao.Execute(
                @"insert into historico_arquivo (arquivo_id, postagem_id, nome_arquivo, referencia, arquivo_stream_id, tamanho, observacao, usuario_id)
                  values (@arquivoId, @postagemId, @Nome, @referencia, @conteudoId, @tamanho, @Observacao, @usuarioId)", versao, transacao);

            Conexao.Execute(
                @"update arquivo set nome_original = @Nome, referencia = @referencia, arquivo_stream_id = @conteudoId, tamanho = @tamanho,
                         observacao = @Observacao, usuario_id = @usuarioId, classificacao_taxonomia_id = @classificacaoId,
                         biblioteca = @biblioteca, postagem_id = coalesce(@postagemId, postagem_id)
                   where id = @arquivoId", versao, transacao);
        }

        /// <summary>
        /// Devolve o arquivo à postagem dada (a de origem, depois que a versão nova foi publicada
        /// noutra postagem).
        /// </summary>
        public void AtualizarVersaoPostagemArquivo(long arquivoId, long postagemId)
        {
            Conexao.Execute("update arquivo set postagem_id = @postagemId where id = @arquivoId", new { arquivoId, postagemId });
        }

        /// <summary>
        /// O arquivo com esse nome (sem diferença de maiúsculas) na classificação; null se não há.
        /// </summary>
        public ArquivoDto ObterDadosArquivo(string nome, long classificacaoTaxonomiaId)
        {
            return Conexao.QueryFirstOrDefault<ArquivoDto>(SelectArquivoDto +
                "where lower(a.nome_original) = lower(@nome) and a.classificacao_taxonomia_id = @classificacaoTaxonomiaId order by a.id",
                new { nome = (nome ?? "").Trim(), classificacaoTaxonomiaId });
        }

        /// <summary>
        /// O conteúdo guardado da versão (ou do arquivo) com essa referência; Guid.Empty se não há.
        /// </summary>
        public Guid ObterIdStremDeArquivosMigracao(string referencia)
        {
            return Conexao.ExecuteScalar<Guid?>(
                @"select id from (select arquivo_stream_id as id from historico_arquivo where referencia = @referencia
                                  union all
                                  select arquivo_stream_id from arquivo where referencia = @referencia) x
                   where id is not null limit 1", new { referencia }) ?? Guid.Empty;
        }

        public List<ArquivoDto> ListarArquivosPostagem(long postagemId)
        {
            return Conexao.Query<ArquivoDto>(SelectArquivoDto + "where " + AnexosDaPostagem("@postagemId") + " order by a.nome_original",
                                             new { postagemId }).ToList();
        }

        /// <summary>
        /// Os arquivos com o tamanho de cada um somado (pelo conteúdo guardado, ou pela
        /// referência) e o limite do e-mail.
        /// </summary>
        public EmailArquivoDto ObterTamanhoArquivos(List<EmailArquivoPesquisaDto> arquivos)
        {
            var ids = arquivos.Select(a => a.IdStream != Guid.Empty ? a.IdStream : ObterIdStremDeArquivosMigracao(a.Referencia)).ToArray();

            return new EmailArquivoDto
            {
                Arquivos = arquivos,
                Total = Conexao.ExecuteScalar<long>("select coalesce(sum(octet_length(s.conteudo)), 0) from unnest(@ids) x join arquivo_stream s on s.id = x", new { ids }),
                Limite = LimiteEmail
            };
        }

        /// <summary>
        /// Guarda o e-mail (como ServicoEmail guarda os enviados) com os arquivos escolhidos, pelas
        /// referências (ou ids do conteúdo) deles: ao menos um, e juntos até o limite.
        /// </summary>
        public void SalvarEmailArquivo(ArquivoEmail arquivoEmail)
        {
            var referencias = (arquivoEmail.ArquivosSelecionados ?? new string[0]).Where(r => !string.IsNullOrWhiteSpace(r)).Distinct().ToArray();
            var arquivos = Conexao.Query(
                @"select distinct on (h.referencia) h.nome_arquivo as nome, h.referencia, h.arquivo_stream_id as conteudo, h.tamanho
                    from historico_arquivo h where h.referencia = any(@referencias) or h.arquivo_stream_id::text = any(@referencias)", new { referencias }).ToList();
            var total = arquivos.Sum(a => (long)a.tamanho);

            Validar(new[]
            {
                arquivos.Count == 0 ? string.Format(Comum.DeveSerSelecionado, "Arquivos") : null,
                total > LimiteEmail ? string.Format(Documentos.LimiteEmailExcedido, total, LimiteEmail) : null
            });

            using (var transacao = Conexao.BeginTransaction())
            {
                var emailId = ServicoEmail.Gravar(Conexao, arquivoEmail.Destinatarios, arquivoEmail.Assunto, arquivoEmail.Conteudo, null, null);

                Conexao.Execute("update email_enviado set cco = @CCO, postagem_id = @PostagemId where id = @emailId",
                                new { arquivoEmail.CCO, arquivoEmail.PostagemId, emailId }, transacao);
                Conexao.Execute("insert into email_arquivo (email_enviado_id, nome, referencia, arquivo_stream_id) values (@emailId, @nome, @referencia, @conteudo)",
                                arquivos.Select(a => new { emailId, a.nome, a.referencia, a.conteudo }), transacao);

                transacao.Commit();
            }
        }

        /// <summary>
        /// Exclui o arquivo com todas as versões e os conteúdos delas.
        /// </summary>
        public void ExcluirArquivo(ArquivoDto arquivo)
        {
            Conexao.Execute("delete from arquivo where id = @IdArquivo; " + RemoverConteudosSemUso, new { arquivo.IdArquivo });
        }

        /// <summary>
        /// Exclui uma versão (IdHistoricoArquivo) do arquivo e o conteúdo dela.
        /// </summary>
        public void ExcluirVersaoArquivo(ArquivoDto arquivo)
        {
            Conexao.Execute("delete from historico_arquivo where id = @IdHistoricoArquivo and arquivo_id = @IdArquivo; " + RemoverConteudosSemUso,
                            new { arquivo.IdHistoricoArquivo, arquivo.IdArquivo });
        }

        /// <summary>
        /// O id da versão mais nova do arquivo (0 sem versões).
        /// </summary>
        public long ObterUltimaVersaoArquivo(long arquivoId)
        {
            return Conexao.ExecuteScalar<long?>("select max(id) from historico_arquivo where arquivo_id = @arquivoId", new { arquivoId }) ?? 0;
        }
    }
}
