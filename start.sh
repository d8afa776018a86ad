#!/usr/bin/env bash
# Builds, starts the stand-in API server on 127.0.0.1 and runs the program, which reads the
# device's input lines from standard input (see README). Arguments go to the program (--pc, --scene NAME).
set -euo pipefail
cd "$(dirname "$0")"
port="${STANDIN_PORT:-5080}"
dotnet build -v q -nologo Game.csproj >&2
dotnet build -v q -nologo stubs/Server/Server.csproj >&2
dotnet stubs/Server/bin/Debug/net10.0/Server.dll --port "$port" &
server=$!
trap 'kill "$server" 2>/dev/null || true' EXIT
for _ in $(seq 50); do
    (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
    sleep 0.1
done
STANDIN_HOSTS="${STANDIN_HOSTS:-*=127.0.0.1:$port}" dotnet bin/Debug/net10.0/Game.dll "$@"
