#!/usr/bin/env bash
# Starts the app here: builds, starts the local back office (stubs/Server) unless one answers
# already, then the app through the host (stubs/Host), which reads its commands from stdin.
# The phone's app data folder is $GARMENO_HOME (default .run/home): it stays between starts, as on
# a phone. Usage: bash stubs/start.sh [< commands.txt]
set -euo pipefail
cd "$(dirname "$0")/.."
build=$(dotnet build GarmeNo.slnx -nologo -v q 2>&1) || { echo "$build" >&2; exit 1; }
export GARMENO_SERVER=${GARMENO_SERVER:-http://127.0.0.1:5080}
port=${GARMENO_SERVER##*:}
port=${port%%/*}
mkdir -p .run
if ! (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null; then
    dotnet stubs/Server/bin/Debug/net10.0/GarmeNo.Server.dll --urls "$GARMENO_SERVER" > .run/server.log 2>&1 &
    server=$!
    trap 'kill $server 2>/dev/null || true' EXIT
    for _ in $(seq 1 50); do
        (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break
        sleep 0.2
    done
fi
export HOME=${GARMENO_HOME:-$PWD/.run/home}
mkdir -p "$HOME"
dotnet stubs/Host/bin/Debug/net10.0/Host.dll "$@"
