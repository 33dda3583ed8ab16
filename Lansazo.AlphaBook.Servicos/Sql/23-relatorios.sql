-- Relatórios (J47-J50): o status final de cada departamento (a estrutura conta de início os
-- projetos nos outros status).

alter table status_projeto add column if not exists final boolean not null default false;
