using System;

namespace Lansazo.AlphaBook.Dominio
{
    /// <summary>
    /// Uma etapa na linha do tempo de um projeto (J22).
    /// </summary>
    public class EtapaLinhaTempo
    {
        public Etapa Etapa { get; set; }
        public StatusEtapa StatusEtapa { get; set; }
        public DateTime? DataBaseline { get; set; }
        public DateTime? DataPrevisao { get; set; }
        public DateTime? DataConclusao { get; set; }
    }
}
