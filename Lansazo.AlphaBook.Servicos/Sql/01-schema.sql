-- Esquema do banco do AlphaBook (PostgreSQL).

create table departamento (
    id bigserial primary key,
    nome varchar(200) not null
);

-- nivel: 1 é o mais alto; os superiores possíveis de um cargo são os de nível menor.
create table cargo (
    id serial primary key,
    nome varchar(200) not null,
    nivel int not null,
    departamento_id bigint not null references departamento(id)
);

create table usuario (
    id serial primary key,
    login varchar(100) not null unique,
    nome varchar(100) not null,
    sobrenome varchar(100),
    email varchar(200),
    administrador boolean not null default false,
    inativo boolean not null default false,
    data_inativacao timestamp,
    dominio varchar(50),
    funcao varchar(200),
    cargo_id int not null references cargo(id),
    departamento_id bigint not null references departamento(id),
    coordenador_id int references usuario(id)
);

-- Perfil de acesso: departamento + indicador de administrador. Cada linha é uma permissão
-- (os códigos das enumerações Secao, Funcionalidade e Acao).
create table autorizacao (
    departamento_id bigint not null references departamento(id),
    administrador boolean not null,
    secao int not null,
    funcionalidade int not null,
    acao int not null,
    primary key (departamento_id, administrador, secao, funcionalidade, acao)
);
