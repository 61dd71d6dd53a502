#!/bin/bash
# Stand-in for SQL Server (this project's tests and start): stops the TDS stand-in and its PostgreSQL (--keep-pg: only the stand-in).
HERE=$(cd "$(dirname "$0")" && pwd)
RUN=$(cd "$HERE/../.." && pwd)/.run
PIDFILE=$RUN/sqlserver.pid
if [ -f "$PIDFILE" ] && kill -0 "$(cat "$PIDFILE")" 2>/dev/null; then
  kill "$(cat "$PIDFILE")"
  for i in $(seq 1 20); do kill -0 "$(cat "$PIDFILE")" 2>/dev/null || break; sleep 0.25; done
fi
rm -f "$PIDFILE"
[ "$1" = --keep-pg ] && exit 0
if [ -f "$RUN/pg/PG_VERSION" ]; then
  if [ "$(id -u)" = 0 ]; then runuser -u postgres -- /usr/lib/postgresql/15/bin/pg_ctl -D "$RUN/pg" -m fast stop >/dev/null 2>&1
  else /usr/lib/postgresql/15/bin/pg_ctl -D "$RUN/pg" -m fast stop >/dev/null 2>&1; fi
fi
exit 0
