-- Linha do tempo dos projetos (J22) e aprovação da conclusão das etapas (J25).

-- As etapas de cada departamento, na ordem da linha do tempo (a do id): não há cadastro delas
-- no site.
insert into etapa (nome, departamento_id) values
    ('Prospecção', 1), ('Negociação', 1), ('Análise jurídica', 1), ('Assinatura do contrato', 1),
    ('Projeto', 2), ('Aprovação', 2), ('Lançamento', 2), ('Obras', 2), ('Entrega', 2);

-- As partes da linha do tempo, uma por departamento: a linha do tempo do departamento 1 abre na
-- passagem 1 e a dos outros na 2 (ProjetoController.LinhaTempo).
create table passagem_etapa (
    id bigint primary key,
    nome varchar(200) not null,
    departamento_id bigint not null references departamento(id)
);

insert into passagem_etapa (id, nome, departamento_id) values (1, 'Aquisição de Terrenos', 1), (2, 'Incorporação', 2);

-- A etapa na linha do tempo do projeto: o status que as postagens e a aprovação dão a ela, a
-- baseline (gravada uma vez, sem data a etapa não se aplica), a previsão e a conclusão validada.
create table linha_tempo_etapa (
    projeto_id bigint not null references projeto(id) on delete cascade,
    etapa_id bigint not null references etapa(id),
    status_etapa_id bigint not null references status_etapa(id),
    data_baseline date,
    data_previsao date,
    data_conclusao date,
    primary key (projeto_id, etapa_id)
);

-- A aprovação da postagem que conclui uma etapa: null aguarda, true validada, false rejeitada.
alter table postagem
    add column if not exists conclusao_aprovada boolean,
    add column if not exists usuario_aprovacao_id int references usuario(id),
    add column if not exists data_aprovacao timestamp;
