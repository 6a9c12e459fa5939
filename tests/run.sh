#!/usr/bin/env bash
# Builds the solution and runs the tests under Mono on a virtual display of its own.
set -uo pipefail
cd "$(dirname "$0")/.."
dotnet build Teldalor.slnx -nologo -v q || exit 1
out=tests/bin/Debug/net48
# The runner runs from the test folder, so Application.ExecutablePath (and the database) is there.
cp -r "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/." "$out/"
disp=:$((100 + RANDOM % 400))
Xvfb $disp -screen 0 1280x1024x24 >/dev/null 2>&1 &
xpid=$!
for _ in $(seq 100); do DISPLAY=$disp xdpyinfo >/dev/null 2>&1 && break; sleep 0.1; done
(cd "$out" && DISPLAY=$disp MONO_IOMAP=all mono xunit.console.exe Teldalor.Tests.dll -noshadow "$@")
rc=$?
kill $xpid 2>/dev/null
exit $rc
