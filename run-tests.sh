#!/bin/bash
# Builds the library and its tests, then runs the tests with the xunit console runner under Mono.
set -o pipefail
cd "$(dirname "$0")"
dotnet build tests -c Release || exit 1
PACKAGES=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
export MONO_IOMAP=all
# -noappdomain: Mono can hang while unloading the runner's test domain after the last test.
mono "$PACKAGES/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Release/net48/SpeechMagic.InterActive.Internal.Tests.dll -noappdomain | tee /tmp/xunit-summary.txt
STATUS=$?
grep 'Total:' /tmp/xunit-summary.txt | sed -E 's/.*Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+).*/\1 run, \3 failed, \2 errors/'
exit $STATUS
