using System;

namespace Lansazo.AlphaBook.Dominio.DTO
{
    /// <summary>
    /// Um material de treinamento como a migração da biblioteca o lista: o nome do arquivo, a
    /// referência na biblioteca, o conteúdo guardado (IdStream; vazio se não há) e o número da
    /// linha na lista.
    /// </summary>
    public class MaterialTreinamentoDto
    {
        public int Id { get; set; }
        public string NomeOriginal { get; set; }
        public string Referencia { get; set; }
        public Guid IdStream { get; set; }
        public long ColIndex { get; set; }
    }
}
