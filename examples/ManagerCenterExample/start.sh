#!/bin/bash
# Starts the ManagerCenterCls example window with a MariaDB of its own (002_ManagerCenterCls/sql/mariadb.sh,
# 127.0.0.1:13306 as App.config says) holding the rows of sample.sql; the server stops when the window closes.
cd "$(dirname "$0")/../.."
dotnet build GalvaNo.slnx -nologo -v q >/dev/null || exit 1
. 002_ManagerCenterCls/sql/mariadb.sh
mariadb --no-defaults -uroot --socket=$db/sock managercenter <examples/ManagerCenterExample/sample.sql
[ -n "$DISPLAY" ] || x="xvfb-run -a"
MONO_IOMAP=all $x mono examples/ManagerCenterExample/bin/Debug/ManagerCenterExample.exe
