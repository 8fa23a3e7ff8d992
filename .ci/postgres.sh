#!/bin/bash
# PostgreSQL for the database back end of CommunicationDataAccess (through the SQL Server stand-in,
# stubs/SqlServerStandIn): installs it where missing, starts it on 127.0.0.1:5432, creates the user and database named in
# communicationdataaccess.dll.config and runs schema.sql, both in PELSALIA.Rtc.CommunicationDataAccess/.
set -euo pipefail
cd "$(dirname "$0")/.."
export DEBIAN_FRONTEND=noninteractive
if ! dpkg -s postgresql >/dev/null 2>&1; then
    apt-get update
    apt-get install -y postgresql
fi
version=$(ls /usr/lib/postgresql | sort -V | tail -n 1)
if ! pg_lsclusters -h | grep -q "^$version main "; then
    pg_createcluster "$version" main
fi
printf "listen_addresses = '127.0.0.1'\nport = 5432\n" >"/etc/postgresql/$version/main/conf.d/datameeting.conf"
pg_ctlcluster "$version" main status >/dev/null 2>&1 || pg_ctlcluster "$version" main start
as_postgres() { runuser -u postgres -- "$@"; }
if [ -z "$(as_postgres psql -tAc "SELECT 1 FROM pg_roles WHERE rolname = 'datameeting'")" ]; then
    as_postgres psql -v ON_ERROR_STOP=1 -c "CREATE ROLE datameeting LOGIN PASSWORD 'datameeting'"
fi
if [ -z "$(as_postgres psql -tAc "SELECT 1 FROM pg_database WHERE datname = 'DataMeeting'")" ]; then
    as_postgres createdb -O datameeting DataMeeting
fi
PGPASSWORD=datameeting PGOPTIONS="-c client_min_messages=warning" psql -h 127.0.0.1 -p 5432 -U datameeting -d DataMeeting -v ON_ERROR_STOP=1 -q \
    -f PELSALIA.Rtc.CommunicationDataAccess/schema.sql
