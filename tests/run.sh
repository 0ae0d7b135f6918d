#!/usr/bin/env bash
# Builds the library and the tests, runs them under Mono and prints one line:
#   xunit: N passed, N failed, N skipped
set -euo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
dotnet build tests/FTM.Data.Tests/FTM.Data.Tests.csproj -c Release -nologo -v q -clp:NoSummary
XUNIT="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
rm -f test-results.xml
xvfb-run -a mono "$XUNIT" tests/FTM.Data.Tests/bin/Release/net48/FTM.Data.Tests.dll -nocolor -noshadow -xml test-results.xml || true
python3 - <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    root = ET.parse("test-results.xml").getroot()
except Exception as e:
    print("xunit: 0 passed, 1 failed, 0 skipped  (no results: %s)" % e); sys.exit(1)
p = f = s = 0
for a in root.iter("assembly"):
    p += int(a.get("passed", 0)); f += int(a.get("failed", 0)) + int(a.get("errors", 0)); s += int(a.get("skipped", 0))
print(f"xunit: {p} passed, {f} failed, {s} skipped")
sys.exit(1 if f or p == 0 else 0)
PY
