-- Contatos (J26-J29): os dados do contato, telefones, os usuários que veem os dados confidenciais,
-- avaliações, o contato da postagem, os cargos que o código nomeia e a permissão de exportar.

-- tipo_pessoa: 1 física, 2 jurídica. confidencialidade: 0 todos veem os dados confidenciais,
-- 1 só quem cadastrou, 2 o departamento (departamento_confidencialidade_id), 3 os usuários de
-- contato_usuario_confidencialidade. uf_id: o estado do contato sem cidade.
alter table contato
    add column tipo_pessoa int not null default 1,
    add column cpf varchar(14),
    add column cnpj varchar(14),
    add column creci varchar(50),
    add column empresa varchar(200),
    add column email varchar(200),
    add column cep varchar(8),
    add column endereco varchar(300),
    add column numero bigint,
    add column complemento varchar(200),
    add column bairro varchar(200),
    add column uf_id char(2) references uf(id),
    add column observacoes text,
    add column latitude numeric(10, 6),
    add column longitude numeric(10, 6),
    add column confidencialidade int not null default 0,
    add column departamento_confidencialidade_id bigint references departamento(id),
    add column usuario_criador_id int references usuario(id);

-- Os tipos de telefone que o código nomeia (TipoTelefone).
create table tipo_telefone (
    id int primary key,
    descricao varchar(100) not null
);

insert into tipo_telefone (id, descricao) values (1, 'Comercial'), (3, 'Celular');

create table contato_telefone (
    id bigserial primary key,
    contato_id bigint not null references contato(id) on delete cascade,
    tipo_telefone_id int not null references tipo_telefone(id),
    ddd varchar(3),
    numero varchar(20) not null
);

create table contato_usuario_confidencialidade (
    contato_id bigint not null references contato(id) on delete cascade,
    usuario_id int not null references usuario(id),
    primary key (contato_id, usuario_id)
);

-- Uma avaliação por usuário e contato; nota de 0 (Péssimo) a 4 (Excelente).
create table contato_avaliacao (
    id bigserial primary key,
    contato_id bigint not null references contato(id) on delete cascade,
    usuario_id int not null references usuario(id),
    nota int not null check (nota between 0 and 4),
    comentario text,
    data timestamp not null default now(),
    unique (contato_id, usuario_id)
);

alter table postagem add column if not exists contato_id bigint references contato(id);

-- Os cargos que podem imprimir a lista de contatos (Enumeradores.Cargo), além do Gerente.
insert into cargo (id, nome, nivel, departamento_id) values (9, 'Administrativo', 4, 1), (10, 'Corretor', 4, 1);
select setval('cargo_id_seq', (select max(id) from cargo));

-- O perfil do usuário de teste também exporta contatos (Funcionalidade.exportarContatoEscritorio).
insert into autorizacao (departamento_id, administrador, secao, funcionalidade, acao)
select 1, true, s, 16, a from generate_series(0, 7) s, generate_series(1, 8) a;
