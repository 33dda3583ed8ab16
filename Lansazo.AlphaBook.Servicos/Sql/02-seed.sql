-- Dados que o código precisa para rodar: o usuário de teste (web.config, UserTest), seu
-- departamento e seu cargo.

insert into departamento (id, nome) values (1, 'Desenvolvimento Imobiliário');
select setval('departamento_id_seq', 1);

insert into cargo (id, nome, departamento_id) values (1, 'Diretor', 1);
select setval('cargo_id_seq', 1);

insert into usuario (id, login, nome, sobrenome, email, administrador, cargo_id, departamento_id)
values (1, 'admin.alphabook', 'Administrador', 'AlphaBook', 'admin.alphabook@lansazo.example', true, 1, 1);
select setval('usuario_id_seq', 1);

-- O perfil do usuário de teste (departamento 1, administrador) tem todas as permissões.
insert into autorizacao (departamento_id, administrador, secao, funcionalidade, acao)
select 1, true, s, f, a from generate_series(0, 7) s, generate_series(1, 15) f, generate_series(1, 8) a;
