-- Dados que o código precisa para rodar: os departamentos que o código nomeia (1 e 2), os cargos
-- (não há cadastro de cargos no site) e o usuário de teste (web.config, UserTest).

insert into departamento (id, nome) values (1, 'Aquisição de Terrenos'), (2, 'Incorporação');
select setval('departamento_id_seq', 2);

insert into cargo (id, nome, nivel, departamento_id) values
    (1, 'Diretor', 1, 1), (2, 'Gerente', 2, 1), (3, 'Coordenador', 3, 1), (4, 'Analista', 4, 1),
    (5, 'Diretor', 1, 2), (6, 'Gerente', 2, 2), (7, 'Coordenador', 3, 2), (8, 'Analista', 4, 2);
select setval('cargo_id_seq', 8);

insert into usuario (id, login, nome, sobrenome, email, administrador, dominio, cargo_id, departamento_id)
values (1, 'admin.alphabook', 'Administrador', 'AlphaBook', 'admin.alphabook@lansazo.example', true, 'LANSAZO', 1, 1);
select setval('usuario_id_seq', 1);

-- O perfil do usuário de teste (departamento 1, administrador) tem todas as permissões.
insert into autorizacao (departamento_id, administrador, secao, funcionalidade, acao)
select 1, true, s, f, a from generate_series(0, 7) s, generate_series(1, 15) f, generate_series(1, 8) a;
