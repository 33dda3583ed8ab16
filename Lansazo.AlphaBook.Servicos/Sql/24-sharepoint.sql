-- Migração da biblioteca de documentos (J43): os registros que têm só a referência do arquivo na
-- biblioteca recebem o conteúdo guardado em arquivo_stream. A foto de perfil do usuário (a
-- referência, o nome do arquivo e o conteúdo) e o conteúdo do material de treinamento.

alter table usuario add column if not exists foto_perfil_referencia varchar(300);
alter table usuario add column if not exists foto_perfil_original varchar(300);
alter table usuario add column if not exists foto_perfil_stream_id uuid references arquivo_stream(id);
alter table material_treinamento add column if not exists arquivo_stream_id uuid references arquivo_stream(id);
