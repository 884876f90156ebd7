# Sourced: starts a MariaDB of its own (temporary datadir, 127.0.0.1:13306 as tests/app.config and the example's
# App.config say), loads managercenter.sql, and stops it when the sourcing shell exits.
# NO_NULL_COLLATION_IDS: MySql.Data 6.9 cannot read the collations without an id that MariaDB 10.10+ lists.
db=$(mktemp -d)
trap 'kill $dbpid 2>/dev/null; wait $dbpid; rm -rf $db' EXIT
mariadb-install-db --no-defaults --datadir=$db/data --user=root --auth-root-authentication-method=normal \
    --skip-test-db --lower-case-table-names=1 >$db/install.log 2>&1
mariadbd --no-defaults --datadir=$db/data --user=root --bind-address=127.0.0.1 --port=13306 --socket=$db/sock \
    --lower-case-table-names=1 --old-mode=NO_NULL_COLLATION_IDS >$db/server.log 2>&1 &
dbpid=$!
for i in $(seq 60); do
    mariadb --no-defaults -uroot --socket=$db/sock -e "select 1" >/dev/null 2>&1 && break
    sleep 0.5
done
mariadb --no-defaults -uroot --socket=$db/sock <"$(dirname "${BASH_SOURCE[0]}")/managercenter.sql"
