/*
 * Drives SharepointMigrationController through the Contexto helpers: Index lists a table's rows by
 * key with their Migrado flag, File serves a row's content, ListarArquivosStream lists what was
 * stored in arquivo_stream, and Arquivo serves one stored entry. Rows are created either through
 * AdminController or by raw SQL, and their content is written under the biblioteca folder of the
 * base directory, at the path given by the row's reference. The tests rely on a call to Index
 * being enough to migrate the listed rows, since nothing else runs between the setup and the
 * checks. The database and that folder are shared across tests, so every name comes from
 * Contexto.Unico.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Models.Admin;
using Lansazo.AlphaBook.Models.SharepointMigration;
using Lansazo.AlphaBook.Tests.Apoio;
using Xunit;

namespace Lansazo.AlphaBook.Tests
{
    public class SharepointMigrationTests : Teste
    {
        /// <summary>
        /// Each call builds a new controller prepared for the named action.
        /// </summary>
        private static SharepointMigrationController S(string acao)
        {
            return Contexto.Criar<SharepointMigrationController>(acao);
        }

        /// <summary>
        /// Page 1 with size 100000 is meant to put the whole table on one page. Single throws on
        /// zero or several matches, so each filter must pick one row, which the unique names make
        /// possible.
        /// </summary>
        private static SharepointFilesModel Linha(string tb, Func<SharepointFilesModel, bool> filtro)
        {
            return Contexto.Modelo<List<SharepointFilesModel>>(S("Index").Index(tb, 1, 100000)).Single(filtro);
        }

        /// <summary>
        /// The cast throws if the action returned anything other than a FileStreamResult. Copying
        /// into an array lets Assert.Equal compare the contents byte by byte.
        /// </summary>
        private static byte[] Bytes(ActionResult resultado)
        {
            var saida = new MemoryStream();
            ((FileStreamResult)resultado).FileStream.CopyTo(saida);
            return saida.ToArray();
        }

        // J43: o material enviado pela administração fica na biblioteca; a migração o guarda no
        // banco com o MD5, liga ao material e o serve pela lista dos arquivos guardados.
        [Fact]
        public void MaterialDaBibliotecaMigraEServido()
        {
            // Any spaces are replaced so the name works as a file name and inside a reference.
            var nome = Contexto.Unico("treino").Replace(' ', '-') + ".pdf";
            // The content is the name's own UTF-8 bytes, so it differs on every run and can be
            // checked byte by byte.
            var bytes = Encoding.UTF8.GetBytes(nome);
            // The save must report true under "Salvou" before the library row is looked up.
            Assert.True((bool)Contexto.Valor(Contexto.Criar<AdminController>("SalvarMaterial", "POST").SalvarMaterial(
                new MaterialTreinamentoModel { Titulo = nome, file = new ArquivoPostado(nome, bytes) }), "Salvou"));

            var linha = Linha("material-treinamento", l => l.Name == nome);
            Assert.True(linha.Migrado);
            Assert.StartsWith("/MaterialTreinamento/", linha.Reference);
            Assert.Equal(bytes, Bytes(S("File").File("material-treinamento", linha.Id)));

            var lista = Contexto.Modelo<IEnumerable<ImageStreamFileMigracaoDto>>(S("ListarArquivosStream").ListarArquivosStream(1, 100000));
            var guardado = lista.Single(a => a.ImagemOriginalNome == nome);
            Assert.Equal("TB_MaterialTreinamento", guardado.Tabela);
            // Links the material row to the stored entry: its arquivo_stream_id must equal the
            // listed ImagemId.
            Assert.Equal(1, Contexto.Escalar(string.Format("select count(*) from material_treinamento where id = {0} and arquivo_stream_id = '{1}'", linha.Id, guardado.ImagemId)));
            Assert.Equal(Util.SharepointMigrationCriptoUtil.GetHashMd5(bytes), guardado.Hash);
            Assert.Equal(bytes, Bytes(S("Arquivo").Arquivo(guardado.ImagemId)));

            // Já migrado, a linha continua marcada sem guardar de novo.
            var total = Contexto.Escalar("select count(*) from arquivo_stream");
            Assert.True(Linha("material-treinamento", l => l.Name == nome).Migrado);
            Assert.Equal(total, Contexto.Escalar("select count(*) from arquivo_stream"));
        }

        // J43: arquivos, versões, arquivos de e-mail e fotos de perfil que têm só a referência (o
        // site guarda o conteúdo no banco ao enviar; aqui o SQL faz o registro sem ele) recebem o
        // arquivo da biblioteca; sem o arquivo na biblioteca, o registro fica sem migrar.
        [Fact]
        public void CadaTabelaMigraPelaReferencia()
        {
            var nome = Contexto.Unico("doc").Replace(' ', '-') + ".txt";
            // The reference maps to biblioteca/PRJ1/name, where the next lines write the file;
            // ausente points to a path with no file.
            var referencia = "/PRJ1/" + nome;
            var ausente = "/PRJ1/ausente-" + nome;
            var bytes = Encoding.UTF8.GetBytes(nome);
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "biblioteca", "PRJ1"));
            File.WriteAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "biblioteca", "PRJ1", nome), bytes);

            // Creates two arquivo rows, one with each reference, then a history row, an e-mail
            // attachment and a user photo for the reference that has a file. The CTE inserts the
            // e-mail and feeds its id to the attachment. The min over the cross join yields one
            // user row but needs at least one cargo and one departamento.
            Contexto.Sql(string.Format(
                @"insert into arquivo (nome_original, referencia) values ('{0}', '{1}'), ('{0}', '{2}');
                  insert into historico_arquivo (arquivo_id, nome_arquivo, referencia) select id, '{0}', '{1}' from arquivo where referencia = '{1}';
                  with e as (insert into email_enviado (destinatario, assunto) values ('a@b.c', '{0}') returning id)
                  insert into email_arquivo (email_enviado_id, nome, referencia) select id, '{0}', '{1}' from e;
                  insert into usuario (login, nome, cargo_id, departamento_id, foto_perfil_referencia, foto_perfil_original)
                  select '{0}', 'Foto', min(c.id), min(d.id), '{1}', '{0}' from cargo c, departamento d", nome, referencia, ausente));

            // tb is the key Index and File take, tabela and coluna locate the link to
            // arquivo_stream, and nomeStream is the label expected in arquivo_stream.tabela.
            var tabelas = new[]
            {
                new { tb = "arquivos", tabela = "arquivo", coluna = "arquivo_stream_id", nomeStream = "TB_Arquivos" },
                new { tb = "historico-arquivos", tabela = "historico_arquivo", coluna = "arquivo_stream_id", nomeStream = "TB_HistoricoArquivo" },
                new { tb = "link-email", tabela = "email_arquivo", coluna = "arquivo_stream_id", nomeStream = "TB_LinkEmail" },
                new { tb = "usuarios", tabela = "usuario", coluna = "foto_perfil_stream_id", nomeStream = "TB_Usuario" }
            };

            foreach (var t in tabelas)
            {
                var linha = Linha(t.tb, l => l.Reference == referencia);
                Assert.True(linha.Migrado, t.tb);
                // A single query proves four things: the row points to a stored entry, the entry
                // carries this table's label, its hash equals PostgreSQL's md5 of the content, and
                // the content is the name's bytes.
                Assert.Equal(1, Contexto.Escalar(string.Format(
                    "select count(*) from {0} r join arquivo_stream s on s.id = r.{1} where r.id = {2} and s.tabela = '{3}' and s.hash = md5(s.conteudo) and s.conteudo = '{4}'::bytea",
                    t.tabela, t.coluna, linha.Id, t.nomeStream, nome)));
                Assert.Equal(bytes, Bytes(S("File").File(t.tb, linha.Id)));
            }

            Assert.False(Linha("arquivos", l => l.Reference == ausente).Migrado);
            // count of the column counts only non-null values, so 0 means the row with no file in
            // the library got no stream id.
            Assert.Equal(0, Contexto.Escalar("select count(arquivo_stream_id) from arquivo where referencia = '" + ausente + "'"));
        }

        // J43: um nome sem extensão (ou a foto sem nome) não derruba a lista de nenhuma tabela, e
        // a foto de nome sem extensão migra.
        [Fact]
        public void NomeSemExtensaoNaLista()
        {
            var nome = Contexto.Unico("leiame").Replace(' ', '-');
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "biblioteca", "PRJ1"));
            File.WriteAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "biblioteca", "PRJ1", nome), new byte[] { 7 });
            // Every table gets a row whose reference ends in the extensionless name. The final
            // insert joins the values list and groups by x, which yields two users: one with the
            // name as the original photo name, and one with the suffix -sem-nome whose CASE has no
            // ELSE, leaving that column null.
            Contexto.Sql(string.Format(
                @"insert into arquivo (nome_original, referencia) values ('{0}', '/PRJ1/{0}');
                  insert into historico_arquivo (arquivo_id, nome_arquivo, referencia) select id, '{0}', '/PRJ1/{0}' from arquivo where nome_original = '{0}';
                  with e as (insert into email_enviado (destinatario, assunto) values ('a@b.c', '{0}') returning id)
                  insert into email_arquivo (email_enviado_id, nome, referencia) select id, '{0}', '/PRJ1/{0}' from e;
                  insert into material_treinamento (titulo, usuario_id, nome_arquivo, referencia) values ('{0}', 1, '{0}', '/PRJ1/{0}');
                  insert into usuario (login, nome, cargo_id, departamento_id, foto_perfil_referencia, foto_perfil_original)
                  select '{0}' || x, 'Foto', min(c.id), min(d.id), '/PRJ1/{0}' || x, case x when '' then '{0}' end from cargo c, departamento d, (values (''), ('-sem-nome')) v(x) group by x", nome));

            // EndsWith leaves out the -sem-nome user, and ?? "" keeps rows with a null Reference
            // from throwing during the filter.
            foreach (var tb in new[] { "arquivos", "historico-arquivos", "link-email", "material-treinamento", "usuarios" })
                Assert.Equal("", Linha(tb, l => (l.Reference ?? "").EndsWith("/PRJ1/" + nome)).Extensao);
            Assert.True(Linha("usuarios", l => l.Reference == "/PRJ1/" + nome).Migrado);
            // No file was written for this reference, so the check covers only the empty
            // extension, not migration.
            Assert.Equal("", Linha("usuarios", l => l.Reference == "/PRJ1/" + nome + "-sem-nome").Extensao);
        }

        // Um registro que não existe não fica com arquivo guardado: a gravação é desfeita.
        [Fact]
        public void RegistroInexistenteNaoGuardaArquivo()
        {
            var nome = Contexto.Unico("orfao").Replace(' ', '-') + ".txt";
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "biblioteca", "PRJ1"));
            File.WriteAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "biblioteca", "PRJ1", nome), new byte[] { 7 });

            // long.MaxValue serves as an id that no arquivo row has, so SaveFile has no record to
            // link and must return false.
            Assert.False(new Util.SharepointMigrationUtil().SaveFile("/PRJ1/" + nome, nome, ".txt", long.MaxValue, Util.SharepointMigrationUtil.tabelas.arquivos, 1));
            // Searching by the unique original name confirms that the content read from the
            // library was not left in arquivo_stream.
            Assert.Equal(0, Contexto.Escalar("select count(*) from arquivo_stream where nome_original = '" + nome + "'"));
        }
    }
}
