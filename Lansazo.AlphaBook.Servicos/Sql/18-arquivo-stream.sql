-- Arquivos guardados no próprio banco, achados pelo id (uuid): fotos de perfil, anexos e os
-- arquivos trazidos da biblioteca de documentos. tabela diz a que registro o arquivo pertence.

create table arquivo_stream (
    id uuid primary key,
    nome_original varchar(300) not null,
    extensao varchar(20),
    conteudo bytea not null,
    hash varchar(32),
    tabela varchar(50),
    usuario_id int references usuario(id),
    data_criacao timestamp not null default now()
);
