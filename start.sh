#!/bin/sh
# Builds everything and starts the host stand-in (GPHost) with the add-ins of its settings
# (stubs/GPHost/App.config), under the current display, or a virtual one when there is none.
set -e
cd "$(dirname "$0")"
dotnet build LannoTro.sln
export MONO_IOMAP=all
if [ -n "$DISPLAY" ]; then
    exec mono stubs/GPHost/bin/Debug/GPHost.exe "$@"
else
    exec xvfb-run -a mono stubs/GPHost/bin/Debug/GPHost.exe "$@"
fi
