#!/usr/bin/env bash
# 启动站点：MariaDB（127.0.0.1:3407）、fastcgi-mono-server4（127.0.0.1:9087）、nginx（http://127.0.0.1:8087）
# 用法：bash scripts/start.sh [--fresh]   --fresh 先删除数据库目录，重新载入 src/Sql/schema.sql 与 seed.sql
# 停止：bash scripts/stop.sh
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
run=$root/.run
site=$root/src
db=$run/db
[ "${1:-}" = "--fresh" ] && { bash "$root/scripts/stop.sh" >/dev/null 2>&1 || true; rm -rf "$db"; }
mkdir -p "$run/body" "$run/fcgi"

dotnet build "$site/PelviVio.csproj" -nologo -v q

sql() { mariadb --socket="$db/mysql.sock" -uroot "$@"; }
new_db=0
if [ ! -d "$db/mysql" ]; then
  mariadb-install-db --user=root --datadir="$db" --auth-root-authentication-method=normal --lower-case-table-names=1 >"$run/db-install.log"
  new_db=1
fi
mariadbd --user=root --datadir="$db" --socket="$db/mysql.sock" --port=3407 --bind-address=127.0.0.1 \
  --lower-case-table-names=1 --sql-mode=MSSQL,NO_BACKSLASH_ESCAPES --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci \
  --pid-file="$run/mariadb.pid" >"$run/mariadb.log" 2>&1 &
for i in $(seq 60); do sql -e 'select 1' >/dev/null 2>&1 && break; sleep 1; done
if [ $new_db = 1 ]; then
  sql -e 'create database PelviVio'
  cat "$site/Sql/schema.sql" "$site/Sql/seed.sql" | sql PelviVio
fi

nohup fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9087 >"$run/fcgi.log" 2>&1 &
echo $! >"$run/fcgi.pid"
cat >"$run/nginx.conf" <<CONF
daemon off; pid $run/nginx.pid; error_log $run/nginx-error.log;
events {}
http { access_log off; client_body_temp_path $run/body; fastcgi_temp_path $run/fcgi; client_max_body_size 50m;
  server { listen 127.0.0.1:8087;
    location / { include /etc/nginx/fastcgi_params; fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; fastcgi_pass 127.0.0.1:9087; } } }
CONF
nohup nginx -c "$run/nginx.conf" >"$run/nginx.log" 2>&1 &
# 首次请求时 ASP.NET 编译 Global.asax，需要几秒
for i in $(seq 120); do curl -sf http://127.0.0.1:8087/api/Tests/Get >/dev/null && break; sleep 1; done
curl -sf http://127.0.0.1:8087/api/Tests/Get >/dev/null && echo "site started: http://127.0.0.1:8087"
