#!/usr/bin/env bash
# Starts the game: the report server's stand-in on a free loopback port, then the example pointed
# at it. Arguments go to the example (a command file; without one, commands are read from stdin).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build stubs/ReportServer/ReportServer.csproj -v q -nologo >/dev/null
dotnet build example/Example.csproj -v q -nologo >/dev/null
log=$(mktemp)
stubs/ReportServer/bin/Debug/net10.0/ReportServer --port 0 --log "${REPORT_LOG:-/dev/null}" >"$log" &
server=$!
trap 'kill -TERM $server 2>/dev/null; sed "s/^/[report server] /" "$log"; rm -f "$log"' EXIT
until grep -q "listening on" "$log"; do sleep 0.1; done
url=$(sed -n 's/^listening on \(http:[^ ]*\)\/$/\1/p' "$log")
example/bin/Debug/net10.0/Example --report "$url" "$@"
