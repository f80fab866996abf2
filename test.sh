#!/usr/bin/env bash
# Builds the whole solution and runs every test under Mono (see README.md).
set -eo pipefail
cd "$(dirname "$0")"
dotnet build OfficeRecovery.sln -c Debug -nologo -v minimal
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: *//')
MONO_IOMAP=all mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/OfficeRecovery.Tests/bin/Debug/net48/OfficeRecovery.Tests.dll -parallel none "$@"
