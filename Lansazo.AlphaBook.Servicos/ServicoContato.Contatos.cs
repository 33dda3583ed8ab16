/*
 * Keeps contacts and the data attached to them: the contact record with its phones, project links
 * and confidentiality users, one rating per user with the contact's average, and the posts written
 * about a contact. Reads run one main query and then fill the lists with separate queries. Saves
 * write the contact row first, because the child rows need its id, and then replace its phones and
 * confidentiality users wholesale. MediaAvaliacao and SelectAvaliacao are SQL templates filled
 * with string.Format and shared by ObterContato and the rating reads. Paging and ordering clauses
 * come from Paginar and Ordenar, which also add their values to the same parameter object.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;
using Lansazo.AlphaBook.Dominio.Mensagens;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Cadastro de contatos, avaliações, postagens e projetos do contato (J26-J29).
    /// </summary>
    public partial class ServicoContato
    {
        /// <summary>
        /// SQL for a contact's average rating rounded to two places; {0} is the column holding the
        /// contact id, so callers pass c.id or a.contato_id. With no ratings avg gives null, so the
        /// average is null; notes 3, 4 and 4 give 3.67.
        /// </summary>
        private const string MediaAvaliacao = "(select round(avg(x.nota), 2) from contato_avaliacao x where x.contato_id = {0})";

        /// <summary>
        /// Os tipos de contato são as categorias de contato.
        /// </summary>
        public IEnumerable<Categoria> ListarTiposContato()
        {
            // Contact types are not stored separately: the category list, ordered by name, is
            // returned as is.
            return ListarCategoria();
        }

        public IEnumerable<TipoTelefoneDto> ListarTipoTelefone()
        {
            // The id is aliased to IdTipoTelefone so Dapper maps it onto that DTO property.
            return Conexao.Query<TipoTelefoneDto>("select id as IdTipoTelefone, descricao from tipo_telefone order by id");
        }

        /// <summary>
        /// O contato com telefones, projetos e confidencialidade; a avaliação do usuário e se ele vê
        /// os dados confidenciais: quem cadastrou sempre vê; os outros, conforme a confidencialidade.
        /// </summary>
        public ContatoDto ObterContato(long contatoId, int usuarioId)
        {
            // The creator always sees the confidential data; coalesce turns a null creator match
            // into false so the case decides. Confidencialidade 1 hides the data from everyone
            // else, 2 shows it to users of the chosen department, 3 shows it to users listed in
            // contato_usuario_confidencialidade, and any other value, null included, shows it to
            // all. With level 2 and department 7, a user of department 7 sees it and one of
            // department 8 does not. IdAvaliacao is the viewer's own rating or null; the one-row
            // subquery relies on the (contato_id, usuario_id) key used by AvaliarContato.
            // IdTipoContato is 0 without a category.
            var contato = Conexao.QuerySingleOrDefault<ContatoDto>(
                @"select c.id, c.nome, c.nome as NomeContato, c.empresa as NomeEmpresa, c.email, coalesce(c.categoria_id, 0) as IdTipoContato,
                         cc.nome as NomeTipoContato, cc.nome as Categoria, c.tipo_pessoa as TipoPessoa, c.cpf, c.cnpj, c.creci, c.cep,
                         c.endereco, c.numero, c.complemento, c.bairro, c.observacoes as Observacao, ci.uf_id as Estado, c.uf_id as IdUF,
                         ci.nome as Cidade, c.cidade_id as CidadeId, c.latitude, c.longitude, c.confidencialidade as Confidencialidade,
                         coalesce(c.usuario_criador_id, 0) as IdUsuarioCriador, uc.nome as NomeUsuarioCriador, uc.sobrenome as SobrenomeUsuarioCriador,
                         coalesce(c.departamento_confidencialidade_id, 0) as IdDepartamentoConfidencialidade, d.nome as NomeDepartamentoConfidencialidade,
                         (select a.id from contato_avaliacao a where a.contato_id = c.id and a.usuario_id = @usuarioId) as IdAvaliacao,
                         " + string.Format(MediaAvaliacao, "c.id") + @" as MediaAvaliacao,
                         coalesce(c.usuario_criador_id = @usuarioId, false) or case c.confidencialidade
                             when 1 then false
                             when 2 then exists (select 1 from usuario u where u.id = @usuarioId and u.departamento_id = c.departamento_confidencialidade_id)
                             when 3 then exists (select 1 from contato_usuario_confidencialidade x where x.contato_id = c.id and x.usuario_id = @usuarioId)
                             else true end as PodeVerDadosConfidenciais
                    from contato c
                    left join categoria_contato cc on cc.id = c.categoria_id
                    left join cidade ci on ci.id = c.cidade_id
                    left join usuario uc on uc.id = c.usuario_criador_id
                    left join departamento d on d.id = c.departamento_confidencialidade_id
                   where c.id = @contatoId", new { contatoId, usuarioId });

            // Unknown id: return null before the child queries run.
            if (contato == null)
                return null;

            // Phones come from ListarTelefonesPorContato, ordered by phone id.
            contato.Telefones = ListarTelefonesPorContato(contatoId).ToArray();
            // Only id and name are read, so the other ProjetoDto fields keep their defaults.
            contato.Projetos = Conexao.Query<ProjetoDto>(
                @"select p.id, p.nome from projeto_contato x join projeto p on p.id = x.projeto_id
                   where x.contato_id = @contatoId order by p.nome", new { contatoId });
            // The users granted access under level 3 are loaded whatever the contact's level is.
            contato.UsuariosConfidencialidade = Conexao.Query<UsuarioDto>(
                @"select u.id, u.nome, u.sobrenome from contato_usuario_confidencialidade x join usuario u on u.id = x.usuario_id
                   where x.contato_id = @contatoId order by u.nome", new { contatoId });

            return contato;
        }

        /// <summary>
        /// Insere (Id 0, com o usuário como quem cadastrou) ou altera o contato; troca os telefones
        /// e os usuários da confidencialidade (telefones sem número e usuários sem id, campos vazios
        /// da tela, não entram); com o projeto, associa o contato a ele. Devolve o id.
        /// </summary>
        public long SalvarContato(Contato contato, int usuarioId)
        {
            // Validar gets one message per rule, null meaning the rule passed: a missing name
            // fails, and so does a category that is absent or has id 0. These checks come before
            // the parameters, which dereference Nome and Categoria.
            Validar(new[]
            {
                Obrigatorio(contato.Nome, "Nome"),
                contato.Categoria == null || contato.Categoria.Id == 0 ? string.Format(Comum.DeveSerSelecionado, "Categoria") : null
            });

            // A city with id 0 is the empty choice and is stored as null, but the state still
            // comes from that city's UF; UfId is null only without a city or a UF.
            var cidade = contato.Cidade;
            // Parameter names must match the SQL placeholders, hence @Obervacoes as the property
            // is spelled. usuarioId is used only by the insert, as the creator.
            var parametros = new DynamicParameters(new
            {
                contato.Id, Nome = contato.Nome.Trim(), TipoPessoa = (int)contato.TipoPessoa, contato.CPF, contato.CNPJ, contato.CRECI,
                CategoriaId = contato.Categoria.Id, contato.Empresa, contato.Email, contato.CEP, contato.Endereco, contato.Numero,
                contato.Complemento, contato.Bairro, CidadeId = cidade == null || cidade.Id == 0 ? (int?)null : cidade.Id,
                UfId = cidade == null || cidade.UF == null ? null : cidade.UF.Id, contato.Obervacoes, contato.Latitude, contato.Longitude,
                Confidencialidade = (int)contato.Confidencialidade, usuarioId,
                DepartamentoId = contato.DepartamentoConfidencialidade == null ? (long?)null : contato.DepartamentoConfidencialidade.Id
            });

            var id = contato.Id;
            // Id 0 means a new contact: the insert returns the generated id. The update leaves
            // usuario_criador_id unchanged.
            if (id == 0)
                id = Conexao.ExecuteScalar<long>(
                    @"insert into contato (nome, tipo_pessoa, cpf, cnpj, creci, categoria_id, empresa, email, cep, endereco, numero, complemento,
                                           bairro, cidade_id, uf_id, observacoes, latitude, longitude, confidencialidade,
                                           departamento_confidencialidade_id, usuario_criador_id)
                      values (@Nome, @TipoPessoa, @CPF, @CNPJ, @CRECI, @CategoriaId, @Empresa, @Email, @CEP, @Endereco, @Numero, @Complemento,
                              @Bairro, @CidadeId, @UfId, @Obervacoes, @Latitude, @Longitude, @Confidencialidade, @DepartamentoId, @usuarioId)
                      returning id", parametros);
            else
                Conexao.Execute(
                    @"update contato set nome = @Nome, tipo_pessoa = @TipoPessoa, cpf = @CPF, cnpj = @CNPJ, creci = @CRECI, categoria_id = @CategoriaId,
                             empresa = @Empresa, email = @Email, cep = @CEP, endereco = @Endereco, numero = @Numero, complemento = @Complemento,
                             bairro = @Bairro, cidade_id = @CidadeId, uf_id = @UfId, observacoes = @Obervacoes, latitude = @Latitude,
                             longitude = @Longitude, confidencialidade = @Confidencialidade, departamento_confidencialidade_id = @DepartamentoId
                       where id = @Id", parametros);

            // Phones are replaced, not merged: all rows go and the list is reinserted, so phone
            // ids change on every save.
            Conexao.Execute("delete from contato_telefone where contato_id = @id", new { id });
            // Dapper runs the insert once per element; a null list counts as empty and inserts
            // nothing, and phones with an empty number are skipped.
            Conexao.Execute(
                "insert into contato_telefone (contato_id, tipo_telefone_id, ddd, numero) values (@id, @IdTipoTelefone, @DDD, @Numero)",
                (contato.Telefones ?? new List<Telefone>()).Where(t => !string.IsNullOrEmpty(t.Numero))
                                                           .Select(t => new { id, t.IdTipoTelefone, t.DDD, t.Numero }));

            // Also cleared when the new list is empty, so a save without users removes all earlier
            // grants.
            Conexao.Execute("delete from contato_usuario_confidencialidade where contato_id = @id", new { id });
            // Ids of 0 or below are empty fields and are dropped; on conflict do nothing absorbs a
            // user listed twice.
            Conexao.Execute("insert into contato_usuario_confidencialidade (contato_id, usuario_id) values (@id, @usuario) on conflict do nothing",
                            (contato.UsuariosConfidencialidade ?? new Usuario[0]).Where(u => u.Id > 0).Select(u => new { id, usuario = u.Id }));

            // Only adds this link: links to other projects stay, and an existing link is left as
            // it was.
            if (contato.ProjetoId > 0)
                AssociarProjetos(id, new[] { contato.ProjetoId });

            // The generated id for a new contact, otherwise the id that was passed in.
            return id;
        }

        /// <summary>
        /// O nome de outro contato (não o contatoId) com o CPF ou o CNPJ dado; null se não houver.
        /// </summary>
        public string ObterContatoCpfCnpj(string cpf, string cnpj, long contatoId)
        {
            // An equality test with a null parameter is never true in SQL, so a null CPF checks
            // only the CNPJ and the reverse. With several matches, the one with the lowest id is
            // returned. contatoId 0 excludes nobody, which fits a contact not yet saved.
            return Conexao.QueryFirstOrDefault<string>(
                "select nome from contato where id <> @contatoId and (cpf = @cpf or cnpj = @cnpj) order by id",
                new { cpf, cnpj, contatoId });
        }

        /// <summary>
        /// O nome de outro contato (não o contatoId) com o CRECI dado; null se não houver.
        /// </summary>
        public string ObterContatoCRECI(string creci, long contatoId)
        {
            // A blank CRECI becomes null and so matches no contact; a filled one is trimmed before
            // comparing.
            return Conexao.QueryFirstOrDefault<string>(
                "select nome from contato where id <> @contatoId and creci = @creci order by id",
                new { creci = string.IsNullOrWhiteSpace(creci) ? null : creci.Trim(), contatoId });
        }

        /// <summary>
        /// Head of the rating queries; {0} takes the average fragment, so each row carries the
        /// contact's average. The trailing space lets callers append "where" directly, and a user
        /// without a surname gets the name plus a space.
        /// </summary>
        private const string SelectAvaliacao =
            @"select a.id as AvaliacaoContatoId, a.contato_id as ContatoId, a.nota, a.comentario, a.data, a.usuario_id as UsuarioId,
                     u.nome || ' ' || coalesce(u.sobrenome, '') as NomeUsuario, {0} as MediaAvaliacao
                from contato_avaliacao a
                join usuario u on u.id = a.usuario_id ";

        /// <summary>
        /// Avaliações do contato com o texto no comentário e as notas dadas ("0,4"); ordenacao 0
        /// pela data, 1 pela nota. Sem página, todas.
        /// </summary>
        public IEnumerable<AvaliacaoContatoDto> ListarAvaliacoes(long contatoId, int? ordenacao = null, int? tipo = null, int? pagina = null, string texto = null, string notas = null)
        {
            var parametros = new DynamicParameters(new { contatoId });
            // Added with an explicit DbType so a null text still has a type and the "is null" test
            // turns the filter off.
            parametros.Add("texto", texto, DbType.String);
            // "0,4" becomes [0, 4]; a piece that is not a number makes int.Parse throw
            // FormatException.
            parametros.Add("notas", string.IsNullOrEmpty(notas) ? null : notas.Split(',').Select(int.Parse).ToArray());

            // Casting @notas to int[] lets the server type a null array. Ordenar picks a.data for
            // ordenacao 0 and a.nota for 1. Without a page there is no limit, so every matching
            // rating comes back.
            var sql = string.Format(SelectAvaliacao, string.Format(MediaAvaliacao, "a.contato_id"))
                      + @"where a.contato_id = @contatoId
                            and (@texto is null or a.comentario ilike '%' || @texto || '%')
                            and (cast(@notas as int[]) is null or a.nota = any(cast(@notas as int[])))"
                      + Ordenar(ordenacao, tipo, "a.data", "a.nota")
                      + (pagina.HasValue ? Paginar(parametros, pagina.Value, null) : "");

            // ToList runs the query here and buffers the rows.
            return Conexao.Query<AvaliacaoContatoDto>(sql, parametros).ToList();
        }

        public AvaliacaoContatoDto ObterAvaliacao(long avaliacaoId)
        {
            // Same head and average as the list, for one rating; null when the id does not exist.
            return Conexao.QuerySingleOrDefault<AvaliacaoContatoDto>(
                string.Format(SelectAvaliacao, string.Format(MediaAvaliacao, "a.contato_id")) + "where a.id = @avaliacaoId", new { avaliacaoId });
        }

        /// <summary>
        /// Grava a avaliação do usuário para o contato (cada usuário tem uma: avaliar de novo a altera).
        /// </summary>
        public AvaliacaoContatoDto AvaliarContato(AvaliacaoContatoDto avaliacao, int usuarioId)
        {
            // Notes outside 0 to 4 are rejected with the "must be selected" message: 5 fails, 0
            // passes.
            Validar(new[] { avaliacao.Nota < 0 || avaliacao.Nota > 4 ? string.Format(Comum.DeveSerSelecionado, "Nota") : null });

            // The conflict key (contato_id, usuario_id) turns a second rating by the same user
            // into an update: the note and comment are replaced, the date is reset to now(), and
            // returning gives the existing row's id. The user comes from the argument, not from
            // the DTO.
            var id = Conexao.ExecuteScalar<long>(
                @"insert into contato_avaliacao (contato_id, usuario_id, nota, comentario) values (@ContatoId, @usuarioId, @Nota, @Comentario)
                  on conflict (contato_id, usuario_id) do update set nota = excluded.nota, comentario = excluded.comentario, data = now()
                  returning id", new { avaliacao.ContatoId, usuarioId, avaliacao.Nota, avaliacao.Comentario });

            // Re-read so the result carries the user's name, the date and the new average.
            return ObterAvaliacao(id);
        }

        public void ExcluirAvaliacao(long avaliacaoId, long contatoId)
        {
            // Both ids must match, so a rating that belongs to another contact is not deleted.
            Conexao.Execute("delete from contato_avaliacao where id = @avaliacaoId and contato_id = @contatoId", new { avaliacaoId, contatoId });
        }

        /// <summary>
        /// Postagens sobre o contato que o usuário vê (as suas, as públicas, as do seu departamento
        /// e as dirigidas a ele), da mais nova para a mais antiga; com a página, dez por vez.
        /// </summary>
        public IEnumerable<PostagemDto> CarregarPostContato(int usuarioId, long contatoId, int? pagina, int? tipo, string orderby)
        {
            // Shared with Paginar, which adds the paging values to it.
            var parametros = new DynamicParameters(new { usuarioId, contatoId });

            // Joining usuario v once gives the viewer's department to the filter. A post is shown
            // to its author, to everyone when privacidade is 1, to the viewer's department when it
            // is 3 and matches departamento_privacidade_id, and to the listed users when it is 5;
            // any other value shows it only to the author. Only the principal project link is
            // joined: without one, ProjetoId is 0 and NomeProjeto null. p.id desc breaks ties
            // between equal dates, so pages do not overlap.
            return Conexao.Query<PostagemDto>(
                @"select p.id, p.titulo as TituloPostagem, p.conteudo as Postagem, p.data_publicacao as DataPublicacao,
                         p.usuario_id as UsuarioDonoPostagemId, u.nome || ' ' || coalesce(u.sobrenome, '') as NomeCompleto,
                         d.nome as Departamento, p.privacidade_id as PrivacidadeId, p.contato_id as ContatoId,
                         coalesce(pp.projeto_id, 0) as ProjetoId, pr.nome as NomeProjeto
                    from postagem p
                    join usuario u on u.id = p.usuario_id
                    join departamento d on d.id = u.departamento_id
                    join usuario v on v.id = @usuarioId
                    left join postagem_projeto pp on pp.postagem_id = p.id and pp.principal
                    left join projeto pr on pr.id = pp.projeto_id
                   where p.contato_id = @contatoId
                     and (p.usuario_id = v.id or p.privacidade_id = 1
                          or (p.privacidade_id = 3 and p.departamento_privacidade_id = v.departamento_id)
                          or (p.privacidade_id = 5 and exists (select 1 from postagem_usuario x where x.postagem_id = p.id and x.usuario_id = v.id)))
                   order by p.data_publicacao desc, p.id desc"
                + (pagina.HasValue ? Paginar(parametros, pagina.Value, null) : ""), parametros);
        }

        /// <summary>
        /// Deixa o contato associado exatamente aos projetos dados (nenhum: a nenhum projeto; o id
        /// 0, campo vazio da tela, não conta).
        /// </summary>
        public void SalvarProjetosContato(long contatoId, long[] projetos, int usuarioId)
        {
            // Ids of 0 or below are empty fields and are dropped; a null array means no projects,
            // so every link is removed.
            var novos = (projetos ?? new long[0]).Where(p => p > 0).ToArray();
            var atuais = Conexao.Query<long>("select projeto_id from projeto_contato where contato_id = @contatoId", new { contatoId });

            // Except leaves the links to drop. With current 1, 2, 3 and new 2, 4, projects 1 and 3
            // are removed; an empty list deletes nothing, because any() over an empty array is
            // false.
            DissociarProjetos(contatoId, atuais.Except(novos), false);
            // Then all new ids are inserted: 2 already exists and is skipped by on conflict,
            // keeping its principal flag, and 4 is added.
            AssociarProjetos(contatoId, novos);
        }
    }
}
