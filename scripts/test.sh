#!/usr/bin/env bash
# 构建并测试：以新数据库启动站点，运行 tests/ 的 xunit 测试，结束后停止站点
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
trap 'bash "$root/scripts/stop.sh"' EXIT
bash "$root/scripts/start.sh" --fresh
set +e
dotnet test "$root/tests/PelviVio.Tests.csproj" -nologo "$@" | tee "$root/.run/test.log"
status=${PIPESTATUS[0]}
sed -nE 's/.*Failed: +([0-9]+), Passed: +([0-9]+).*/\2 passed, \1 failed/p' "$root/.run/test.log"
exit $status
