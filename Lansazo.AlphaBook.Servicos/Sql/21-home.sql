-- Página inicial e dados do próprio usuário (J02-J08): a cidade base (a do clima), o contato
-- associado (de onde vêm os telefones) e a foto de perfil (a referência na biblioteca, o nome do
-- arquivo enviado e o arquivo guardado em arquivo_stream).

alter table usuario add column if not exists cidade_base_id int references cidade(id);
alter table usuario add column if not exists contato_id bigint references contato(id);
alter table usuario add column if not exists foto_perfil_referencia varchar(300);
alter table usuario add column if not exists foto_perfil_original varchar(300);
alter table usuario add column if not exists foto_perfil_stream_id uuid references arquivo_stream(id);
