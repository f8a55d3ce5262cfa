#!/bin/sh
# Builds the app, its stand-ins and the tests, then runs the tests under Mono.
set -e
cd "$(dirname "$0")"
dotnet build tests/iSalesDroid.Tests/iSalesDroid.Tests.csproj -nologo -v q
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/iSalesDroid.Tests/bin/Debug/net48/iSalesDroid.Tests.dll -noshadow -parallel none "$@"
