#!/usr/bin/env bash
# Stand-in for the host program's database server: installs PostgreSQL 15 from Debian's packages
# when it is missing, starts it, makes the role and database pelmeno when they are missing, and
# loads src/DAL/Dravelor.sql, stubs/pelmeno.sql, then any SQL file given as an argument.
set -euo pipefail
cd "$(dirname "$0")/.."

if ! command -v pg_ctlcluster >/dev/null || [ ! -x /usr/lib/postgresql/15/bin/postgres ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql-15 >/dev/null
fi
pg_lsclusters -h | grep -q '^15 *main' || pg_createcluster 15 main >/dev/null
pg_lsclusters -h | grep -q '^15 *main.*online' || pg_ctlcluster 15 main start

as_postgres() { runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 "$@"; }
for _ in $(seq 30); do as_postgres -c 'select 1' >/dev/null 2>&1 && break; sleep 1; done
[ "$(as_postgres -tAc "select 1 from pg_roles where rolname = 'pelmeno'")" = 1 ] ||
    as_postgres -c "create role pelmeno login password 'pelmeno'"
[ "$(as_postgres -tAc "select 1 from pg_database where datname = 'pelmeno'")" = 1 ] ||
    as_postgres -c "create database pelmeno owner pelmeno"
# The connector sends days as dd.MM.yyyy.
as_postgres -c "alter database pelmeno set datestyle = 'ISO, DMY'"

for file in src/DAL/Dravelor.sql stubs/pelmeno.sql "$@"; do
    PGPASSWORD=pelmeno PGOPTIONS="-c client_min_messages=warning" psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U pelmeno -d pelmeno -f "$file"
done
