using Lansazo.AlphaBook.Dominio.DTO;
using System.Web;

namespace Lansazo.AlphaBook.Models.Home
{
    /// <summary>
    /// Holds only the e-mail to send about a project status.
    /// </summary>
    public class StatusProjetoModel
    {
        public EmailDto Email { get; set; }
    }
}
