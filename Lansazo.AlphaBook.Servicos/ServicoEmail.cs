using System.Collections.Generic;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Textos dos e-mails que o portal envia: linhas de referência com ids fixos, que a
    /// administração só altera.
    /// </summary>
    public class ServicoEmail : ServicoBase, IServicoEmail
    {
        /// <summary>
        /// E-mails cujo nome ou assunto contém o termo, ordenados por nome (0) ou assunto (1).
        /// </summary>
        public IEnumerable<EmailDto> ListarEmail(int ordenacao, int tipo, int pagina, string termo)
        {
            var parametros = new DynamicParameters(new { termo = "%" + (termo ?? "").Trim() + "%" });

            var sql = "select id, nome, assunto, descricao from email where (nome || ' ' || assunto) ilike @termo" +
                      Ordenar(ordenacao, tipo, "nome", "assunto") +
                      Paginar(parametros, pagina, null);

            return Conexao.Query<EmailDto>(sql, parametros);
        }

        public EmailDto ObterEmail(long emailId)
        {
            return Conexao.QuerySingleOrDefault<EmailDto>("select id, nome, assunto, descricao from email where id = @emailId", new { emailId });
        }

        /// <summary>
        /// Altera o nome, o assunto e o texto de um e-mail existente.
        /// </summary>
        public void AtualizarEmail(Email email)
        {
            Validar(new[]
            {
                Obrigatorio(email.Nome, "Nome"),
                Obrigatorio(email.Assunto, "Assunto")
            });

            var alterados = Conexao.Execute("update email set nome = @Nome, assunto = @Assunto, descricao = @Descricao where id = @Id",
                                            new { email.Id, email.Nome, email.Assunto, email.Descricao });

            Validar(new[] { alterados == 0 ? string.Format(Comum.NaoEncontrado, "E-mail") : null });
        }

        /// <summary>
        /// Remove o e-mail de cobrança de documentação que não pôde ser enviado (J20).
        /// </summary>
        public void RemoverEmail(int emailId)
        {
            throw new System.NotImplementedException();
        }
    }
}
