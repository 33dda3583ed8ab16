using System;
using System.Collections.Generic;
using Lansazo.AlphaBook.Dominio;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Servicos.Contratos;

namespace Lansazo.AlphaBook.Servicos
{
    public class ServicoArquivo : ServicoBase, IServicoArquivo
    {
        public IEnumerable<MaterialTreinamento> PesquisarMaterial(int ordenacao, int tipo, int pagina)
        {
            throw new NotImplementedException();
        }

        public void SalvarMaterial(MaterialTreinamento material)
        {
            throw new NotImplementedException();
        }

        public void ExcluirMaterial(int id)
        {
            throw new NotImplementedException();
        }
    }
}
