using System.Collections.Generic;
using System.Linq;
using Lansazo.AlphaBook.Dominio.Permissao;

namespace Lansazo.AlphaBook.Dominio.DTO.Admin.PerfilAcesso
{
    /// <summary>
    /// Uma linha do perfil de acesso: se o perfil (departamento, administrador ou não) pode
    /// executar a ação na funcionalidade da seção.
    /// </summary>
    public class AutorizacaoDTO
    {
        public long DepartamentoId { get; set; }
        public bool Administrador { get; set; }
        public Secao Secao { get; set; }
        public Funcionalidade Funcionalidade { get; set; }
        public Acao Acao { get; set; }
        public bool Permitido { get; set; }

        public static List<Autorizacao> CriarDominio(AutorizacaoDTO[] perfisAcesso)
        {
            return (perfisAcesso ?? new AutorizacaoDTO[0]).Select(p => new Autorizacao
            {
                DepartamentoId = p.DepartamentoId,
                Administrador = p.Administrador,
                Secao = p.Secao,
                Funcionalidade = p.Funcionalidade,
                Acao = p.Acao,
                Permitido = p.Permitido
            }).ToList();
        }
    }

    /// <summary>
    /// Opção de uma lista (seção ou ação) do filtro do perfil de acesso.
    /// </summary>
    public class OpcaoDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
