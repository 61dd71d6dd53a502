#!/bin/bash
# Stand-in for SQL Server (this project's tests and start): starts PostgreSQL (own cluster in .run/pg) and the TDS stand-in.
# Usage: start.sh [reset] [SCHEMA_DIR]   (reset: drop the database first so the schema is applied again)
set -e
HERE=$(cd "$(dirname "$0")" && pwd)
ROOT=$(cd "$HERE/../.." && pwd)
RUN=$ROOT/.run
PGBIN=/usr/lib/postgresql/15/bin
PGDATA=$RUN/pg
SCHEMA=$ROOT/site/App_Data/Schema
DLL=$HERE/bin/Release/net10.0/SqlServerStub.dll
PIDFILE=$RUN/sqlserver.pid
RESET=
for a in "$@"; do if [ "$a" = reset ]; then RESET=1; else SCHEMA=$(cd "$a" && pwd); fi; done
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
running() { [ -f "$PIDFILE" ] && kill -0 "$(cat "$PIDFILE")" 2>/dev/null; }

mkdir -p "$RUN"
if [ ! -f "$PGDATA/PG_VERSION" ]; then
  mkdir -p "$PGDATA" "$RUN/pgsock"
  [ "$(id -u)" = 0 ] && chown postgres: "$PGDATA" "$RUN/pgsock"
  chmod 700 "$PGDATA"
  as_pg "$PGBIN/initdb" -D "$PGDATA" -U postgres -A trust -E UTF8 --locale=C.UTF-8 >"$RUN/initdb.log"
  printf "listen_addresses = '127.0.0.1'\nport = 54320\nunix_socket_directories = '%s'\n" "$RUN/pgsock" >>"$PGDATA/postgresql.conf"
fi
if ! as_pg "$PGBIN/pg_ctl" -D "$PGDATA" status >/dev/null 2>&1; then
  touch "$RUN/postgresql.log"; [ "$(id -u)" = 0 ] && chown postgres: "$RUN/postgresql.log"
  as_pg "$PGBIN/pg_ctl" -D "$PGDATA" -l "$RUN/postgresql.log" -w start >/dev/null
fi

if [ ! -f "$DLL" ] || [ -n "$(find "$HERE" -maxdepth 1 \( -name '*.cs' -o -name '*.csproj' \) -newer "$DLL")" ]; then
  running && "$HERE/stop.sh" --keep-pg
  dotnet build "$HERE/SqlServer.csproj" -c Release -nologo -v q >"$RUN/sqlserver-build.log" 2>&1 || { tail -30 "$RUN/sqlserver-build.log"; exit 1; }
  touch "$DLL"
fi
if [ -n "$RESET" ]; then
  running && "$HERE/stop.sh" --keep-pg
  "$PGBIN/psql" -h 127.0.0.1 -p 54320 -U postgres -qc 'DROP DATABASE IF EXISTS renlatia WITH (FORCE)'
fi
running && exit 0

setsid nohup dotnet "$DLL" --schema "$SCHEMA" --settings "$HERE/settings.json" >"$RUN/sqlserver.log" 2>&1 &
echo $! >"$PIDFILE"
for i in $(seq 1 240); do
  if (exec 3<>/dev/tcp/127.0.0.1/14330) 2>/dev/null; then echo "SQL Server stand-in on 127.0.0.1:14330"; exit 0; fi
  running || break
  sleep 0.5
done
echo "SQL Server stand-in failed to start:" >&2
tail -40 "$RUN/sqlserver.log" >&2
exit 1
