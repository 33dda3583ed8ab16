-- Projetos (J11-J17): o projeto com o seu terreno (endereço, cidades, áreas, matrículas e o
-- polígono), os históricos de nome, responsável e status, seguidores e indicações, fases
-- (projetos filhos), centros de custo, passagens entre departamentos e os contatos do projeto.
-- Também as postagens, só com o que a linha do tempo da página do projeto lista.

create table projeto (
    id bigserial primary key,
    nome varchar(200) not null,
    codigo varchar(50),
    status_projeto_id bigint references status_projeto(id),
    produto_id int references produto(id),
    -- null: sem responsável (depois de uma passagem, até o departamento de destino atribuir um)
    usuario_responsavel_id int references usuario(id),
    departamento_id bigint not null references departamento(id),
    projeto_pai_id bigint references projeto(id),
    data_cadastro timestamp not null default now(),
    cep varchar(9),
    logradouro varchar(300),
    numero int,
    complemento varchar(200),
    bairro varchar(200),
    cidade_id int references cidade(id),
    cidade_secundaria_id int references cidade(id),
    matricula_unificada int,
    area_total numeric(14, 2),
    area_poligono numeric(14, 2)
);

create table projeto_matricula (
    id bigserial primary key,
    projeto_id bigint not null references projeto(id) on delete cascade,
    numero varchar(50) not null,
    cartorio varchar(200),
    area numeric(14, 2)
);

create table projeto_coordenada (
    projeto_id bigint not null references projeto(id) on delete cascade,
    ordem int not null,
    latitude numeric(10, 6) not null,
    longitude numeric(10, 6) not null,
    primary key (projeto_id, ordem)
);

-- Históricos: o valor que o projeto passou a ter, quem alterou e quando.
create table projeto_historico_nome (
    id bigserial primary key,
    projeto_id bigint not null references projeto(id) on delete cascade,
    nome varchar(200) not null,
    usuario_id int not null references usuario(id),
    data timestamp not null default now()
);

create table projeto_historico_responsavel (
    id bigserial primary key,
    projeto_id bigint not null references projeto(id) on delete cascade,
    usuario_responsavel_id int references usuario(id),
    usuario_id int not null references usuario(id),
    data timestamp not null default now()
);

create table projeto_historico_status (
    id bigserial primary key,
    projeto_id bigint not null references projeto(id) on delete cascade,
    status_projeto_id bigint references status_projeto(id),
    usuario_id int not null references usuario(id),
    data timestamp not null default now()
);

-- Seguidores: os usuários que favoritaram o projeto.
create table projeto_seguidor (
    projeto_id bigint not null references projeto(id) on delete cascade,
    usuario_id int not null references usuario(id),
    data timestamp not null default now(),
    primary key (projeto_id, usuario_id)
);

create table projeto_indicacao (
    id bigserial primary key,
    projeto_id bigint not null references projeto(id) on delete cascade,
    usuario_id int not null references usuario(id),
    usuario_indicado_id int not null references usuario(id),
    data timestamp not null default now()
);

create table centro_custo (
    id bigserial primary key,
    projeto_id bigint not null references projeto(id) on delete cascade,
    codigo varchar(50) not null,
    ordem int not null default 0,
    data_criacao date,
    codigo_empresa varchar(50),
    razao_social varchar(200),
    cnpj varchar(18),
    contrato_social varchar(200),
    observacoes varchar(2000),
    ativo boolean not null default true,
    usuario_id int not null references usuario(id)
);

create table passagem (
    id bigserial primary key,
    projeto_id bigint not null references projeto(id) on delete cascade,
    departamento_origem_id bigint not null references departamento(id),
    departamento_destino_id bigint not null references departamento(id),
    usuario_id int not null references usuario(id),
    data_inclusao timestamp not null default now(),
    consideracao text not null,
    pendencia text
);

-- Contatos do projeto; principal marca o contato principal (um por projeto).
create table projeto_contato (
    projeto_id bigint not null references projeto(id) on delete cascade,
    contato_id bigint not null references contato(id) on delete cascade,
    principal boolean not null default false,
    primary key (projeto_id, contato_id)
);

-- Postagens: privacidade 1 pública, 3 do departamento (departamento_privacidade_id), 5 dos
-- usuários de postagem_usuario; o autor sempre vê as suas.
create table postagem (
    id bigserial primary key,
    titulo varchar(300),
    conteudo text,
    usuario_id int not null references usuario(id),
    privacidade_id bigint not null references privacidade(id),
    departamento_privacidade_id bigint references departamento(id),
    data_publicacao timestamp not null default now()
);

create table postagem_projeto (
    postagem_id bigint not null references postagem(id) on delete cascade,
    projeto_id bigint not null references projeto(id) on delete cascade,
    principal boolean not null default false,
    primary key (postagem_id, projeto_id)
);

create table postagem_usuario (
    postagem_id bigint not null references postagem(id) on delete cascade,
    usuario_id int not null references usuario(id),
    primary key (postagem_id, usuario_id)
);
