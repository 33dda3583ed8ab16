-- Postagens (J32-J35): o que a postagem guarda além do que a linha do tempo do projeto já lista
-- (13-projetos.sql), as curtidas, os anexos como a lista de anexos os mostra e as etapas da
-- linha do tempo que uma postagem pode marcar.

-- Etapas da linha do tempo, por departamento (não há cadastro delas no site).
create table etapa (
    id bigserial primary key,
    nome varchar(200) not null,
    departamento_id bigint not null references departamento(id)
);

-- Status de uma etapa, pelos códigos que o código nomeia (PostagemModel, StatusEtapaEnum).
create table status_etapa (
    id bigint primary key,
    nome varchar(100) not null
);

insert into status_etapa (id, nome) values
    (1, 'Não se aplica'), (2, 'Normal'), (3, 'Aguardando início'), (4, 'Aguardando aprovação'),
    (5, 'Concluída após o prazo'), (6, 'Concluída');

alter table postagem add column if not exists contato_id bigint references contato(id);

-- marco: a postagem é um marco da linha do tempo; tipo: TipoPostagem (null numa postagem
-- comum); protocolo_id: o protocolo de que a postagem faz parte; etapa_id e os status: a etapa
-- que a postagem marca, o status que ela tinha (de) e o que passou a ter (para).
alter table postagem
    add column if not exists marco boolean not null default false,
    add column if not exists data_retroativa timestamp,
    add column if not exists data_lembrete timestamp,
    add column if not exists notificacao boolean not null default false,
    add column if not exists latitude numeric(10, 6),
    add column if not exists longitude numeric(10, 6),
    add column if not exists tipo int,
    add column if not exists protocolo_id bigint,
    add column if not exists etapa_id bigint references etapa(id),
    add column if not exists etapa_concluida boolean not null default false,
    add column if not exists status_etapa_de_id bigint references status_etapa(id),
    add column if not exists status_etapa_para_id bigint references status_etapa(id);

create table postagem_curtida (
    postagem_id bigint not null references postagem(id) on delete cascade,
    usuario_id int not null references usuario(id),
    data timestamp not null default now(),
    primary key (postagem_id, usuario_id)
);

-- Anexos das postagens, só com o que a lista de anexos mostra.
create table arquivo (
    id bigserial primary key,
    postagem_id bigint references postagem(id) on delete cascade,
    nome_original varchar(300) not null,
    data_criacao timestamp not null default now()
);
