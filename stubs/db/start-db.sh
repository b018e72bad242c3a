#!/bin/bash
# STAND-IN for the hotel database (Sybase SQL Anywhere over ODBC, DSN Galtedor32), which can't be
# had here: starts a PostgreSQL server of its own on localhost (port 5433, data in /tmp/jalroria-pg
# unless PGPORT / JALRORIA_PGDATA say otherwise) if none answers there yet, and loads schema.sql into the database "galtedor".
# The programs reach it through ODBC (odbc-postgresql) with the OdbcConnStr setting.
# PostgreSQL refuses to run as root, so as root the server runs as the postgres user.
set -e
here=$(cd "$(dirname "$0")" && pwd)
data=${JALRORIA_PGDATA:-/tmp/jalroria-pg}
port=${PGPORT:-5433}
bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)

as_owner() {
    if [ "$(id -u)" = 0 ]; then su postgres -s /bin/sh -c "$1"; else sh -c "$1"; fi
}

if [ ! -s "$data/PG_VERSION" ]; then
    mkdir -p "$data"
    [ "$(id -u)" = 0 ] && chown postgres "$data"
    as_owner "'$bin/initdb' -D '$data' -U postgres -A trust -E UTF8 >/dev/null"
fi
if ! "$bin/pg_isready" -q -h localhost -p "$port"; then
    as_owner "'$bin/pg_ctl' -D '$data' -w -l '$data/server.log' -o \"-p $port -k $data -c listen_addresses=localhost\" start >/dev/null"
fi

psql="psql -X -q -v ON_ERROR_STOP=1 -h localhost -p $port -U postgres"
$psql -tc "select 1 from pg_roles where rolname = 'galtedor'" | grep -q 1 || $psql -c "create role galtedor login password 'galtedor'"
$psql -tc "select 1 from pg_database where datname = 'galtedor'" | grep -q 1 || $psql -c "create database galtedor owner galtedor"
PGOPTIONS="-c client_min_messages=warning" psql -X -q -v ON_ERROR_STOP=1 -h localhost -p "$port" -U galtedor -d galtedor -f "$here/schema.sql"
echo "database stand-in ready on localhost:$port (database galtedor)"
