#!/usr/bin/env bash
# Builds the whole suite, then runs every test project under Mono with xunit's console runner.
set -eu
cd "$(dirname "$0")/.."
dotnet build Sollanix.sln -nologo -v:q -clp:NoSummary
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
status=0
for dll in tests/*/bin/Debug/*.Tests.dll; do
    mono "$runner" "$dll" -parallel none || status=1
done
exit $status
