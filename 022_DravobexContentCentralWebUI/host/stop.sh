#!/usr/bin/env bash
# Stops what host/start.sh [PORT] started: nginx and fastcgi-mono-server4, by the process ids it wrote.
set -uo pipefail
port="${1:-${CC_WEB_PORT:-8080}}"
run="${CC_WEB_RUN_DIR:-/tmp/ccweb-$port}"
if [ -f "$run/nginx.pid" ]; then
  kill "$(cat "$run/nginx.pid")" 2>/dev/null
  rm -f "$run/nginx.pid"
fi
if [ -f "$run/mono.pid" ]; then
  pid="$(cat "$run/mono.pid")"
  kill "$pid" 2>/dev/null
  for _ in $(seq 1 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.2; done
  kill -9 "$pid" 2>/dev/null
  rm -f "$run/mono.pid" "$run/fastcgi.sock"
fi
echo "Stopped the site on port $port."
