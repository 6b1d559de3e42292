#!/usr/bin/env bash
# Starts the updater against the install folder $1 on the stand-ins: seeds the host, sets the
# registry's InstallPath to $1, starts the SQL Server stand-in (database $1/agora.db) and the licence
# server's stand-in, and runs the updater with stubs/bin as working directory and on PATH.
set -euo pipefail
cd "$(dirname "$0")"
updater="$PWD/src/POS/Updater/bin/Debug/net48/CALVILIO.POS.Updater.exe"
[ -f "$updater" ] || dotnet build CALVILIO.sln
install="$(cd "$1" && pwd)"
. stubs/host.sh
set_install_path "$install"
start_sql_server "$install/agora.db"
start_activation_server
trap 'kill $CALVILIO_SQL_PID $CALVILIO_ACTIVATION_PID' EXIT
cd stubs/bin
if [ -n "${DISPLAY:-}" ]; then mono "$updater"; else xvfb-run -a mono "$updater"; fi
