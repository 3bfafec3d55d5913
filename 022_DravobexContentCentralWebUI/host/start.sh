#!/usr/bin/env bash
# Starts the web application (the site folder ../src: web.config, Global.asax, markup, bin/) on 127.0.0.1:PORT
# with Debian's nginx in front of fastcgi-mono-server4. Usage: host/start.sh [PORT] (default 8080, or $CC_WEB_PORT).
# Everything it writes (nginx.conf, sockets, pid files, logs, the event log) goes to $CC_WEB_RUN_DIR
# (default /tmp/ccweb-PORT); host/stop.sh [PORT] stops both servers again.
set -euo pipefail
port="${1:-${CC_WEB_PORT:-8080}}"
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
site="$(cd "$here/../src" && pwd)"
run="${CC_WEB_RUN_DIR:-/tmp/ccweb-$port}"

if [ ! -f "$site/bin/Dravobex.ContentCentral.WebUI.dll" ]; then
  echo "No $site/bin/Dravobex.ContentCentral.WebUI.dll: build 022_DravobexContentCentralWebUI/Dravobex.ContentCentral.WebUI.csproj first." >&2
  exit 1
fi
if [ -f "$run/mono.pid" ] && kill -0 "$(cat "$run/mono.pid")" 2>/dev/null; then
  echo "Already running from $run (stop it with host/stop.sh $port)." >&2
  exit 1
fi
mkdir -p "$run/tmp" "$run/eventlog"
rm -f "$run/fastcgi.sock"

# The business objects read the SQL Server settings from Mono's common application-data folder. SQL Server can't
# be had here: when no ConnectionInfo.xml exists yet, write one naming this machine, where none answers.
conninfo="/usr/share/Dravobex/Content Central/ConnectionInfo.xml"
if [ ! -e "$conninfo" ] && mkdir -p "$(dirname "$conninfo")" 2>/dev/null; then
  printf '%s\n' '<Nini><Section Name="SQL"><Key Name="ServerName" Value="127.0.0.1" /><Key Name="DbName" Value="ContentCentral" /><Key Name="UserAuthType" Value="SQL" /><Key Name="UserName" Value="cc" /></Section></Nini>' > "$conninfo" || true
fi

user_line=""
[ "$(id -u)" -eq 0 ] && user_line="user root;"
cat > "$run/nginx.conf" <<CONF
$user_line
daemon on;
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 256; }
http {
  include /etc/nginx/mime.types;
  access_log $run/nginx-access.log;
  client_body_temp_path $run/tmp/body;
  fastcgi_temp_path $run/tmp/fastcgi;
  proxy_temp_path $run/tmp/proxy;
  uwsgi_temp_path $run/tmp/uwsgi;
  scgi_temp_path $run/tmp/scgi;
  client_max_body_size 0;
  fastcgi_read_timeout 600s;
  server {
    listen 127.0.0.1:$port;
    server_name 127.0.0.1;
    root $site;
    location / {
      fastcgi_pass unix:$run/fastcgi.sock;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF

# Each event-log entry becomes a file under $run/eventlog.
TMPDIR="$run/tmp" MONO_EVENTLOG_TYPE="local:$run/eventlog" setsid nohup fastcgi-mono-server4 --applications="/:$site" \
  --socket="unix:$run/fastcgi.sock" --logfile="$run/fastcgi.log" --loglevels=Standard \
  > "$run/mono.out" 2>&1 < /dev/null &
echo $! > "$run/mono.pid"
for _ in $(seq 1 100); do [ -S "$run/fastcgi.sock" ] && break; sleep 0.2; done
if [ ! -S "$run/fastcgi.sock" ]; then
  echo "fastcgi-mono-server4 did not open its socket; see $run/mono.out" >&2
  exit 1
fi
nginx -p "$run" -c "$run/nginx.conf" -e "$run/nginx-error.log"

# The first request starts the application (Application_Start); wait for its liveness answer.
for _ in $(seq 1 ${CC_WEB_START_TIMEOUT:-180}); do
  if curl -fsS -o /dev/null "http://127.0.0.1:$port/api/react/health/live" 2>/dev/null; then
    echo "Serving http://127.0.0.1:$port/ (logs and event log in $run); stop with: $here/stop.sh $port"
    exit 0
  fi
  sleep 1
done
echo "The site did not answer http://127.0.0.1:$port/api/react/health/live; see $run" >&2
exit 1
