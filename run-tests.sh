#!/usr/bin/env bash
# Installs what is missing (Mono, Xvfb), builds everything and runs all the tests.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v xauth >/dev/null; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb xauth
fi
dotnet build CALVILIO.sln
. stubs/host.sh
run="$(mktemp -d)"
start_sql_server "$run/agora.db"
start_activation_server
trap 'kill $CALVILIO_SQL_PID $CALVILIO_ACTIVATION_PID' EXIT
# A test that hangs on a dialog fails the run instead of holding it.
timeout 900 xvfb-run -a dotnet test CALVILIO.sln --no-build
