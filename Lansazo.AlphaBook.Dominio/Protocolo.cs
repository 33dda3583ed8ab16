using System;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Protocolo de um projeto num órgão (J44): na inclusão leva a primeira postagem, que registra
    /// o seu andamento; pode ter um protocolo pai.
    /// </summary>
    public class Protocolo
    {
        public long Id { get; set; }
        public string NumeroProtocolo { get; set; }
        public DateTime DataAbertura { get; set; }
        public string Orgao { get; set; }
        public string Requerente { get; set; }
        public string Observacoes { get; set; }
        public StatusProtocolo Status { get; set; }
        public Usuario Usuario { get; set; }
        public Postagem Postagem { get; set; }
        public long? ProtocoloPaiId { get; set; }
    }
}
