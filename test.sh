#!/bin/sh
# Builds everything and runs every test (xunit console under Mono, in a virtual X display).
set -e
cd "$(dirname "$0")"
dotnet build LannoTro.sln
NUGET="${NUGET_PACKAGES:-$HOME/.nuget/packages}"
xvfb-run -a mono "$NUGET/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/LannoTro.Tests/bin/Debug/LannoTro.Tests.dll "$@"
