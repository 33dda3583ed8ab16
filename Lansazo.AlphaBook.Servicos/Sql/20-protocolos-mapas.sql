-- Protocolos e mapas (J44-J46): os protocolos dos projetos (com o protocolo pai e as postagens
-- que registram o andamento), a cor dos polígonos no mapa e a classificação padrão dos protocolos.
-- O polígono do terreno fica em projeto_coordenada (13-projetos.sql).

-- numero, data_abertura, orgao e status: obrigatórios. usuario_id: quem incluiu.
create table protocolo (
    id bigserial primary key,
    projeto_id bigint not null references projeto(id) on delete cascade,
    numero varchar(100) not null,
    data_abertura timestamp not null,
    orgao varchar(300) not null,
    requerente varchar(300),
    observacoes text,
    status_protocolo_id bigint not null references status_protocolo(id),
    protocolo_pai_id bigint references protocolo(id) on delete set null,
    usuario_id int not null references usuario(id),
    data_cadastro timestamp not null default now()
);

-- As postagens do protocolo (tipo 1, TipoPostagem.Protocolo) saem com ele.
alter table postagem add constraint postagem_protocolo_fk foreign key (protocolo_id) references protocolo(id) on delete cascade;

-- A cor do polígono de um projeto no mapa é a do status do projeto.
alter table status_projeto add column if not exists cor varchar(7) not null default '#ff0000';

-- A classificação de documentos que os protocolos usam por padrão (uma só).
alter table classificacao_taxonomia add column if not exists protocolo_padrao boolean not null default false;
create unique index classificacao_protocolo_padrao on classificacao_taxonomia (protocolo_padrao) where protocolo_padrao;

insert into taxonomia (nome) values ('Protocolos');
insert into classificacao_taxonomia (nome, taxonomia_id, privacidade_id, protocolo_padrao)
select 'Protocolo', id, 1, true from taxonomia where nome = 'Protocolos';
