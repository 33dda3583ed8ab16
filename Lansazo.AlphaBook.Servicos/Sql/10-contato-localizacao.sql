-- Localização (UFs e cidades), categorias de contato e o contato (por ora só as colunas que as
-- verificações de itens associados usam).

create table uf (
    id char(2) primary key,
    nome varchar(50) not null
);

create table cidade (
    id serial primary key,
    nome varchar(200) not null,
    uf_id char(2) not null references uf(id),
    latitude numeric(10, 6),
    longitude numeric(10, 6)
);

create table categoria_contato (
    id serial primary key,
    nome varchar(200) not null,
    categoria_pai_id int references categoria_contato(id)
);

create table contato (
    id bigserial primary key,
    nome varchar(200) not null,
    categoria_id int references categoria_contato(id),
    cidade_id int references cidade(id)
);

-- As 27 unidades da federação (não há cadastro de UFs no site).
insert into uf (id, nome) values
    ('AC', 'Acre'), ('AL', 'Alagoas'), ('AP', 'Amapá'), ('AM', 'Amazonas'), ('BA', 'Bahia'),
    ('CE', 'Ceará'), ('DF', 'Distrito Federal'), ('ES', 'Espírito Santo'), ('GO', 'Goiás'),
    ('MA', 'Maranhão'), ('MT', 'Mato Grosso'), ('MS', 'Mato Grosso do Sul'), ('MG', 'Minas Gerais'),
    ('PA', 'Pará'), ('PB', 'Paraíba'), ('PR', 'Paraná'), ('PE', 'Pernambuco'), ('PI', 'Piauí'),
    ('RJ', 'Rio de Janeiro'), ('RN', 'Rio Grande do Norte'), ('RS', 'Rio Grande do Sul'),
    ('RO', 'Rondônia'), ('RR', 'Roraima'), ('SC', 'Santa Catarina'), ('SP', 'São Paulo'),
    ('SE', 'Sergipe'), ('TO', 'Tocantins');

-- Algumas cidades para começar.
insert into cidade (nome, uf_id, latitude, longitude) values
    ('São Paulo', 'SP', -23.550520, -46.633308),
    ('Rio de Janeiro', 'RJ', -22.906847, -43.172897),
    ('Belo Horizonte', 'MG', -19.916681, -43.934493),
    ('Curitiba', 'PR', -25.428954, -49.267137),
    ('Campinas', 'SP', -22.909938, -47.062633),
    ('Jundiaí', 'SP', -23.186440, -46.884350);
