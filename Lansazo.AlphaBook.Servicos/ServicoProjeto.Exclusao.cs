using Dapper;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Desfazer um projeto recém-criado cujos anexos não puderam ser gravados (ArquivoController.Upload).
    /// </summary>
    public partial class ServicoProjeto
    {
        /// <summary>
        /// Apaga os dados do terreno do projeto: endereço, cidades, áreas, matrículas e polígono.
        /// </summary>
        public void ExcluirTerreno(long projetoId)
        {
            Conexao.Execute(
                @"update projeto set cep = null, logradouro = null, numero = null, complemento = null, bairro = null, cidade_id = null,
                         cidade_secundaria_id = null, matricula_unificada = null, area_total = null, area_poligono = null
                   where id = @projetoId;
                  delete from projeto_matricula where projeto_id = @projetoId;
                  delete from projeto_coordenada where projeto_id = @projetoId", new { projetoId });
        }

        /// <summary>
        /// Exclui o projeto com o que depende dele.
        /// </summary>
        public void ExcluirProjeto(long projetoId)
        {
            Conexao.Execute("delete from projeto where id = @projetoId", new { projetoId });
        }
    }
}
