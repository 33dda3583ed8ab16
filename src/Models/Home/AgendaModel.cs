/*
 * View model for a calendar appointment that carries data both ways between the web form and the
 * service layer. The constructor fills the state and status dropdowns, so every instance,
 * including those built by the static factories, calls the location service. PreencherModel turns
 * a CompromissoDto into display strings, a status label and an edit flag. CriaDominio goes the
 * other way: it joins the date and time strings back into a Compromisso and gets the reminder time
 * from ConfigurarLembrete.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Dominio.Localizacao;
using Lansazo.AlphaBook.Servicos.Contratos;
using Resource.Services;


namespace Lansazo.AlphaBook.Models.Home
{
    public class AgendaModel
    {
        public int Id { get; set; }
        public string DataInicio { get; set; }
        public string DataTermino { get; set; }
        public string HoraInicio { get; set; }
        public string HoraTermino { get; set; }
        public string Assunto { get; set; }
        public string Cidade { get; set; }
        public int? CidadeId { get; set; }
        public string Uf { get; set; }
        public string ComentariosGerais { get; set; }
        public Lembrete Lembrete { get; set; }
        public bool DiaTodo { get; set; }
        public bool Concluido { get; set; }
        public long ProjetoId { get; set; }
        public long StatusProjetoId { get; set; }
        public string NomeProjeto { get; set; }
        public string ExchangeId { get; set; }
        public int? UsuarioResponsavelId { get; set; }
        public int UsuarioDonoId { get; set; }
        public string UsuarioResponsavelNome { get; set; }
        public string UsuarioDonoNome { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Set only by the constructor, and each item uses the state's Id as both its text and its
        /// value.
        /// </summary>
        public IEnumerable<SelectListItem> ListaUf { get; private set; }
        public IEnumerable<SelectListItem> ListaStatus { get; private set; }
        public long? ContatoId { get; set; }
        public StatusCompromisso StatusCompromisso { get; set; }
        public string Logradouro { get; set; }
        public int? Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string Cep { get; set; }
        public Boolean PodeAlterar { get; set; }
        public bool Contato { get; set; }
        public bool? HomeProjeto { get; set; }
        public string ItensConvidados { get; set; }
        /// <summary>
        /// CriaDominio casts each id to int for a Usuario, and a null or empty array gives a
        /// Compromisso with Convidados set to null.
        /// </summary>
        public long[] ConvidadosIds { get; set; }

        /// <summary>
        /// Utilizado como um mero parâmetro para a página Razor.
        /// Deve ser utilizado EXCLUVIAMENTE para usuários saberem quem foram convidados para o compromisso durante uma edição.
        /// Se ele for nulo, quer dizer que o usuário não preencheu os dados para a edição do compromisso.
        /// Se ele possuir 0 itens é pq o usuário tirou os dados dos convidados da tela.
        /// </summary>
        public string[] ConvidadosNomes { get; set; }

        /// <summary>
        /// ListarUf is called before the client is disposed, but the Select projection to
        /// SelectListItem is deferred until the list is enumerated.
        /// </summary>
        public AgendaModel()
        {
            using (var client = new Client<IServicoLocalizacao>())
                ListaUf = client.Proxy.ListarUf().Select(t => new SelectListItem
                {
                    Text = t.Id,
                    Value = t.Id,
                });

            // The value is the enum member's name, so a posted choice binds back to
            // StatusCompromisso by name, while the text is its description.
            ListaStatus = Enum.GetValues(typeof(StatusCompromisso)).Cast<StatusCompromisso>().Select(value => new SelectListItem()
                {
                    Text = value.GetDescription(),
                    Value = value.ToString()
                });
        }

        /// <summary>
        /// The contact is built only when ContatoId has a value, and it is always typed as
        /// TipoPessoa.F with PublicoSomenteParaMim. Dates are set after the initializer because
        /// each depends on a validity check of its string.
        /// </summary>
        public Compromisso CriaDominio(int usuarioId, string usuarioEmail)
        {
            var result = new Compromisso
            {
                Id = Id,
                Assunto = Assunto,
                Local = Cidade,
                Mensagem = ComentariosGerais,
                Usuario = new Usuario { Id = usuarioId, Email = usuarioEmail },
                Status = StatusCompromisso,
                Lembrete = Lembrete,
                DiaTodo = DiaTodo,
                IdExchange = ExchangeId,
                Bairro = Bairro,
                Cep = Cep,
                CidadeId = CidadeId,
                Complemento = Complemento,
                Concluido = Concluido,
                Logradouro = Logradouro,
                Numero = Numero,
                Uf = Uf,
                DataLembrete = ConfigurarLembrete(),
                Contato = ContatoId != null ? new Contato
                {
                    Id = ContatoId.Value,
                    //Contatos diretos do usuário
                    TipoPessoa = TipoPessoa.F,
                    Confidencialidade = ConfidencialidadeContato.PublicoSomenteParaMim
                } : null,
                Convidados = ConvidadosIds != null && ConvidadosIds.Count() > 0 ? ConvidadosIds.Select(x => new Usuario { Id = (int)x }) : null,
            };

            // When DataInicio is not a valid date string, result.DataInicio is left unassigned
            // here.
            if (DataInicio.IsValidDateTime())
            {
                // The date and time strings are joined with one space, for example the date string
                // followed by " 14:30", and the result is parsed as a whole.
                result.DataInicio = (DataInicio + " " + HoraInicio).ToDateTime();
                // SpecifyKind only tags the value as local time and leaves the clock reading
                // unchanged.
                result.DataInicio = DateTime.SpecifyKind(result.DataInicio, DateTimeKind.Local);
            }

            if (DataTermino.IsValidDateTime())
            {
                result.DataTermino = (DataTermino + " " + HoraTermino).ToDateTime();
                result.DataTermino = DateTime.SpecifyKind(result.DataTermino, DateTimeKind.Local);

                // An all-day appointment ends 24 hours after the parsed end, so an end at 00:00
                // moves to 00:00 of the next day.
                if (DiaTodo)
                    result.DataTermino = result.DataTermino.AddHours(24);
            }

            return result;
        }

        /// <summary>
        /// This overload passes null for idResponsavelProjeto and idUsuarioLogado, so PodeAlterar
        /// is false for every item. Because it uses yield return, each DTO is mapped, and its
        /// constructor service call made, only when the result is enumerated, and again on every
        /// new enumeration.
        /// </summary>
        public static IEnumerable<AgendaModel> PreencherModel(IEnumerable<CompromissoDto> compromissos, int usuarioId, bool? homeProjeto = null)
        {
            foreach (CompromissoDto compromisso in compromissos)
                yield return PreencherModel(compromisso, usuarioId, null, null, homeProjeto);
        }

        public static AgendaModel PreencherModel(CompromissoDto compromisso, int usuarioId, int? idResponsavelProjeto = null, int? idUsuarioLogado = null, bool? homeProjeto = null)
        {
            // The status is chosen in order: "Concluído" if the appointment is concluded, else
            // "Pendente" if DateTime.Now is past DataTermino, else "Agendado". For example, an
            // open appointment that ended an hour ago shows "Pendente". ConvidadosNomes stays null
            // when there are no guests.
            var result = new AgendaModel
            {
                Id = compromisso.Id,
                Status = compromisso.Concluido ? "Concluído" :
                        (DateTime.Now > compromisso.DataTermino ? "Pendente" : "Agendado"),
                Assunto = compromisso.Assunto,
                DataInicio = compromisso.DataInicio.ToString("dd/MM/yyyy"),
                DataTermino = compromisso.DataTermino.ToString("dd/MM/yyyy"),
                Cidade = compromisso.Cidade,
                Uf = compromisso.Uf,
                ComentariosGerais = compromisso.ComentariosGerais,
                DiaTodo = compromisso.DiaTodo,
                ProjetoId = compromisso.ProjetoId,
                NomeProjeto = compromisso.NomeProjeto,
                ExchangeId = compromisso.IdExchange,
                UsuarioResponsavelId = compromisso.ResponsavelId,
                UsuarioResponsavelNome = compromisso.NomeResponsavel,
                StatusProjetoId = compromisso.StatusProjetoId,
                ContatoId = compromisso.ContatoId,
                Contato = compromisso.ContatoId.HasValue,
                Bairro = compromisso.Bairro,
                Cep = compromisso.Cep,
                Complemento = compromisso.Complemento,
                Concluido = compromisso.Concluido,
                Logradouro = compromisso.Logradouro,
                Numero = compromisso.Numero,
                UsuarioDonoId = compromisso.UsuarioAutorId,
                UsuarioDonoNome = compromisso.NomeResponsavel,
                CidadeId = compromisso.CidadeId,
                Lembrete = (Lembrete)compromisso.Lembrete,
                HomeProjeto = homeProjeto,
                ItensConvidados = ToJsonExtension.ToJson(compromisso.Convidados),
                ConvidadosNomes = compromisso.Convidados.HasItems() ? compromisso.Convidados.Select(c => c.NomeCompleto).ToArray() : null
            };

            // With pt-br, "t" gives the short time and "ddd" the abbreviated weekday, which is
            // upper-cased, so a Monday start at 14:30 becomes "14:30 SEG".
            var culture = new CultureInfo("pt-br");
            result.HoraInicio = String.Format("{0} {1}", compromisso.DataInicio.ToString("t", culture), compromisso.DataInicio.ToString("ddd", culture).ToUpper());
            result.HoraTermino = String.Format("{0} {1}", compromisso.DataTermino.ToString("t", culture), compromisso.DataTermino.ToString("ddd", culture).ToUpper());

            // When idResponsavelProjeto has a value, idUsuarioLogado must have one too, or reading
            // its Value throws. Editing is then allowed if the logged-in user is the project's
            // responsible or the appointment's responsible.
            if (idResponsavelProjeto.HasValue)
                result.PodeAlterar = ((idResponsavelProjeto.Value == idUsuarioLogado.Value) || (compromisso.ResponsavelId == idUsuarioLogado.Value));
            else
                result.PodeAlterar = false;

            return result;
        }

        /// <summary>
        /// It returns null when no reminder is chosen. Otherwise it takes the start date and time
        /// strings, not the dates parsed in CriaDominio, and subtracts the enum's integer value in
        /// minutes: a value of 15 with a 14:30 start gives 14:15.
        /// </summary>
        public DateTime? ConfigurarLembrete()
        {
            if (Lembrete != AlphaBook.Dominio.Lembrete.None)
                return (DataInicio + " " + HoraInicio).ToDateTime().AddMinutes(0 - (int)Lembrete);

            return null;
        }
    }
}
