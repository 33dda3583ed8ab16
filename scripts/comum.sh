# Funções comuns dos comandos start e test: caminhos e o PostgreSQL do projeto.
RAIZ="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
RUN="${ALPHABOOK_RUN:-/tmp/alphabook}"
PGBIN="$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)"
PGDATA="$RUN/pgdata"
SQL="$RAIZ/Lansazo.AlphaBook.Servicos/Sql"
export MONO_IOMAP=all

como_postgres() { su postgres -s /bin/bash -c "$*"; }

# Inicia o servidor (criando o cluster na primeira vez), ouvindo só em 127.0.0.1:5432.
iniciar_postgres() {
    mkdir -p "$RUN" && chmod 755 "$RUN"
    if [ ! -f "$PGDATA/PG_VERSION" ]; then
        mkdir -p "$PGDATA" && chown postgres:postgres "$PGDATA"
        como_postgres "'$PGBIN/initdb' -D '$PGDATA' -A trust -U postgres -E UTF8 --locale=C.UTF-8" >/dev/null
    fi
    if ! como_postgres "'$PGBIN/pg_ctl' -D '$PGDATA' status" >/dev/null 2>&1; then
        como_postgres "'$PGBIN/pg_ctl' -D '$PGDATA' -l '$PGDATA/postgres.log' -w -o \"-c listen_addresses=127.0.0.1 -p 5432 -k '$PGDATA'\" start" >/dev/null
    fi
}

# Inicia os substitutos dos serviços externos (stubs/) que ainda não estão rodando: o clima na
# porta 8081 e a consulta de CEP na 8082.
iniciar_substitutos() {
    local nome
    for nome in Clima:8081 Correios:8082; do
        if [ ! -f "$RUN/${nome%:*}.pid" ] || ! kill -0 "$(cat "$RUN/${nome%:*}.pid")" 2>/dev/null; then
            nohup python3 "$RAIZ/stubs/${nome%:*}/servidor.py" "${nome#*:}" > "$RUN/${nome%:*}.log" 2>&1 &
            echo $! > "$RUN/${nome%:*}.pid"
        fi
    done
}

psql_admin() { como_postgres "psql -h 127.0.0.1 -p 5432 -U postgres -v ON_ERROR_STOP=1 -q $*"; }

# Cria o banco $1 a partir dos arquivos SQL (apaga-o antes se $2 = recriar).
criar_banco() {
    local banco="$1"
    psql_admin "-d postgres -c \"do \\\$\\\$ begin if not exists (select from pg_roles where rolname = 'alphabook') then create role alphabook login password 'alphabook'; end if; end \\\$\\\$;\""
    if [ "$2" = "recriar" ]; then psql_admin "-d postgres -c 'drop database if exists $banco with (force)'"; fi
    if [ -z "$(psql_admin "-d postgres -tAc \"select 1 from pg_database where datname = '$banco'\"")" ]; then
        psql_admin "-d postgres -c 'create database $banco owner alphabook'"
        for f in "$SQL"/*.sql; do
            PGPASSWORD=alphabook psql -h 127.0.0.1 -p 5432 -U alphabook -d "$banco" -v ON_ERROR_STOP=1 -q -f "$f" >/dev/null
        done
    fi
}
