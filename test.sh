#!/usr/bin/env bash
# Restores, builds everything and runs every test under Mono in a virtual display.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build BIMReview.sln -nologo -v:q
export MONO_IOMAP=all
xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" build/BIMReview.Tests.dll -noshadow "$@"
