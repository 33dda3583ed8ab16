-- Documentos e conteúdo da administração: privacidades, taxonomias (pastas de documentos e de
-- templates) com seus departamentos e classificações, textos dos e-mails, FAQ e material de
-- treinamento.

create table privacidade (
    id bigserial primary key,
    nome varchar(100) not null
);

create table taxonomia (
    id bigserial primary key,
    nome varchar(200) not null,
    taxonomia_pai_id bigint references taxonomia(id),
    template boolean not null default false
);

create table taxonomia_departamento (
    taxonomia_id bigint not null references taxonomia(id) on delete cascade,
    departamento_id bigint not null references departamento(id),
    primary key (taxonomia_id, departamento_id)
);

create table classificacao_taxonomia (
    id bigserial primary key,
    nome varchar(200) not null,
    taxonomia_id bigint not null references taxonomia(id),
    privacidade_id bigint not null references privacidade(id),
    para_que_serve varchar(1000),
    palavras_chave varchar(1000),
    milestone boolean not null default false
);

create table email (
    id bigserial primary key,
    nome varchar(200) not null,
    assunto varchar(300) not null,
    descricao text
);

create table faq (
    id serial primary key,
    titulo varchar(300) not null,
    descricao text,
    usuario_id int not null references usuario(id),
    data timestamp not null default now()
);

-- referencia: nome do arquivo na biblioteca MaterialTreinamento (PastaBiblioteca).
create table material_treinamento (
    id serial primary key,
    titulo varchar(300) not null,
    usuario_id int not null references usuario(id),
    nome_arquivo varchar(300) not null,
    referencia varchar(300) not null,
    data_criacao timestamp not null default now()
);

-- As privacidades que o código nomeia (não há cadastro delas no site): 1 pública (a dos posts
-- de marco), 3 departamento (pede o departamento; também a PrivadoDeToda da ata de reunião)
-- e 5 usuários específicos (pede os usuários).
insert into privacidade (id, nome) values
    (1, 'Pública'),
    (3, 'Departamento'),
    (5, 'Usuários específicos');
select setval('privacidade_id_seq', 5);

-- Os e-mails que o código envia (não há inclusão no site, só a edição dos textos). Os textos
-- recebem os valores com string.Format: 1 (TipoEmail.AtribuicaoUsuarioResponsavel) o nome, o
-- código, a cidade e a UF do projeto; 5 (compromisso assumido por outro usuário) o proprietário,
-- o empreendimento, o responsável anterior e o novo; 9 (compromisso excluído) nenhum.
insert into email (id, nome, assunto, descricao) values
    (1, 'Atribuição de usuário responsável', 'AlphaBook: você é o responsável por um projeto',
     'Você foi atribuído como responsável pelo projeto {0} (código {1}), em {2}/{3}.'),
    (5, 'Compromisso assumido', 'AlphaBook: compromisso assumido',
     'O compromisso do empreendimento {1}, que era de {2}, foi assumido por {3}.'),
    (9, 'Compromisso excluído', 'AlphaBook: compromisso excluído',
     'Um compromisso da sua agenda foi excluído.');
select setval('email_id_seq', 9);
