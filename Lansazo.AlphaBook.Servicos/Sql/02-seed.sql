-- Dados que o código precisa para rodar: o usuário de teste (web.config, UserTest), seu
-- departamento e seu cargo.

insert into departamento (id, nome) values (1, 'Desenvolvimento Imobiliário');
select setval('departamento_id_seq', 1);

insert into cargo (id, nome, departamento_id) values (1, 'Diretor', 1);
select setval('cargo_id_seq', 1);

insert into usuario (id, login, nome, sobrenome, email, administrador, cargo_id, departamento_id)
values (1, 'admin.alphabook', 'Administrador', 'AlphaBook', 'admin.alphabook@lansazo.example', true, 1, 1);
select setval('usuario_id_seq', 1);
