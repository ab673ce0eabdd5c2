#!/usr/bin/env bash
# Starts the backend stand-in (http://127.0.0.1:5080/) and the web client (http://127.0.0.1:5090/);
# Ctrl+C stops both.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build stubs/BackendStandIn/BackendStandIn.csproj
dotnet build CALDAFEN.PlayerUI.WebClient/CALDAFEN.PlayerUI.WebClient.csproj
dotnet run --no-build --project stubs/BackendStandIn &
standin=$!
trap 'kill $standin 2>/dev/null' EXIT
dotnet run --no-build --project CALDAFEN.PlayerUI.WebClient
