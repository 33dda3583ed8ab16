-- Cadastros da administração ligados a projetos e protocolos: status de projeto (por
-- departamento), status de protocolo, ícones e links, usos do terreno e produtos.

create table status_projeto (
    id bigserial primary key,
    nome varchar(200) not null,
    departamento_id bigint not null references departamento(id)
);

create table status_protocolo (
    id bigserial primary key,
    nome varchar(200) not null,
    descricao varchar(1000)
);

create table icone_link (
    id serial primary key,
    nome varchar(100) not null,
    classe varchar(100) not null
);

create table link (
    id serial primary key,
    nome varchar(200) not null,
    url varchar(1000) not null,
    icone_link_id int references icone_link(id),
    usuario_id int not null references usuario(id)
);

create table uso (
    id serial primary key,
    nome varchar(200) not null,
    padrao boolean not null default false
);

create table produto (
    id serial primary key,
    nome varchar(200) not null
);

-- Os ícones que um link pode ter (não há cadastro de ícones no site).
insert into icone_link (id, nome, classe) values
    (1, 'Site', 'icone-link-site'),
    (2, 'Documento', 'icone-link-documento'),
    (3, 'Planilha', 'icone-link-planilha'),
    (4, 'Apresentação', 'icone-link-apresentacao'),
    (5, 'Vídeo', 'icone-link-video');
select setval('icone_link_id_seq', 5);
