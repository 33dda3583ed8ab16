-- Projetos, parte 2 (J18-J21, J23): o contrato do projeto com os seus adiantamentos, as atas de
-- reunião (com a privacidade das postagens), os dados financeiros por uso do terreno e os
-- e-mails que o portal envia, guardados como o código os entrega.

create table contrato (
    id bigserial primary key,
    projeto_id bigint not null unique references projeto(id) on delete cascade,
    data_assinatura date,
    particularidades text
);

create table contrato_adiantamento (
    id bigserial primary key,
    contrato_id bigint not null references contrato(id) on delete cascade,
    data date,
    valor numeric(14, 2),
    descricao varchar(1000)
);

-- Privacidade como a das postagens: 1 pública, 3 do departamento (departamento_privacidade_id),
-- 5 dos usuários de ata_reuniao_usuario; o autor sempre vê as suas.
create table ata_reuniao (
    id bigserial primary key,
    projeto_id bigint not null references projeto(id) on delete cascade,
    titulo varchar(300) not null,
    data date not null,
    participantes text[] not null default '{}',
    conteudo text,
    usuario_id int not null references usuario(id),
    privacidade_id bigint not null references privacidade(id),
    departamento_privacidade_id bigint references departamento(id)
);

create table ata_reuniao_usuario (
    ata_reuniao_id bigint not null references ata_reuniao(id) on delete cascade,
    usuario_id int not null references usuario(id),
    primary key (ata_reuniao_id, usuario_id)
);

create table dados_financeiros (
    id bigserial primary key,
    projeto_id bigint not null unique references projeto(id) on delete cascade
);

create table dados_financeiros_uso (
    dados_financeiros_id bigint not null references dados_financeiros(id) on delete cascade,
    uso_id int not null references uso(id),
    quantidade_unidades int,
    valor_venda numeric(16, 2),
    ticket_medio numeric(16, 2),
    primary key (dados_financeiros_id, uso_id)
);

-- Um texto de e-mail desativado não é enviado.
alter table email add column if not exists ativo boolean not null default true;

-- Os e-mails enviados pelo portal: destinatário, assunto e texto prontos, e, na cobrança de
-- documentação, o projeto e quem cobrou.
create table email_enviado (
    id serial primary key,
    destinatario varchar(200) not null,
    assunto varchar(300) not null,
    descricao text,
    projeto_id bigint references projeto(id) on delete cascade,
    usuario_id int references usuario(id),
    data timestamp not null default now()
);
