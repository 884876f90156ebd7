#!/bin/bash
# Builds everything and runs every test; installs what a new machine lacks.
set -e
cd "$(dirname "$0")"
missing=""
for p in mono-devel libgdiplus xvfb mariadb-server; do
    dpkg -s $p >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi
dotnet build GalvaNo.slnx -nologo -v q
# MariaDB for the data service tests: a datadir of its own, 127.0.0.1:13306 (tests/app.config), stopped on exit.
# NO_NULL_COLLATION_IDS: MySql.Data 6.9 cannot read the collations without an id that MariaDB 10.10+ lists.
db=$(mktemp -d)
trap 'kill $dbpid 2>/dev/null; wait; rm -rf $db' EXIT
mariadb-install-db --no-defaults --datadir=$db/data --user=root --auth-root-authentication-method=normal \
    --skip-test-db --lower-case-table-names=1 >$db/install.log 2>&1
mariadbd --no-defaults --datadir=$db/data --user=root --bind-address=127.0.0.1 --port=13306 --socket=$db/sock \
    --lower-case-table-names=1 --old-mode=NO_NULL_COLLATION_IDS >$db/server.log 2>&1 &
dbpid=$!
for i in $(seq 60); do
    mariadb --no-defaults -uroot --socket=$db/sock -e "select 1" >/dev/null 2>&1 && break
    sleep 0.5
done
mariadb --no-defaults -uroot --socket=$db/sock <002_ManagerCenterCls/sql/managercenter.sql
export MONO_IOMAP=all
set +e
xvfb-run -a mono tests/bin/Debug/xunit.console.exe tests/bin/Debug/Tests.dll "$@"
