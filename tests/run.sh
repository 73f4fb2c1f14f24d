#!/usr/bin/env bash
# Builds everything, starts the local back office (stubs/Server) on its own port, runs the tests
# against it through the host, and stops the server. Usage: bash tests/run.sh [dotnet test args]
set -euo pipefail
cd "$(dirname "$0")/.."
build=$(dotnet build GarmeNo.slnx -nologo -v q 2>&1) || { echo "$build" >&2; exit 1; }
port=${GARMENO_TEST_PORT:-5081}
export GARMENO_SERVER="http://127.0.0.1:$port"
dotnet stubs/Server/bin/Debug/net10.0/GarmeNo.Server.dll --urls "$GARMENO_SERVER" > "${TMPDIR:-/tmp}/garmeno-server.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
for _ in $(seq 1 50); do
    (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break
    sleep 0.2
done
dotnet test tests/GarmeNo.Tests --no-build -nologo "$@"
