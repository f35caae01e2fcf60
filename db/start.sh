#!/bin/bash
# Starts MariaDB on 127.0.0.1 with a fresh pelterio database (db/schema.sql, then the data
# files given) and the stand-in web service (stubs/SqlService) in front of it.
#   db/start.sh [folder] [database port] [service port] [data file ...]
# The folder keeps the database, the service, their logs and pid files, and the printed labels.
set -e
PATH=$PATH:/usr/sbin
top=$(cd "$(dirname "$0")/.." && pwd)
dir=${1:-${TMPDIR:-/tmp}/pelterio}
db_port=${2:-3307}
port=${3:-8098}
shift $(( $# < 3 ? $# : 3 ))
mkdir -p "$dir"
dir=$(cd "$dir" && pwd)
for pid in "$dir"/*.pid; do
  [ -f "$pid" ] && kill "$(cat "$pid")" 2>/dev/null && sleep 1
done
rm -rf "$dir/data" "$dir/labels" "$dir"/*.pid

mariadb-install-db --no-defaults --datadir="$dir/data" --user="$(id -un)" \
  --auth-root-authentication-method=normal --skip-test-db >"$dir/install.log" 2>&1
mariadbd --no-defaults --datadir="$dir/data" --socket="$dir/mariadb.sock" --port="$db_port" \
  --bind-address=127.0.0.1 --pid-file="$dir/mariadb.pid" --user="$(id -un)" --log-error="$dir/mariadb.log" 2>/dev/null &
db="mariadb --no-defaults --default-character-set=utf8mb4 -S $dir/mariadb.sock -u root"
for i in $(seq 60); do $db -e "select 1" >/dev/null 2>&1 && break; sleep 0.5; done
$db -e "create database pelterio character set utf8mb4;
  create user pelterio@'127.0.0.1' identified by 'pelterio';
  grant all on pelterio.* to pelterio@'127.0.0.1';"
cat "$top/db/schema.sql" "$@" | $db pelterio

dotnet build "$top/stubs/SqlService" -o "$dir/service" --nologo -v q >"$dir/build.log"
PELTERIO_PORT=$port PELTERIO_LABELS="$dir/labels" \
PELTERIO_DB="Server=127.0.0.1;Port=$db_port;User ID=pelterio;Password=pelterio;Database=pelterio" \
  nohup dotnet "$dir/service/SqlService.dll" >"$dir/service.log" 2>&1 &
echo $! >"$dir/service.pid"
for i in $(seq 60); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.5; done
echo "MariaDB on 127.0.0.1:$db_port, service on http://127.0.0.1:$port/Service.asmx ($dir)"
