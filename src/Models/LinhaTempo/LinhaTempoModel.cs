/*
 * Builds the timeline view of one project from the project and user services. Each static factory
 * creates a model and runs CarregarModel, which loads the child-project flag and the edit
 * permission. It then fills EtapasLinhaTempo with its own query: default with a fallback, plain,
 * chronological or by phase. CriarDominio wraps the stages in a domain timeline, and
 * ObterClasseCss maps a stage status to a CSS class, where the chronological tab changes one case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lansazo.AlphaBook.Componentes.Sessao;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Servicos.Contratos;
using Lansazo.AlphaBook.Util;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.LinhaTempo
{
    public class LinhaTempoModel
    {
        public IEnumerable<EtapaLinhaTempo> EtapasLinhaTempo { get; set; }
        public IEnumerable<StatusEtapa> StatusEtapas { get; set; }
        public IEnumerable<PassagemEtapa> PassagensEtapa { get; set; }
        public bool ExibirLinhaTempo { get; set; }
        public bool ProjetoPossuiFilhos { get; set; }
        public bool PodeAlterar { get; set; }
        public string DepartamentoNome { get; set; }
        public bool AbaCronologica { get; set; }
        public bool AbaFases { get; set; }
        public long ProjetoId { get; set; }
        public long? PassagemEtapaId { get; set; }

        /// <summary>
        /// Also loads the department's stage passages. When the project has no timeline stages, it
        /// falls back to the department's stage list, hides the timeline and records the department
        /// name.
        /// </summary>
        public static LinhaTempoModel CriarModel(long projetoId, SessaoUsuario usuario)
        {
            var model = new LinhaTempoModel();
            model.CarregarModel(projetoId, usuario);
            using (var c = new Client<IServicoProjeto>())
            {
                model.PassagensEtapa = c.Proxy.ListarPassagensEtapa(usuario.Departamento);
                model.EtapasLinhaTempo = c.Proxy.ListarEtapasLinhaTempo(projetoId, usuario.Departamento);
                // ExibirLinhaTempo was set to true by CarregarModel, and this fallback turns it
                // back to false.
                if (!model.EtapasLinhaTempo.Any())
                {
                    var listaEtapas = c.Proxy.ListarEtapas(usuario.Departamento);
                    // Each fallback item carries only its Etapa; every other EtapaLinhaTempo field
                    // stays at its default.
                    model.EtapasLinhaTempo = listaEtapas.Select(e => new EtapaLinhaTempo { Etapa = e });
                    model.ExibirLinhaTempo = false;
                    model.DepartamentoNome = usuario.NomeDepartamento;
                }
            }
            return model;
        }

        /// <summary>
        /// Works like CriarModel but loads no passages and has no fallback, so EtapasLinhaTempo may
        /// be empty while ExibirLinhaTempo stays true.
        /// </summary>
        public static LinhaTempoModel CriarModelPadrao(long projetoId, SessaoUsuario usuario)
        {
            var model = new LinhaTempoModel();
            model.CarregarModel(projetoId, usuario);
            using (var c = new Client<IServicoProjeto>())
            {
                model.EtapasLinhaTempo = c.Proxy.ListarEtapasLinhaTempo(projetoId, usuario.Departamento);
            }
            return model;
        }

        public static LinhaTempoModel CriarModelCronologica(long projetoId, SessaoUsuario usuario)
        {
            // AbaCronologica is set here so that ObterClasseCss later shows late completions as
            // plain completions.
            var model = new LinhaTempoModel { AbaCronologica = true };
            model.CarregarModel(projetoId, usuario);
            using (var c = new Client<IServicoProjeto>())
            {
                model.EtapasLinhaTempo = c.Proxy.ListarEtapasLinhaTempoCronologica(projetoId, usuario.Departamento);
            }
            return model;
        }

        public static LinhaTempoModel CriarModelFases(long projetoId, SessaoUsuario usuario, long passagemEtapaId)
        {
            var model = new LinhaTempoModel { AbaFases = true };
            model.CarregarModel(projetoId, usuario);
            using (var c = new Client<IServicoProjeto>())
            {
                model.EtapasLinhaTempo = c.Proxy.ListarEtapasLinhaTempoFases(projetoId, usuario.Departamento);
            }
            return model;
        }

        /// <summary>
        /// Every factory calls this method. usuario.Id must have a value, or .Value throws; edit
        /// permission goes to the project's responsible user or to a user the user service reports
        /// as that user's superior.
        /// </summary>
        private void CarregarModel(long projetoId, SessaoUsuario usuario)
        {
            ExibirLinhaTempo = true;

            Lansazo.AlphaBook.Dominio.DTO.ProjetoDto projeto;
            using (var client = new Client<IServicoProjeto>())
            {
                projeto = client.Proxy.ObterProjeto(projetoId, usuario.Id.Value);
                ProjetoPossuiFilhos = projeto.PossuiProjetosFilhos;
            }

            using (var client = new Client<IServicoUsuario>())
            {
                // Because || short-circuits, the superior check reaches the service only when the
                // user is not the responsible user.
                PodeAlterar = (projeto.UsuarioResponsavelId == usuario.Id.Value) || (client.Proxy.UsuarioEhSuperior(projeto.UsuarioResponsavelId, usuario.Id.Value));
            }

            ProjetoId = projetoId;
        }

        /// <summary>
        /// The project in the result carries only the given id; no other project data is copied.
        /// </summary>
        public Lansazo.AlphaBook.Dominio.LinhaTempo CriarDominio(long projetoId)
        {
            return new Lansazo.AlphaBook.Dominio.LinhaTempo { EtapasLinhaTempo = EtapasLinhaTempo, Projeto = new DadosProjeto { Id = projetoId } };
        }

        /// <summary>
        /// For example, ConcluidaAposPrazo gives "lt-concluido-apos" normally but "lt-concluido" on
        /// the chronological tab; AguardandoAprovacao and AguardandoInicio both give "lt-iniciado";
        /// any unlisted status gives an empty string.
        /// </summary>
        public string ObterClasseCss(StatusEtapa statusEtapa)
        {
            // The id is cast to int to match the enum cases, which are cast the same way.
            var statusId = (int)statusEtapa.Id;
            switch (statusId)
            {
                case (int)StatusEtapaEnum.NaoAplica:
                    return "lt-nao-aplica";
                case (int)StatusEtapaEnum.AguardandoAprovacao:
                case (int)StatusEtapaEnum.AguardandoInicio:
                    return "lt-iniciado";
                case  (int)StatusEtapaEnum.ConcluidaAposPrazo:
                    return AbaCronologica ? "lt-concluido" : "lt-concluido-apos";
                case (int)StatusEtapaEnum.Concluido:
                    return "lt-concluido";
                default: return String.Empty;
            }
        }
    }
}
