-- Cargas manuais de planilhas (ArquivosManuais): uma tabela por tipo de planilha, com o nome que o
-- TabelaMapper do site dá e as colunas do seu DTO (PlanilhasBI), e o status de cada carga. As linhas
-- de uma carga têm datacarga igual à data_insercao do seu status (o serviço as liga).

create table securitizacoes (idplanilha integer, divisao text, codigocliente text, projetofinanceiro text, securitizadora text, percentausa numeric, percentparceiro numeric, percentsocio numeric, mesbase timestamp, bancoemissor text, usuarioid integer, datacarga timestamp);
create table acaojudicial (idplanilha integer, considerar integer, codigocliente text, tipoacao text, datacitacao timestamp, mesbase timestamp, statusacao text, tipoacao2 text, dataencerramento timestamp, maiorcitacao integer, localizado integer, qtdeacoescliente integer, ordempriorizacao integer, usuarioid integer, datacarga timestamp);
create table actionplan (idplanilha integer, divisao text, unidade text, codigocliente text, projetofinanceiro text, nomeactionplan text, mesinicio text, usuarioid integer, datacarga timestamp);
create table af (idplanilha integer, divisao text, unidade text, codigocliente text, projetofinanceiro text, usuarioid integer, datacarga timestamp);
create table afsemregistro (idplanilha integer, divisao text, unidade text, codigocliente text, projetofinanceiro text, usuarioid integer, datacarga timestamp);
create table bancoemissor (idplanilha integer, divisao text, banco text, dono text, usuarioid integer, datacarga timestamp);
create table cadastroempreendimentos (idplanilha integer, divisao text, empreendimento text, regiao text, tipo text, clustercomercial text, datalancamento timestamp, dataentrega timestamp, entregue text, anotacoes text, usuarioid integer, datacarga timestamp);
create table baseparticipacao (idplanilha integer, ref text, empr text, uec text, numerounidadeeconomica text, prumada text, tipoedificio integer, unidresid integer, unidade text, codigojderi text, metragem numeric, torre integer, nometorre text, gestaoimobiliaria text, permutafinanceira text, edificio text, statusunidade text, fatorapropriacao numeric, participacaosocio numeric, participacaoparceiro numeric, participacaoausa numeric, tipounidadevenda text, usuarioid integer, datacarga timestamp);
create table cpfcnpj (idplanilha integer, codigoclientekna integer, cpfcnpjkna text, nomecliente text, usuarioid integer, datacarga timestamp);
create table dadoscadastrais (idplanilha integer, codigocliente integer, aniversario timestamp, cep text, cidade text, estado text, sexo text, ocupacao text, rendaformal text, renfainformal text, estadocivil text, usuarioid integer, datacarga timestamp);
create table donoscarteira (idplanilha integer, divisao text, unidade text, codigocliente text, projetofinanceiro text, mesbase timestamp, donocarteira text, segmento text, usuarioid integer, datacarga timestamp);
create table garantias (idplanilha integer, divisao text, operacao text, mesbase timestamp, usuarioid integer, datacarga timestamp);
create table irrevogavelirretratavel (idplanilha integer, divisao text, unidade text, codigocliente text, projetofinanceiro text, mesbase timestamp, usuarioid integer, datacarga timestamp);
create table jundiaifixa (idplanilha integer, divisao text, unidade text, usuarioid integer, datacarga timestamp);
create table pedidosdistrato (idplanilha integer, divisao text, unidade text, codigocliente text, projetofinanceiro text, mesbase timestamp, usuarioid integer, datacarga timestamp);
create table percentualvendido (idplanilha integer, divisao text, percentvendido numeric, mesbase timestamp, usuarioid integer, datacarga timestamp);
create table permutaservicos (idplanilha integer, divisao text, unidade text, usuarioid integer, datacarga timestamp);
create table planoconstrutor (idplanilha integer, divisao text, unidade text, codigocliente text, mesbase timestamp, usuarioid integer, datacarga timestamp);
create table renegociacoes (idplanilha integer, divisao text, unidade text, codigocliente text, projetofinanceiro text, mesbase timestamp, qtderenegociacoes integer, ultimarenegociacao text, usuarioid integer, datacarga timestamp);
create table scoreserasa (idplanilha integer, divisao text, unidade text, codigocliente text, projetofinanceiro text, mesbase timestamp, score text, usuarioid integer, datacarga timestamp);
create table statuscobranca (idplanilha integer, divisao text, unidade text, codigocliente text, projetofinanceiro text, mesbase timestamp, statuscobranca text, usuarioid integer, datacarga timestamp);
create table tipolote (idplanilha integer, divisao text, unidade text, tipolote text, usuarioid integer, datacarga timestamp);
create table valorm2 (idplanilha integer, divisao text, valorm2 numeric, mesbase timestamp, usuarioid integer, datacarga timestamp);
create table ztloans (idplanilha integer, docsd text, cliente integer, nomecliente text, marcacao text, empresa text, divisao text, uf text, torre text, unidade text, regiao text, sequencia text, datacalc timestamp, datadistr timestamp, datavenda timestamp, indcorr text, percvendido numeric, percdev numeric, percgaf numeric, pagoba text, pagoba2 text, valorv numeric, valorv2 numeric, valorplan numeric, valorplan2 numeric, valorcont numeric, valorcont2 numeric, valorreve numeric, valorreve2 numeric, totalpago numeric, totalpago2 numeric, valorreti numeric, valorreti2 numeric, valorde numeric, valorde2 numeric, receita numeric, receita2 numeric, valorar numeric, valorar2 numeric, valoracor numeric, valord numeric, pagadorca text, iptu numeric, sitiptu text, condominio numeric, situacao text, formapagamento text, perm text, empreendimento text, torre2 text, apartamento text, aprovacao1 text, aprovacaodt timestamp, aprovacao text, aprovacaodt1 timestamp, feitopor text, status text, sitproc text, datainicio timestamp, valoresve numeric, valoresa numeric, dataiultimapar timestamp, vldistra numeric, docvrev text, revmonet text, motivode text, textom text, datadistrato timestamp, usuarioid integer, datacarga timestamp);

create table arquivo_manual_status (
    id serial primary key,
    id_arquivo integer not null,
    nome_arquivo varchar(260) not null,
    nome_usuario varchar(200) not null,
    data_insercao timestamp not null,
    mes_insercao char(2) not null,
    status boolean not null
);
