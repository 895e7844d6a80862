#!/usr/bin/env bash
# Starts PostgreSQL 15 (installed with apt where missing), creates the login and database gst
# anew, and loads the Oracle stand-in's SQL and the schema.
set -euo pipefail
cd "$(dirname "$0")/.."
if [ ! -x /usr/lib/postgresql/15/bin/postgres ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
if ! pg_lsclusters -h | grep -q '^15 *main'; then
    pg_createcluster 15 main >/dev/null
fi
pg_ctlcluster 15 main start >/dev/null 2>&1 || pg_ctlcluster 15 main status >/dev/null
cd /tmp
runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 <<'SQL'
set client_min_messages = warning;
drop database if exists gst;
drop role if exists gst;
create role gst login password 'gst';
create database gst owner gst;
SQL
cd - >/dev/null
PGPASSWORD=gst psql -q -v ON_ERROR_STOP=1 -h localhost -U gst -d gst -f stubs/oracle.sql -f sql/schema.sql
