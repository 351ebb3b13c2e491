#!/usr/bin/env bash
# Stand-in for the Oracle server: runs the command it is given against MariaDB in Oracle mode.
set -eu
command -v mariadbd >/dev/null || { apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server; } >&2
d=$(mktemp -d)
mysql_install_db --user=root --datadir=$d/data --lower-case-table-names=1 >$d/log 2>&1
mariadbd --user=root --datadir=$d/data --socket=$d/sock --port=33306 --bind-address=127.0.0.1 --sql-mode=ORACLE \
  --lower-case-table-names=1 >$d/log 2>&1 &
trap "kill $!; wait $!; rm -rf $d" EXIT
export ORACLE_CONNECTION="Server=127.0.0.1;Port=33306;User ID=alarm;Password=alarm;Database=alarm"
until mariadb --socket=$d/sock -e '' 2>/dev/null; do kill -0 $!; sleep 1; done
mariadb --socket=$d/sock < "$(dirname "$0")/alarm.sql"
"$@"
