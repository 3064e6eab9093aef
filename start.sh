#!/bin/bash
# Starts the game-server stand-in on 127.0.0.1, then the Player (the start); the server stops with it.
set -e
cd "$(dirname "$0")"
PORT=${GAME_SERVER_PORT:-8787}
export GAME_SERVER_PORT=$PORT GAME_SERVER_URL=http://127.0.0.1:$PORT
dotnet build stubs/GameServer/GameServer.csproj -v:q -nologo
dotnet build stubs/Player/Player.csproj -v:q -nologo
dotnet run --no-build --project stubs/GameServer/GameServer.csproj -- $PORT &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
sleep 2
dotnet run --no-build --project stubs/Player/Player.csproj -- "$@"
