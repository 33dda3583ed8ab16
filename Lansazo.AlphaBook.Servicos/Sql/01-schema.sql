-- Esquema do banco do AlphaBook (PostgreSQL).

create table departamento (
    id bigserial primary key,
    nome varchar(200) not null
);

create table cargo (
    id serial primary key,
    nome varchar(200) not null,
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
    cargo_id int not null references cargo(id),
    departamento_id bigint not null references departamento(id)
);
