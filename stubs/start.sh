#!/bin/bash
# Starts the tool's window beside the device stand-in, each in its own network namespace (stubs/netns.sh); the window
# runs under xvfb-run when there is no display. Arguments are stand-in settings (Key=Value or a file) over
# stubs/DeviceStub/device.txt. The stand-in ends with the window, and the namespaces with both.
cd "$(dirname "$0")/.."
dotnet build GalvaNo.slnx -nologo -v q >/dev/null || exit 1
export MONO_IOMAP=all
exec bash stubs/netns.sh bash -c '
ip netns exec $GALVA_DEV_NS mono stubs/DeviceStub/bin/Debug/DeviceStub.exe "$@" &
[ -n "$DISPLAY" ] || x="xvfb-run -a"
cd 003_GalvaNo/bin/Debug && $x mono GalvaNo.exe
kill $!' start "$@"
