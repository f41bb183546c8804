#!/bin/sh
# Prepares the PostgreSQL databases: the role, the main database (city list) and one
# database per city, from main.sql and city/*.sql (applied in name order).
# "reset" drops them first. PGPORT picks another server, as for psql.
set -e
cd "$(dirname "$0")"
psql_su() { runuser -u postgres -- psql -v ON_ERROR_STOP=1 -q "$@"; }
if [ "$1" = "reset" ]; then
    for db in evnetix_main remy cdremy; do psql_su -c "DROP DATABASE IF EXISTS $db WITH (FORCE)"; done
fi
psql_su -tc "SELECT 1 FROM pg_roles WHERE rolname='evnetix'" | grep -q 1 \
    || psql_su -c "CREATE ROLE evnetix LOGIN PASSWORD 'evnetix'"
create() {
    if ! psql_su -tc "SELECT 1 FROM pg_database WHERE datname='$1'" | grep -q 1; then
        psql_su -c "CREATE DATABASE $1 OWNER evnetix ENCODING 'UTF8' TEMPLATE template0"
        shift_db=$1; shift
        for f in "$@"; do PGPASSWORD=evnetix psql -h 127.0.0.1 -U evnetix -d "$shift_db" -v ON_ERROR_STOP=1 -q -f "$f"; done
    fi
}
create evnetix_main main.sql
create remy city/*.sql
create cdremy city/*.sql
