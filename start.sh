#!/bin/sh
# Builds the app and starts it in the device shell: one command a line on standard input.
set -e
cd "$(dirname "$0")"
dotnet build stubs/DeviceShell/DeviceShell.csproj -nologo -v q >&2
exec mono stubs/DeviceShell/bin/Debug/net48/DeviceShell.exe "$@"
