#!/usr/bin/env bash
# Starts the game at its main menu; type commands (see README.md), or pipe a file of them in.
# Saved progress goes to the folder in $GAME_DATA (default: ~/.local/share/light-puzzle).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build host/Host.csproj -v q -nologo > /dev/null
exec dotnet host/bin/Debug/net10.0/Host.dll --data "${GAME_DATA:-$HOME/.local/share/light-puzzle}"
