#!/usr/bin/env bash
# Starts, stops or resets the site on 127.0.0.1: PostgreSQL and the SQL Server stand-in (stubs/SqlServer),
# fastcgi-mono-server4 with MONO_IOMAP=all, and nginx in front.  Usage: bash site.sh start|stop|reset
set -euo pipefail
top=$(cd "$(dirname "$0")" && pwd)
run=$top/.run site=$top/site port=${RENLATIA_PORT:-8090}
mkdir -p "$run"

start() {
  flock "$run/build.lock" dotnet build "$top/RenlaTia.csproj" -nologo -v q -clp:ErrorsOnly >"$run/build.log" 2>&1 || { cat "$run/build.log"; exit 1; }
  mkdir -p "$site/App_Data_Backup"
  if [ ! -f "$site/App_Data/membership.db" ]; then
    sqlite3 "$site/App_Data/membership.db" <"$site/App_Data/Membership.sql"
  fi
  bash "$top/stubs/SqlServer/start.sh" "$site/App_Data/Schema"
  if ! { [ -f "$run/fastcgi.pid" ] && kill -0 "$(cat "$run/fastcgi.pid")" 2>/dev/null; }; then
    MONO_IOMAP=all setsid fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9090 \
      /logfile="$run/fastcgi.log" /loglevels=Standard </dev/null >"$run/fastcgi.out" 2>&1 &
    echo $! >"$run/fastcgi.pid"
  fi
  cat >"$run/nginx.conf" <<CONF
user root;
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx.error.log;
events { worker_connections 256; }
http {
  access_log off;
  charset utf-8;
  client_max_body_size 100m;
  client_body_temp_path $run/nginx-body;
  fastcgi_temp_path $run/nginx-fastcgi;
  proxy_temp_path $run/nginx-proxy;
  server {
    listen 127.0.0.1:$port;
    root $site;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_index default.aspx;
      fastcgi_read_timeout 600s;
      fastcgi_pass 127.0.0.1:9090;
    }
  }
}
CONF
  if ! { [ -f "$run/nginx.pid" ] && kill -0 "$(cat "$run/nginx.pid")" 2>/dev/null; }; then
    nginx -c "$run/nginx.conf" -p "$run"
  fi
  for i in $(seq 1 120); do
    if curl -fs -o /dev/null "http://127.0.0.1:$port/login.aspx"; then echo "http://127.0.0.1:$port/"; return 0; fi
    sleep 1
  done
  echo "site did not answer; see $run/fastcgi.log" >&2; tail -20 "$run/fastcgi.out" >&2; exit 1
}

stop() {
  [ -f "$run/nginx.pid" ] && nginx -c "$run/nginx.conf" -p "$run" -s quit 2>/dev/null || true
  [ -f "$run/fastcgi.pid" ] && kill -- -"$(cat "$run/fastcgi.pid")" 2>/dev/null || kill "$(cat "$run/fastcgi.pid" 2>/dev/null)" 2>/dev/null || true
  rm -f "$run/fastcgi.pid"
  bash "$top/stubs/SqlServer/stop.sh" || true
}

case "${1:-start}" in
  start) start ;;
  stop) stop ;;
  reset) stop; rm -f "$site/App_Data/membership.db"; bash "$top/stubs/SqlServer/start.sh" reset ;;
  *) echo "usage: site.sh start|stop|reset" >&2; exit 2 ;;
esac
