-- Agenda e notificações (J30, J31): os compromissos dos projetos com os seus convidados, e as
-- notificações dos usuários (lembretes de compromissos e postagens com notificação) com o estado
-- de cada usuário (lida, excluída).

-- usuario_autor_id: quem criou o compromisso; usuario_responsavel_id: o dono atual (quem o
-- assumiu por último). lembrete: os minutos antes do início (Lembrete); data_lembrete, o momento.
create table compromisso (
    id serial primary key,
    assunto varchar(300) not null,
    local varchar(200),
    mensagem text,
    data_inicio timestamp not null,
    data_termino timestamp not null,
    dia_todo boolean not null default false,
    concluido boolean not null default false,
    lembrete int not null default 0,
    data_lembrete timestamp,
    id_exchange varchar(200),
    projeto_id bigint not null references projeto(id) on delete cascade,
    status_projeto_id bigint references status_projeto(id),
    departamento_id bigint references departamento(id),
    usuario_autor_id int not null references usuario(id),
    usuario_responsavel_id int not null references usuario(id),
    contato_id bigint references contato(id) on delete set null,
    cep varchar(9),
    logradouro varchar(300),
    numero int,
    complemento varchar(200),
    bairro varchar(200),
    cidade_id int references cidade(id),
    uf char(2) references uf(id)
);

create table compromisso_convidado (
    compromisso_id int not null references compromisso(id) on delete cascade,
    usuario_id int not null references usuario(id),
    primary key (compromisso_id, usuario_id)
);

-- Para quem: o usuário (usuario_id), ou sem ele os usuários do departamento (departamento_id), ou
-- sem os dois todos; nunca o autor (autor_id). Aparece a partir de data. O lembrete de um
-- compromisso (um por compromisso) é do responsável por ele; a de uma postagem, de quem a postagem
-- se dirige.
create table notificacao (
    id bigserial primary key,
    usuario_id int references usuario(id) on delete cascade,
    departamento_id bigint references departamento(id),
    autor_id int references usuario(id),
    compromisso_id int unique references compromisso(id) on delete cascade,
    postagem_id bigint references postagem(id) on delete cascade,
    data timestamp not null default localtimestamp
);

create table notificacao_usuario (
    notificacao_id bigint not null references notificacao(id) on delete cascade,
    usuario_id int not null references usuario(id),
    lida boolean not null default false,
    excluida boolean not null default false,
    primary key (notificacao_id, usuario_id)
);
