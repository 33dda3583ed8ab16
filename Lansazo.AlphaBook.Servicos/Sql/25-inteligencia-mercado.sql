-- Inteligência de mercado: a cidade alvo, os parâmetros de mercado por cidade e as cargas da
-- planilha (a carga validada com suas linhas e erros, até ser efetivada ou cancelada; a última
-- efetivada dá a data e o usuário da última atualização).

alter table cidade add column cidade_alvo boolean not null default false;

create table parametro_mercado (
    cidade_id int primary key references cidade(id) on delete cascade,
    regiao varchar(200),
    populacao numeric,
    taxa_crescimento numeric,
    domicilios_total numeric,
    domicilios_classe_a numeric,
    domicilios_classe_b numeric,
    domicilios_classe_c1 numeric,
    domicilios_classe_c2 numeric,
    domicilios_classe_c3 numeric,
    domicilios_classe_de numeric,
    indice_desenv_municipal numeric,
    indice_violencia_municipal numeric
);

create table carga_mercado (
    id uuid primary key,
    nome_arquivo varchar(260) not null,
    hash varchar(32),
    usuario_id int not null references usuario(id),
    data_envio timestamp not null default now(),
    -- As mensagens de erro das linhas, uma por linha de texto; null quando não há erros.
    erros text,
    usuario_efetivacao_id int references usuario(id),
    data_efetivacao timestamp
);

create table carga_mercado_linha (
    carga_id uuid not null references carga_mercado(id) on delete cascade,
    cidade_alvo boolean not null,
    like parametro_mercado,
    primary key (carga_id, cidade_id),
    foreign key (cidade_id) references cidade(id) on delete cascade
);
