using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.PlanilhasBI;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Cargas manuais de planilhas (CSV): as linhas de cada tipo de planilha vão para a tabela do
    /// nome do seu DTO sem "DTO" (os nomes do TabelaMapper do site), e cada carga tem um registro de
    /// status. As linhas de uma carga ficam com DataCarga igual à DataInsercao do seu status: é por
    /// ela que a carga é excluída ou substituída.
    /// </summary>
    public partial class ServicoDocumento
    {
        /// <summary>
        /// Os tipos de planilha pelo id da carga (1 a 24).
        /// </summary>
        private static readonly Type[] Planilhas =
        {
            typeof(SecuritizacoesDTO),
            typeof(AcaoJudicialDTO),
            typeof(ActionPlanDTO),
            typeof(AFDTO),
            typeof(AFSemRegistroDTO),
            typeof(BancoEmissorDTO),
            typeof(CadastroEmpreendimentosDTO),
            typeof(BaseParticipacaoDTO),
            typeof(CpfCnpjDTO),
            typeof(DadosCadastraisDTO),
            typeof(DonosCarteiraDTO),
            typeof(GarantiasDTO),
            typeof(IrrevogavelIrretratavelDTO),
            typeof(JundiaiFixaDTO),
            typeof(PedidosDistratoDTO),
            typeof(PercentualVendidoDTO),
            typeof(PermutaServicosDTO),
            typeof(PlanoConstrutorDTO),
            typeof(RenegociacoesDTO),
            typeof(ScoreSerasaDTO),
            typeof(StatusCobrancaDTO),
            typeof(TipoLoteDTO),
            typeof(ValorM2DTO),
            typeof(ZTloansDTO)
        };

        private const string ColunasStatus =
            "id, id_arquivo as IdArquivo, nome_arquivo as NomeArquivo, nome_usuario as NomeUsuario, data_insercao as DataInsercao, mes_insercao as MesInsercao, status";

        private static string Tabela(Type planilha)
        {
            return planilha.Name.Substring(0, planilha.Name.Length - "DTO".Length);
        }

        /// <summary>
        /// Os status das cargas de um tipo de planilha, inclusive as excluídas, da mais nova à mais antiga.
        /// </summary>
        public IEnumerable<ArquivosManuaisItens> ListarStatus(int idArquivo)
        {
            return Conexao.Query<ArquivosManuaisItens>("select " + ColunasStatus + " from arquivo_manual_status where id_arquivo = @idArquivo order by id desc", new { idArquivo });
        }

        /// <summary>
        /// Registra as cargas e liga a cada uma as linhas da sua planilha que ainda não têm carga.
        /// </summary>
        public void InserirDadosStatus(List<ArquivosManuaisItens> lista)
        {
            foreach (var item in lista)
            {
                var id = Conexao.ExecuteScalar<int>(
                    @"insert into arquivo_manual_status (id_arquivo, nome_arquivo, nome_usuario, data_insercao, mes_insercao, status)
                      values (@IdArquivo, @NomeArquivo, @NomeUsuario, @DataInsercao, @MesInsercao, @Status) returning id", item);
                VincularLinhas(id);
            }
        }

        /// <summary>
        /// Ativa ou desativa a carga; ativada (carga substituída), ela fica com as linhas novas da planilha.
        /// </summary>
        public void AtualizarStatusArquivosManuais(int id, bool status)
        {
            Conexao.Execute("update arquivo_manual_status set status = @status where id = @id", new { id, status });

            if (status)
                VincularLinhas(id);
        }

        /// <summary>
        /// Apaga da tabela da planilha as linhas da carga feita em dataInsercao.
        /// </summary>
        public void DeletarArquivosManuais(string nomeTabela, DateTime dataInsercao)
        {
            var tabela = Planilhas.Select(Tabela).First(t => t == nomeTabela);
            Conexao.Execute("delete from " + tabela + " where datacarga = @dataInsercao", new { dataInsercao });
        }

        /// <summary>
        /// Dá às linhas da planilha da carga que não são de nenhuma carga (DataCarga fora das
        /// DataInsercao das cargas desse tipo) a DataInsercao da carga. Um tipo sem planilha não tem linhas.
        /// </summary>
        private void VincularLinhas(int id)
        {
            var idArquivo = Conexao.ExecuteScalar<int>("select id_arquivo from arquivo_manual_status where id = @id", new { id });
            var planilha = Planilhas.ElementAtOrDefault(idArquivo - 1);

            if (planilha != null)
                Conexao.Execute(string.Format(
                    @"update {0} set datacarga = s.data_insercao from arquivo_manual_status s
                       where s.id = @id and {0}.datacarga not in (select data_insercao from arquivo_manual_status where id_arquivo = s.id_arquivo)",
                    Tabela(planilha)), new { id });
        }

        /// <summary>
        /// Grava uma linha na tabela da sua planilha, uma coluna por propriedade do DTO.
        /// </summary>
        private void Inserir<T>(T linha) where T : LinhaPlanilha
        {
            var colunas = typeof(T).GetProperties().Select(p => p.Name).ToList();
            Conexao.Execute(string.Format("insert into {0} ({1}) values (@{2})", Tabela(typeof(T)), string.Join(", ", colunas), string.Join(", @", colunas)), linha);
        }

        public void InserirlistaSecuritizacoes(SecuritizacoesDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaAcaoJudicial(AcaoJudicialDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaActionPlan(ActionPlanDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaAF(AFDTO item)
        {
            Inserir(item);
        }

        public void InserirAFSemRegistro(AFSemRegistroDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaBancoEmissor(BancoEmissorDTO item)
        {
            Inserir(item);
        }

        public void InserirCadastroEmpreendimentos(CadastroEmpreendimentosDTO item)
        {
            Inserir(item);
        }

        public void InserirBaseParticipacao(BaseParticipacaoDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaCpfCnpj(CpfCnpjDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaDadosCadastrais(DadosCadastraisDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaDonosCarteira(DonosCarteiraDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaGarantias(GarantiasDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaIrrevogavelIrretratavel(IrrevogavelIrretratavelDTO item)
        {
            Inserir(item);
        }

        public void InserirJundiaiFixa(JundiaiFixaDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaPedidosDistrato(PedidosDistratoDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaPercentualVendido(PercentualVendidoDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaPermutaServicos(PermutaServicosDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaPlanoConstrutor(PlanoConstrutorDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaRenegociacoes(RenegociacoesDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaScoreSerasa(ScoreSerasaDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaStatusCobranca(StatusCobrancaDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaTipoLote(TipoLoteDTO item)
        {
            Inserir(item);
        }

        public void InserirlistaValorM2(ValorM2DTO item)
        {
            Inserir(item);
        }

        public void InserirlistaZTloans(ZTloansDTO item)
        {
            Inserir(item);
        }
    }
}
