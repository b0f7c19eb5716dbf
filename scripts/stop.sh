#!/usr/bin/env bash
# 停止 scripts/start.sh 启动的 nginx、fastcgi-mono-server4 与 MariaDB
run=$(cd "$(dirname "$0")/.." && pwd)/.run
for f in nginx fcgi mariadb; do
  [ -f "$run/$f.pid" ] && kill "$(cat "$run/$f.pid")" 2>/dev/null
  rm -f "$run/$f.pid"
done
sleep 2
exit 0
