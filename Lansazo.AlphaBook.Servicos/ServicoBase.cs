using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.ServiceModel;
using Dapper;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Npgsql;
using Resource.Services.FaultContracts;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Base dos serviços: abre a conexão com o banco pela string de conexão "AlphaBook" da configuração.
    /// </summary>
    public abstract class ServicoBase : IDisposable
    {
        public const string NomeConexao = "AlphaBook";

        public const int TamanhoPaginaPadrao = 10;

        private static readonly string StringConexao = ConfigurationManager.ConnectionStrings[NomeConexao].ConnectionString;

        /// <summary>
        /// Pasta da biblioteca de documentos (no lugar do SharePoint): appSetting PastaBiblioteca,
        /// relativa à pasta da aplicação.
        /// </summary>
        protected static readonly string PastaBiblioteca = System.IO.Path.GetFullPath(System.IO.Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["PastaBiblioteca"] ?? "biblioteca"));

        private NpgsqlConnection _conexao;

        protected NpgsqlConnection Conexao
        {
            get
            {
                if (_conexao == null)
                {
                    _conexao = new NpgsqlConnection(StringConexao);
                    _conexao.Open();
                }

                return _conexao;
            }
        }

        /// <summary>
        /// Cláusula de paginação (página a partir de 1; sem tamanho, TamanhoPaginaPadrao), com os
        /// valores como parâmetros.
        /// </summary>
        protected static string Paginar(DynamicParameters parametros, int pagina, int? tamanhoPagina)
        {
            var tamanho = tamanhoPagina.GetValueOrDefault() > 0 ? tamanhoPagina.Value : TamanhoPaginaPadrao;
            parametros.Add("limite", tamanho);
            parametros.Add("deslocamento", Math.Max(pagina - 1, 0) * tamanho);
            return " limit @limite offset @deslocamento";
        }

        /// <summary>
        /// Cláusula de ordenação: ordenacao escolhe a coluna (índice em colunas; fora delas, a
        /// primeira) e tipo 1 inverte a ordem.
        /// </summary>
        protected static string Ordenar(int? ordenacao, int? tipo, params string[] colunas)
        {
            var indice = ordenacao.GetValueOrDefault();
            var coluna = indice >= 0 && indice < colunas.Length ? colunas[indice] : colunas[0];
            return string.Format(" order by {0} {1}", coluna, tipo == 1 ? "desc" : "asc");
        }

        /// <summary>
        /// A mensagem de campo obrigatório quando o valor está vazio; senão null (para Validar).
        /// </summary>
        protected static string Obrigatorio(string valor, string campo)
        {
            return string.IsNullOrWhiteSpace(valor) ? string.Format(Comum.DeveSerPreenchido, campo) : null;
        }

        /// <summary>
        /// Lança a falha de domínio que os controllers tratam, quando houver mensagens.
        /// </summary>
        protected static void Validar(IEnumerable<string> mensagens)
        {
            var lista = mensagens.Where(m => m != null).ToList();

            if (lista.Count > 0)
                throw new FaultException<DomainFaultContract>(new DomainFaultContract(lista), string.Join(" ", lista));
        }

        /// <summary>
        /// Verdadeiro quando superiorId está acima de usuarioId na cadeia de superiores
        /// (coordenador, o coordenador dele e assim por diante).
        /// </summary>
        protected bool SuperiorDe(int usuarioId, int superiorId)
        {
            return Conexao.ExecuteScalar<bool>(
                @"with recursive superiores as (
                      select coordenador_id as id from usuario where id = @usuarioId
                      union
                      select u.coordenador_id from usuario u join superiores s on u.id = s.id)
                  select exists (select 1 from superiores where id = @superiorId)",
                new { usuarioId, superiorId });
        }

        /// <summary>
        /// Guarda o arquivo no banco (arquivo_stream) e devolve o id dele: o do arquivo, ou um novo
        /// quando vazio. Sem hash, calcula o MD5 do conteúdo.
        /// </summary>
        protected Guid GravarArquivoStream(ImageStreamFileMigracaoDto arquivo, IDbTransaction transacao = null)
        {
            var id = arquivo.ImagemId == Guid.Empty ? Guid.NewGuid() : arquivo.ImagemId;
            string hash = arquivo.Hash;

            if (hash == null)
                using (var md5 = System.Security.Cryptography.MD5.Create())
                    hash = BitConverter.ToString(md5.ComputeHash(arquivo.ArquivoBytes)).Replace("-", "").ToLowerInvariant();

            Conexao.Execute(
                @"insert into arquivo_stream (id, nome_original, extensao, conteudo, hash, tabela, usuario_id)
                  values (@id, @ImagemOriginalNome, @ImagemExtensao, @ArquivoBytes, @hash, @Tabela, nullif(@IdUsuario, 0))",
                new { id, arquivo.ImagemOriginalNome, arquivo.ImagemExtensao, arquivo.ArquivoBytes, hash, arquivo.Tabela, arquivo.IdUsuario }, transacao);

            return id;
        }

        /// <summary>
        /// As linhas da consulta de inicial a final (a partir de 1), numeradas em ColIndex pela
        /// coluna chave: as páginas da migração da biblioteca de documentos.
        /// </summary>
        protected IEnumerable<T> ListarPorIndex<T>(string consulta, string chave, int inicial, int final)
        {
            return Conexao.Query<T>(
                "select * from (select x.*, row_number() over (order by x." + chave + ") as ColIndex from (" + consulta + @") x) y
                  where y.ColIndex between @inicial and @final order by y.ColIndex", new { inicial, final });
        }

        /// <summary>
        /// Guarda no banco o arquivo trazido da biblioteca e o liga ao registro pelo comando dado
        /// (@id é o arquivo guardado, @idRegistro o registro). SaveResult diz se o registro existe.
        /// </summary>
        protected ImageStreamFileMigracaoDto GravarArquivoMigracao(ImageStreamFileMigracaoDto arquivo, string ligacao, long idRegistro)
        {
            using (var transacao = Conexao.BeginTransaction())
            {
                arquivo.ImagemId = GravarArquivoStream(arquivo, transacao);
                arquivo.SaveResult = Conexao.Execute(ligacao, new { id = arquivo.ImagemId, idRegistro }, transacao) == 1;

                if (arquivo.SaveResult)
                    transacao.Commit();
                else
                    arquivo.ErrorMessage = string.Format(Comum.NaoEncontrado, "Registro");
            }

            return arquivo;
        }

        public void Dispose()
        {
            if (_conexao != null)
            {
                _conexao.Dispose();
                _conexao = null;
            }
        }
    }
}
