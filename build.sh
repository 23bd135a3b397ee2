#!/usr/bin/env bash
# Restores, builds the solution and runs the tests under Mono (a window-opening test needs X: xvfb-run).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build DesignReview.slnx -v q -nologo
runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow -parallel none -xml test-results.xml "$@"
