/*
 * Holds three plain values for a contact's agenda view: the contact id, an optional project id and
 * a permission flag.
 */
using System.Web;
using Lansazo.AlphaBook.Dominio;

namespace Lansazo.AlphaBook.Models.Contatos
{
    public class ContatoAgendaModel
    {
        public bool PodeCriarCompromisso { get; set; }
        public long ContatoId { get; set; }
        public long? ProjetoId { get; set; }
    }
}
