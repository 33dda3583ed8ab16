/*
 * Manages access profiles by treating a permission as the presence of a row in autorizacao.
 * Sections and actions are listed as options taken from their enums. ListarAutorizacoes reads the
 * functionalities already granted for one department, administrator flag, section and action, then
 * pages over the Funcionalidade enum in memory and marks each one. SalvarAutorizacoes inserts or
 * deletes one row per item inside a single transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO.Admin.PerfilAcesso;
using Lansazo.AlphaBook.Dominio.Permissao;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Perfis de acesso: um perfil é um departamento com o indicador de administrador; uma linha
    /// da tabela autorizacao diz que o perfil pode executar a ação na funcionalidade da seção.
    /// </summary>
    public class ServicoAutorizacao : ServicoBase, IServicoAutorizacao
    {
        public IEnumerable<OpcaoDTO> ListarSecoes()
        {
            return Opcoes<Secao>();
        }

        public IEnumerable<OpcaoDTO> ListarAcoes()
        {
            return Opcoes<Acao>();
        }

        private static IEnumerable<OpcaoDTO> Opcoes<T>()
        {
            // Each enum value becomes an OpcaoDTO with its integer value as Id and its name as
            // Nome, in the order Enum.GetValues returns them.
            return Enum.GetValues(typeof(T)).Cast<T>().Select(v => new OpcaoDTO { Id = Convert.ToInt32(v), Nome = v.ToString() }).ToList();
        }

        /// <summary>
        /// Uma linha por funcionalidade, na seção e ação pedidas, dizendo se o perfil a tem.
        /// </summary>
        public IEnumerable<AutorizacaoDTO> ListarAutorizacoes(long departamentoId, Acao acao, Secao secao, bool administrador, int pagina, int? tamanhoPagina)
        {
            // Only the functionality numbers stored for this exact combination are read, so any
            // functionality without a row comes back as not permitted.
            var permitidas = Conexao.Query<int>(
                @"select funcionalidade from autorizacao
                   where departamento_id = @departamentoId and administrador = @administrador and secao = @secao and acao = @acao",
                new { departamentoId, administrador, secao = (int)secao, acao = (int)acao }).ToList();

            // A null, zero or negative page size falls back to TamanhoPaginaPadrao, as in Paginar.
            var tamanho = tamanhoPagina.GetValueOrDefault() > 0 ? tamanhoPagina.Value : TamanhoPaginaPadrao;

            // Paging runs over enum values, not table rows: page 2 with size 10 skips the first 10
            // functionalities and takes the next 10, and page 0 or below is treated as page 1.
            return Enum.GetValues(typeof(Funcionalidade)).Cast<Funcionalidade>()
                       .Skip(Math.Max(pagina - 1, 0) * tamanho).Take(tamanho)
                       .Select(f => new AutorizacaoDTO
                       {
                           DepartamentoId = departamentoId,
                           Administrador = administrador,
                           Secao = secao,
                           Funcionalidade = f,
                           Acao = acao,
                           Permitido = permitidas.Contains((int)f)
                       }).ToList();
        }

        public void SalvarAutorizacoes(IEnumerable<Autorizacao> autorizacoes)
        {
            using (var transacao = Conexao.BeginTransaction())
            {
                foreach (var a in autorizacoes)
                {
                    var parametros = new { a.DepartamentoId, a.Administrador, secao = (int)a.Secao, funcionalidade = (int)a.Funcionalidade, acao = (int)a.Acao };

                    // A granted item inserts its row, and any unique conflict is skipped instead
                    // of failing; a revoked item deletes the matching row, which does nothing if
                    // the row is absent.
                    Conexao.Execute(a.Permitido
                        ? @"insert into autorizacao (departamento_id, administrador, secao, funcionalidade, acao)
                            values (@DepartamentoId, @Administrador, @secao, @funcionalidade, @acao) on conflict do nothing"
                        : @"delete from autorizacao where departamento_id = @DepartamentoId and administrador = @Administrador
                              and secao = @secao and funcionalidade = @funcionalidade and acao = @acao",
                        parametros, transacao);
                }

                // Nothing is committed until every item has run, so an exception partway through
                // leaves none of the changes applied.
                transacao.Commit();
            }
        }
    }
}
