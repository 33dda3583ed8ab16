using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using Dapper;
using Lansazo.AlphaBook.Controllers;
using Lansazo.AlphaBook.Dominio.DTO;
using Lansazo.AlphaBook.Tests.Apoio;
using Xunit;

namespace Lansazo.AlphaBook.Tests
{
    public class ArquivosManuaisTests : Teste
    {
        private const string NaoResponsavel = "Não é possível excluir este documento. O usuário atual não é o responsável pela inserção do mesmo.";

        private static string Unico(string nome)
        {
            return nome + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static ArquivosManuaisController C(string acao)
        {
            return Contexto.Criar<ArquivosManuaisController>(acao, acao == "listarDadosArquivosManuais" ? "GET" : "POST");
        }

        private static ArquivoPostado Csv(string nome, params string[] linhas)
        {
            return new ArquivoPostado(nome, Encoding.UTF8.GetBytes("cabecalho\n" + string.Join("\n", linhas)));
        }

        private static ActionResult Carregar(string tipo, string nome, int mes, params string[] linhas)
        {
            return C("ProcessarArquivoCsv").ProcessarArquivoCsv(Csv(nome, linhas), tipo, 0, new DateTime(2025, mes, 1));
        }

        private static object Json(ActionResult r, string campo)
        {
            return Contexto.Valor(r, campo);
        }

        /// <summary>
        /// O status da carga do arquivo dado, na lista do ano do mês da carga (2025) por tipo de planilha.
        /// </summary>
        private static ArquivosManuaisItens Carga(int tipo, string nome)
        {
            var lista = (List<ArquivosManuaisItens>)((JsonResult)C("listarDadosArquivosManuais").listarDadosArquivosManuais(tipo, "2025")).Data;
            return lista.Single(c => c.NomeArquivo == nome);
        }

        private static long Linhas(string tabela, string divisao)
        {
            using (var banco = new Npgsql.NpgsqlConnection(Contexto.ConnectionString))
                return banco.ExecuteScalar<long>("select count(*) from " + tabela + " where divisao = @divisao", new { divisao });
        }

        // J42: duas cargas da planilha 3 em meses diferentes; a lista do ano mostra cada uma no seu
        // mês; a primeira é substituída por um arquivo de três linhas e depois excluída, e só as
        // linhas dela saem da tabela.
        [Fact]
        public void CargaListaSubstituiExclui()
        {
            var divisao = Unico("Div");
            var outra = Unico("Div");
            var nome = Unico("plano") + ".csv";
            var linha = divisao + ";U;C;P;Plano;2025-05";
            Assert.Equal(true, Json(Carregar("3", nome, 5, linha, linha), "sucesso"));
            Assert.Equal(true, Json(Carregar("3", Unico("plano") + ".csv", 6, outra + ";U;C;P;Plano;2025-06"), "sucesso"));
            var carga = Carga(3, nome);
            Assert.True(carga.Status);
            Assert.Equal("05", carga.MesInsercao);
            Assert.Equal(2, Linhas("actionplan", divisao));

            // Um arquivo que não se lê não substitui a carga: a resposta é o erro, e as linhas ficam.
            Assert.Equal("Formato de arquivo inválido.", Json(C("EditarArquivos").EditarArquivos(Csv("novo.txt", linha), carga.ID, 3), "mensagem"));
            Assert.Equal(2, Linhas("actionplan", divisao));
            // Outra carga do mesmo mês, excluída, não esconde a que está ativa.
            var excluida = Unico("plano") + ".csv";
            Carregar("3", excluida, 5, Unico("Div") + ";U;C;P;Plano;2025-05");
            C("ExcluirArquivos").ExcluirArquivos((int)Contexto.Escalar("select id from arquivo_manual_status where nome_arquivo = '" + excluida + "'"), 3);
            Assert.True(Carga(3, nome).Status);

            var editar = C("EditarArquivos").EditarArquivos(Csv("novo.csv", linha, linha, linha), carga.ID, 3);
            Assert.Equal("Item substituido com sucesso!", Json(editar, "mensagem"));
            Assert.Equal(3, Linhas("actionplan", divisao));

            Assert.Equal("Item excluído com sucesso!", Json(C("ExcluirArquivos").ExcluirArquivos(carga.ID, 3), "mensagem"));
            Assert.Equal(0, Linhas("actionplan", divisao));
            Assert.Equal(1, Linhas("actionplan", outra));
            Assert.Equal(0, Contexto.Escalar("select count(*) from arquivo_manual_status where status and nome_arquivo = '" + nome + "'"));
        }

        // A planilha 1 é lida por ProcessarPlanilha1: as linhas vão para a tabela, e uma linha com erro
        // volta no JSON sem gravar nada.
        [Fact]
        public void Planilha1GravaLinhasOuApontaALinhaComErro()
        {
            var divisao = Unico("Sec");
            var linha = divisao + ";x;C;P;S;1.5;2;3;2025-07-01;B";
            Assert.Equal(true, Json(Carregar("1", Unico("sec") + ".csv", 7, linha, linha), "sucesso"));
            Assert.Equal(2, Linhas("securitizacoes", divisao));

            var errada = Unico("Sec");
            var r = Carregar("1", Unico("sec") + ".csv", 8, errada + ";x;C;P;S;1.5;2;3;2025-07-01;B", errada + ";x;C;P;S;abc");
            Assert.Equal("Problema na linha 2, favor verificar!.", Json(r, "mensagem"));
            Assert.Equal(0, Linhas("securitizacoes", errada));
        }

        // Erros que o código trata: linha incompleta, arquivo que não é .csv, carga de outro usuário
        // (não se exclui nem se substitui) e tipo de planilha sem tabela.
        [Fact]
        public void ErrosDeLinhaFormatoResponsavelETabela()
        {
            var divisao = Unico("Ban");
            Assert.Equal("Problema na linha 2, favor verificar!.", Json(Carregar("6", "b.csv", 9, divisao + ";B;D", divisao + ";B"), "mensagem"));
            Assert.Equal(0, Linhas("bancoemissor", divisao));
            Assert.Equal("Formato de arquivo inválido.", Json(Carregar("6", "b.txt", 9, divisao + ";B;D"), "mensagem"));

            var nome = Unico("banco") + ".csv";
            Carregar("6", nome, 10, divisao + ";B;D");
            Contexto.Sql("update arquivo_manual_status set nome_usuario = 'Outra Pessoa' where nome_arquivo = '" + nome + "'");
            var carga = Carga(6, nome);
            Assert.Equal(NaoResponsavel, Json(C("ExcluirArquivos").ExcluirArquivos(carga.ID, 6), "mensagem"));
            Assert.Equal(NaoResponsavel, Json(C("EditarArquivos").EditarArquivos(Csv("n.csv"), carga.ID, 6), "mensagem"));
            Assert.Equal(1, Linhas("bancoemissor", divisao));

            var semTabela = Unico("tipo") + ".csv";
            Assert.Equal(true, Json(Carregar("25", semTabela, 11, "x"), "sucesso"));
            Assert.Equal("Nenhuma tabela encontrada para o ID: 25", Json(C("ExcluirArquivos").ExcluirArquivos(Carga(25, semTabela).ID, 25), "mensagem"));
        }
    }
}
