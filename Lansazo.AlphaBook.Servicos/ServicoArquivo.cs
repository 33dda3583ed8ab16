using System;
using System.Collections.Generic;
using System.IO;
using Dapper;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Mensagens;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Arquivos da biblioteca de documentos (PastaBiblioteca, no lugar do SharePoint): o material
    /// de treinamento fica na biblioteca MaterialTreinamento, com o nome original e a referência
    /// do arquivo na biblioteca gravados no banco.
    /// </summary>
    public partial class ServicoArquivo : ServicoBase, IServicoArquivo
    {
        internal const string BibliotecaMaterial = "MaterialTreinamento";

        /// <summary>
        /// Materiais ordenados por título (0), nome do arquivo (1) ou data (2).
        /// </summary>
        public IEnumerable<MaterialTreinamento> PesquisarMaterial(int ordenacao, int tipo, int pagina)
        {
            var parametros = new DynamicParameters(new { biblioteca = BibliotecaMaterial });

            var sql =
                @"select m.id, m.titulo, m.usuario_id as UsuarioId,
                         m.nome_arquivo as Nome, @biblioteca as NomeBiblioteca, m.data_criacao as DataCriacao, m.usuario_id as UsuarioUpload
                    from material_treinamento m" +
                Ordenar(ordenacao, tipo, "m.titulo", "m.nome_arquivo", "m.data_criacao") +
                Paginar(parametros, pagina, null);

            return Conexao.Query<MaterialTreinamento, Arquivo, MaterialTreinamento>(sql, (material, arquivo) =>
            {
                material.Arquivo = arquivo;
                return material;
            }, parametros, splitOn: "Nome");
        }

        /// <summary>
        /// Grava o arquivo na biblioteca com uma referência nova (Guid e a extensão do original) e
        /// inclui o material; título e arquivo são obrigatórios.
        /// </summary>
        public void SalvarMaterial(MaterialTreinamento material)
        {
            var arquivo = material.Arquivo;

            Validar(new[]
            {
                Obrigatorio(material.Titulo, "Título"),
                arquivo == null || arquivo.Conteudo == null || string.IsNullOrEmpty(arquivo.Nome) ? string.Format(Comum.DeveSerSelecionado, "Arquivo") : null
            });

            var referencia = Guid.NewGuid().ToString("N") + Path.GetExtension(arquivo.Nome);
            var pasta = Path.Combine(PastaBiblioteca, arquivo.NomeBiblioteca);

            using (var transacao = Conexao.BeginTransaction())
            {
                Conexao.Execute(
                    @"insert into material_treinamento (titulo, usuario_id, nome_arquivo, referencia, data_criacao)
                      values (@Titulo, @UsuarioId, @nome, @referencia, @DataCriacao)",
                    new { material.Titulo, material.UsuarioId, nome = arquivo.Nome, referencia, arquivo.DataCriacao }, transacao);

                Directory.CreateDirectory(pasta);
                File.WriteAllBytes(Path.Combine(pasta, referencia), arquivo.Conteudo);

                transacao.Commit();
            }
        }

        /// <summary>
        /// Exclui o material e o arquivo dele na biblioteca.
        /// </summary>
        public void ExcluirMaterial(int id)
        {
            var referencia = Conexao.QuerySingleOrDefault<string>("delete from material_treinamento where id = @id returning referencia", new { id });

            if (referencia != null)
                File.Delete(Path.Combine(PastaBiblioteca, BibliotecaMaterial, referencia));
        }

        /// <summary>
        /// O arquivo guardado no banco com esse id; null se não há.
        /// </summary>
        public ImageStreamFileMigracaoDto ObterArquivosStreamMigracao(Guid idArquivo)
        {
            return Conexao.QueryFirstOrDefault<ImageStreamFileMigracaoDto>(
                @"select id as ImagemId, nome_original as ImagemOriginalNome, extensao as ImagemExtensao, conteudo as ArquivoBytes,
                         hash, tabela, coalesce(usuario_id, 0) as IdUsuario, true as SaveResult
                    from arquivo_stream where id = @idArquivo", new { idArquivo });
        }
    }
}
