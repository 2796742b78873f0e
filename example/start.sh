#!/usr/bin/env bash
# Starts the game: builds it, starts the stand-in servers (backend on 8400, matchmaking on 8500, the
# ports of the game's Config and MMServerConfig assets), runs the host program until the game quits
# or the given number of frames has run, then stops the servers.
# Usage: bash example/start.sh [frames]
set -e
cd "$(dirname "$0")/.."

echo "Building..."
for project in stubs/BackendServer/BackendServer.csproj stubs/MatchmakingServer/MatchmakingServer.csproj example/Host/Host.csproj; do
    # The build's output is shown only when it fails.
    output=$(dotnet build "$project" -nologo -v q 2>&1) || { echo "$output"; exit 1; }
done

servers=()
stop_servers() {
    for pid in "${servers[@]}"; do
        kill "$pid" 2>/dev/null || true
    done
    wait 2>/dev/null || true
}
trap stop_servers EXIT

dotnet stubs/BackendServer/bin/Debug/net10.0/BackendServer.dll 8400 > >(sed -u 's/^/[backend] /') 2>&1 &
servers+=($!)
dotnet stubs/MatchmakingServer/bin/Debug/net10.0/MatchmakingServer.dll 8500 > >(sed -u 's/^/[matchmaking] /') 2>&1 &
servers+=($!)

# The game's first request goes to the backend at start, so it must be listening by then; the
# matchmaking server is first asked when a battle is sought.
for _ in $(seq 100); do
    (echo > /dev/tcp/127.0.0.1/8400) 2>/dev/null && break
    sleep 0.1
done

dotnet example/Host/bin/Debug/net10.0/Host.dll "$@"
