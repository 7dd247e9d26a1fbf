#!/usr/bin/env bash
# Starts GartaRix on http://127.0.0.1:${PORT:-5000}/ after `dotnet build SourceCode/GartaRix.sln`:
# migrates and seeds the database, points the setting WEENGINEIP at the engine stand-in,
# starts the MQTT broker (mosquitto) and the engine stand-in, then serves the site.
set -euo pipefail
cd "$(dirname "$0")"
export PATH="$PATH:/usr/sbin"
DB=SourceCode/GartaRix.Web/App_Data/GartaRix.db
mono SourceCode/GartaRix.Migrator/bin/GartaRix.Migrator.exe
sqlite3 "$DB" "UPDATE Sys_Settings SET Value='http://127.0.0.1:5026' WHERE Name='WEENGINEIP'"
mosquitto -p 1883 & BROKER=$!
sleep 1
mono stubs/EngineStandIn/bin/Debug/net48/EngineStandIn.exe 5026 127.0.0.1 1883 & ENGINE=$!
trap 'kill $BROKER $ENGINE 2>/dev/null' EXIT
mono stubs/WebHost/bin/Debug/net48/WebHost.exe SourceCode/GartaRix.Web "${PORT:-5000}"
