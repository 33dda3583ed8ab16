/*
 * View model for a project's meeting minutes. The single-item CriarModel fills the privacy and
 * department choices, loads the project, and works out whether the user may edit. When given an
 * id, it also loads the existing minutes. The paged overload maps one page of minutes into light
 * models for listing. CriarDominio builds the AtaReuniao to save and attaches the privacy
 * department or the chosen users only when creating.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;

namespace Lansazo.AlphaBook.Models.Home
{
    public class AtaReuniaoModel
    {
        public long Id { get; set; }
        public string Titulo { get; set; }
        public string Data { get; set; }
        public IEnumerable<string> Participantes { get; set; }
        public string Conteudo { get; set; }
        public int UsuarioId { get; set; }
        public int PrivacidadeId { get; set; }
        public long DepartamentoPrivacidadeId { get; set; }
        public IEnumerable<int> UsuariosEspecificosIds { get; set; }
        public IEnumerable<string> UsuariosEspecificos { get; set; }
        public long ProjetoId { get; set; }
        public bool PodeAlterar { get; set; }
        /// <summary>
        /// True only for minutes loaded from the service, because new ones keep the default Id of
        /// 0.
        /// </summary>
        public bool Edicao { get { return Id > 0; } }
        public IEnumerable<Privacidade> Privacidades { get; set; }
        public IEnumerable<Departamento> Departamentos { get; set; }

        /// <summary>
        /// The project must be fetched before the permission check, because UsuarioEhSuperior needs
        /// its UsuarioResponsavelId.
        /// </summary>
        public static AtaReuniaoModel CriarModel(long projetoId, int usuarioId, long departamentoUsuarioId, bool administrador, long? id = null)
        {
            var ataReuniaoModel = new AtaReuniaoModel {ProjetoId = projetoId};
            
            using (var cliente = new Client<IServicoTimeline>())
                ataReuniaoModel.Privacidades = cliente.Proxy.ListarPrivacidade();

            using (var cliente = new Client<IServicoDepartamento>())
                ataReuniaoModel.Departamentos = cliente.Proxy.ListarDepartamentos("");

            ProjetoDto projeto;
            using (var cliente = new Client<IServicoProjeto>())
                projeto = cliente.Proxy.ObterProjeto(ataReuniaoModel.ProjetoId, usuarioId);

            bool temPermissao, usuarioEhSuperior;
            using (var cliente = new Client<IServicoUsuario>())
            {
                temPermissao = cliente.Proxy.UsuarioPossuiPermissao(
                    usuarioId, Secao.Projeto, Funcionalidade.Timeline, Acao.Criar, ataReuniaoModel.ProjetoId, null, null, null, null, null);

                usuarioEhSuperior = cliente.Proxy.UsuarioEhSuperior(projeto.UsuarioResponsavelId, usuarioId);

                // Editing needs the Criar permission on the project's Timeline and also one of
                // these: the user is an administrator, is superior to the project's responsible,
                // or is that responsible.
                ataReuniaoModel.PodeAlterar = temPermissao && (administrador || usuarioEhSuperior || projeto.UsuarioResponsavelId == usuarioId);
            }

            // Privacidade.Id must have a value here. DepartamentoPrivacidadeId stays 0 when no
            // department is set, and only the names of the chosen users are loaded, so
            // UsuariosEspecificosIds stays unset.
            if (id.HasValue)
                using (var cliente = new Client<IServicoProjeto>())
                {
                    var ataReuniao = cliente.Proxy.ObterAtaReuniao(id.Value);
                    ataReuniaoModel.Id = ataReuniao.Id;
                    ataReuniaoModel.Titulo = ataReuniao.Titulo;
                    ataReuniaoModel.Data = ataReuniao.Data.ToStringFormat();
                    ataReuniaoModel.Participantes = ataReuniao.Participantes;
                    ataReuniaoModel.PrivacidadeId = ataReuniao.Privacidade.Id.Value;
                    ataReuniaoModel.Conteudo = ataReuniao.Conteudo;
                    if (ataReuniao.DepartamentoPrivacidade != null)
                        ataReuniaoModel.DepartamentoPrivacidadeId = ataReuniao.DepartamentoPrivacidade.Id;

                    if (!ataReuniao.UsuariosEspecificos.IsNullOrEmptyCollection())
                        ataReuniaoModel.UsuariosEspecificos = ataReuniao.UsuariosEspecificos.Select(u => u.Nome);

                }

            return ataReuniaoModel;
        }

        /// <summary>
        /// The page size is fixed at 5. Only the list fields are mapped, so PodeAlterar is false
        /// and the option lists are null. The projection runs lazily, after the client has been
        /// disposed.
        /// </summary>
        public static IEnumerable<AtaReuniaoModel> CriarModel(long projetoId, int usuarioId, long departamentoUsuarioId, int pagina)
        {
            using (var cliente = new Client<IServicoProjeto>())
                return cliente.Proxy.ListarAtasReunioes(projetoId, usuarioId, departamentoUsuarioId, pagina, 5).Select(a => new AtaReuniaoModel
                {
                    Id = a.Id,
                    Titulo = a.Titulo,
                    Data = a.Data.ToStringFormat(),
                    Participantes = a.Participantes,
                    Conteudo = a.Conteudo
                });
        }

        public AtaReuniao CriarDominio(int usuarioId, long departamentoUsuarioId)
        {
            var ataReuniao = new AtaReuniao
            {
                Id = Id,
                Titulo = Titulo,
                Data = Data.ToDateTime(),
                Participantes = Participantes,
                Privacidade = new Privacidade { Id = PrivacidadeId },
                Conteudo = Conteudo,
                Usuario = new Usuario { Id = usuarioId },
            };

            // The department or user restriction is attached only to new minutes (Id 0), so on an
            // edit neither is sent. Users are mapped from UsuariosEspecificosIds, and a null array
            // leaves them null.
            if (Id == 0)
            {
                if (ataReuniao.Privacidade.Id == (int)EPrivacidade.PrivadoDeToda)
                    ataReuniao.DepartamentoPrivacidade = new Departamento { Id = DepartamentoPrivacidadeId };
                else if (ataReuniao.Privacidade.Id == (int)EPrivacidade.UsuariosEspecificos)
                    ataReuniao.UsuariosEspecificos = UsuariosEspecificosIds?.Select(u => new Usuario { Id = u });
            }

            return ataReuniao;
        }

    }
}
