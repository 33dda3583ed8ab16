using System.Collections.Generic;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoFaq : ServicoBase, IServicoFaq
    {
        /// <summary>
        /// Perguntas cujo título ou descrição contém o termo (vazio: todas), por título.
        /// </summary>
        public IEnumerable<FaqDto> ListarFaqs(string termo, int pagina, int tamanhoPagina)
        {
            var parametros = new DynamicParameters();
            return Pesquisar(termo, parametros, Paginar(parametros, pagina, tamanhoPagina));
        }

        /// <summary>
        /// As próximas perguntas da pesquisa (uma página do tamanho padrão) depois das ultimaLinha já
        /// mostradas.
        /// </summary>
        public IEnumerable<FaqDto> ListarFaqsFiltros(string termo, long ultimaLinha)
        {
            var parametros = new DynamicParameters(new { ultimaLinha, limite = TamanhoPaginaPadrao });
            return Pesquisar(termo, parametros, " limit @limite offset @ultimaLinha");
        }

        private IEnumerable<FaqDto> Pesquisar(string termo, DynamicParameters parametros, string paginacao)
        {
            parametros.Add("termo", "%" + (termo ?? "").Trim() + "%");

            var sql = "select id, titulo, descricao from faq where (titulo || ' ' || coalesce(descricao, '')) ilike @termo order by titulo, id" +
                      paginacao;

            return Conexao.Query<FaqDto>(sql, parametros);
        }

        public FaqDto ObterFaq(int faqId)
        {
            return Conexao.QuerySingleOrDefault<FaqDto>("select id, titulo, descricao from faq where id = @faqId", new { faqId });
        }

        /// <summary>
        /// Inclui (Id 0, com o usuário e a data) ou altera o título e a descrição da pergunta.
        /// </summary>
        public void Salvar(Faq faq)
        {
            Validar(new[]
            {
                Obrigatorio(faq.Titulo, "Título")
            });

            if (faq.Id == 0)
                Conexao.Execute("insert into faq (titulo, descricao, usuario_id) values (@Titulo, @Descricao, @usuarioId)",
                                new { faq.Titulo, faq.Descricao, usuarioId = faq.Usuario.Id });
            else
                Conexao.Execute("update faq set titulo = @Titulo, descricao = @Descricao where id = @Id", new { faq.Id, faq.Titulo, faq.Descricao });
        }

        public void Excluir(int faqId)
        {
            Conexao.Execute("delete from faq where id = @faqId", new { faqId });
        }
    }
}
