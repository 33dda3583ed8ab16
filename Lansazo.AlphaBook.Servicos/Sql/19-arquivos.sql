-- Arquivos (J36-J41): documentos dos projetos (anexos das postagens) e templates, cada um com as
-- suas versões. arquivo é o documento com a versão atual (nome, referência na biblioteca e o
-- conteúdo em arquivo_stream), a classificação da taxonomia e quem o enviou; historico_arquivo
-- guarda cada versão com a postagem que a publicou (a primeira é a do próprio arquivo).

alter table arquivo
    add column if not exists classificacao_taxonomia_id bigint references classificacao_taxonomia(id),
    add column if not exists usuario_id int references usuario(id),
    add column if not exists biblioteca varchar(50),
    add column if not exists referencia varchar(300),
    add column if not exists arquivo_stream_id uuid references arquivo_stream(id),
    add column if not exists tamanho bigint not null default 0,
    add column if not exists observacao text;

create table historico_arquivo (
    id bigserial primary key,
    arquivo_id bigint not null references arquivo(id) on delete cascade,
    postagem_id bigint references postagem(id) on delete set null,
    nome_arquivo varchar(300) not null,
    referencia varchar(300) not null,
    arquivo_stream_id uuid references arquivo_stream(id),
    tamanho bigint not null default 0,
    observacao text,
    usuario_id int references usuario(id),
    data_criacao timestamp not null default now()
);

create index on historico_arquivo (arquivo_id);
create index on historico_arquivo (referencia);

-- E-mails com arquivos (J38): a cópia oculta e a postagem de que os arquivos vieram, e os
-- arquivos enviados, pela referência e pelo conteúdo guardado.
alter table email_enviado
    add column if not exists cco text,
    add column if not exists postagem_id bigint references postagem(id) on delete set null;

create table email_arquivo (
    id bigserial primary key,
    email_enviado_id int not null references email_enviado(id) on delete cascade,
    nome varchar(300) not null,
    referencia varchar(300) not null,
    arquivo_stream_id uuid references arquivo_stream(id)
);

-- A classificação 1, que o envio de anexos de um projeto novo usa (ArquivoController.Upload).
insert into taxonomia (id, nome, template) values (1, 'Projeto', false);
insert into classificacao_taxonomia (id, nome, taxonomia_id, privacidade_id, para_que_serve)
values (1, 'Anexos do projeto', 1, 1, 'Arquivos enviados com o projeto.');
select setval('taxonomia_id_seq', (select max(id) from taxonomia));
select setval('classificacao_taxonomia_id_seq', (select max(id) from classificacao_taxonomia));
