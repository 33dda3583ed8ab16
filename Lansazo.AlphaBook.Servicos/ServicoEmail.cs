using System.Collections.Generic;
using System.Data;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Textos dos e-mails que o portal envia: linhas de referência com ids fixos, que a
    /// administração só altera; e os e-mails enviados, guardados como o código os entrega.
    /// </summary>
    public partial class ServicoEmail : ServicoBase, IServicoEmail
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
            Conexao.Execute("delete from email_enviado where id = @emailId", new { emailId });
        }

        /// <summary>
        /// O texto do e-mail do tipo dado (o id do texto), com o indicador de envio; quem chama
        /// preenche os valores do texto. Os demais ids dizem a que o e-mail se refere e não mudam o
        /// texto.
        /// </summary>
        public EmailDto ObterInformacoesEmail(int tipoEmail, long idProjeto, int idUsuario, long? idPostagem = null, long? idCompromisso = null,
                                              long? idUsuarioAnterior = null, long? idUsuarioNovo = null, long? idArquivo = null)
        {
            var email = Conexao.QuerySingleOrDefault<EmailDto>("select id, nome, assunto, descricao, ativo from email where id = @tipoEmail",
                                                               new { tipoEmail });

            Validar(new[] { email == null ? string.Format(Comum.NaoEncontrado, "E-mail") : null });

            email.IdProjeto = idProjeto;
            return email;
        }

        public void SalvarEmail(string destinatario, string assunto, string descricao)
        {
            Gravar(Conexao, destinatario, assunto, descricao, null, null);
        }

        /// <summary>
        /// Guarda o e-mail a enviar (destinatário e assunto obrigatórios) e devolve o id dele.
        /// </summary>
        internal static int Gravar(IDbConnection conexao, string destinatario, string assunto, string descricao, long? projetoId, int? usuarioId)
        {
            Validar(new[]
            {
                Obrigatorio(destinatario, "Destinatário"),
                Obrigatorio(assunto, "Assunto")
            });

            return conexao.ExecuteScalar<int>(
                @"insert into email_enviado (destinatario, assunto, descricao, projeto_id, usuario_id)
                  values (@destinatario, @assunto, @descricao, @projetoId, @usuarioId) returning id",
                new { destinatario = destinatario.Trim(), assunto, descricao, projetoId, usuarioId });
        }
    }
}
