#!/usr/bin/env bash
# Starts the level server stand-in on 127.0.0.1 and the game at its main menu, with http_proxy
# pointing the game's requests at the server. Type commands (see README.md), or pipe a file of them
# in. Saved progress goes to $GAME_DATA (default ~/.local/share/light-puzzle); the server listens on
# $LEVEL_SERVER_PORT (default 8086) and keeps what is uploaded until this script ends.
set -euo pipefail
cd "$(dirname "$0")"
port="${LEVEL_SERVER_PORT:-8086}"
dotnet build host/Host.csproj -v q -nologo > /dev/null
dotnet build stubs/LevelServer/LevelServer.csproj -v q -nologo > /dev/null
dotnet stubs/LevelServer/bin/Debug/net10.0/LevelServer.dll --port "$port" > /dev/null &
server=$!
trap 'kill $server 2> /dev/null' EXIT
for _ in $(seq 100); do (exec 3<> "/dev/tcp/127.0.0.1/$port") 2> /dev/null && break; sleep 0.1; done
http_proxy="http://127.0.0.1:$port" dotnet host/bin/Debug/net10.0/Host.dll --data "${GAME_DATA:-$HOME/.local/share/light-puzzle}"
