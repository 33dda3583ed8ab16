-- Migração da biblioteca de documentos (J43): os registros que têm só a referência do arquivo na
-- biblioteca recebem o conteúdo guardado em arquivo_stream. A foto de perfil do usuário usa as
-- colunas de 21-home.sql; o material de treinamento ganha a do conteúdo.

alter table material_treinamento add column if not exists arquivo_stream_id uuid references arquivo_stream(id);
