using System;
using System.Collections.Generic;
using System.IO;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.DTO.Projeto;

namespace Lansazo.AlphaBook.Servicos
{
    /// <summary>
    /// Projetos, parte 2 (J18-J22): contrato, atas, cobrança de documentação, dados financeiros e
    /// linha do tempo. Ainda não feitos.
    /// </summary>
    public partial class ServicoProjeto
    {
        public InformacaoContrato ObterInformacoesContrato(long projetoId)
        {
            throw new NotImplementedException();
        }

        public ParticularidadeAdiantamento[] ListarAdiantamentosContrato(long projetoId)
        {
            throw new NotImplementedException();
        }

        public long SalvarInformacoesContrato(InformacaoContrato informacaoContrato, long projetoId)
        {
            throw new NotImplementedException();
        }

        public AtaReuniao ObterAtaReuniao(long id)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<AtaReuniao> ListarAtasReunioes(long projetoId, int usuarioId, long departamentoId, int pagina, int tamanhoPagina)
        {
            throw new NotImplementedException();
        }

        public void SalvarAtaReuniao(AtaReuniao ataReuniao, long projetoId)
        {
            throw new NotImplementedException();
        }

        public EmailDto ObterInformacoesCobrancaDocumentacao(long projetoId)
        {
            throw new NotImplementedException();
        }

        public int SalvarCobrancaDocumentacao(EmailDto email, long projetoId, int usuarioId)
        {
            throw new NotImplementedException();
        }

        public DadosFinanceirosDto ObterDadosFinanceiros(long projetoId)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Uso> ListarUsos()
        {
            throw new NotImplementedException();
        }

        public long SalvarDadosFinanceiros(DadosFinanceiros dadosFinanceiros)
        {
            throw new NotImplementedException();
        }

        public Stream ObterRelatorioDadosFinanceiros(DadosProjeto projeto, long departamentoId)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<PassagemEtapa> ListarPassagensEtapa(long departamentoId)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Etapa> ListarEtapas(long departamentoId)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<EtapaLinhaTempo> ListarEtapasLinhaTempo(long projetoId, long departamentoId)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<EtapaLinhaTempo> ListarEtapasLinhaTempoCronologica(long projetoId, long departamentoId)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<EtapaLinhaTempo> ListarEtapasLinhaTempoFases(long projetoId, long departamentoId)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<FaseProjetoDto> ListarFasesProjetoEtapa(long projetoId, long etapaId)
        {
            throw new NotImplementedException();
        }

        public EtapaLinhaTempo ObterEtapaLinhaTempo(long projetoId, long etapaId)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<PostagemDto> ListarPostsLinhaTempo(DetalheLinhaTempoDTO detalhe)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<PostagemDto> ListarPostsEtapaLinhaTempo(long projetoId, long etapaId, int usuarioId, long departamentoId)
        {
            throw new NotImplementedException();
        }

        public void SalvarBaseline(LinhaTempo linhaTempo, long departamentoId)
        {
            throw new NotImplementedException();
        }

        public void AtualizarDataPrevisao(EtapaLinhaTempo etapaLinhaTempo, long projetoId, int usuarioId)
        {
            throw new NotImplementedException();
        }
    }
}
