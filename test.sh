#!/bin/bash
# Builds everything and runs every test; installs what a new machine lacks.
set -e
cd "$(dirname "$0")"
missing=""
for p in mono-devel libgdiplus xvfb iproute2 mariadb-server; do
    dpkg -s $p >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi
dotnet build GalvaNo.slnx -nologo -v q
export MONO_IOMAP=all
set +e
# The whole run goes inside the tool's network namespace (stubs/netns.sh), with its MariaDB: the device tests start
# the stand-in in the other one ($GALVA_DEV_NS), and the tool's search broadcast never leaves the pair.
bash stubs/netns.sh bash -c '. 002_ManagerCenterCls/sql/mariadb.sh
    xvfb-run -a mono tests/bin/Debug/xunit.console.exe tests/bin/Debug/Tests.dll "$@"' _ "$@"
