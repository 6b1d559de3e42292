# Seeds the stand-in Windows host for a run; source it (". stubs/host.sh").
# Writes the OS build (CALVILIO_OS_BUILD, 19045 by default) and the .NET Framework release
# (CALVILIO_NET_RELEASE, 528040 by default) into Mono's registry, where Microsoft.Win32.Registry
# reads them; puts stubs/bin first on PATH, the advapi32 stand-in on LD_LIBRARY_PATH and the
# service folder (CALVILIO_SERVICES_DIR, stubs/run/services by default) in place.
stubs="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
registry="${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/software/microsoft"
mkdir -p "$registry/windows nt/currentversion" "$registry/net framework setup/ndp/v4/full"
printf '<values>\n<value name="CurrentBuildNumber"\ntype="string">%s</value>\n</values>\n' "${CALVILIO_OS_BUILD:-19045}" \
	> "$registry/windows nt/currentversion/values.xml"
printf '<values>\n<value name="Release"\ntype="int">%s</value>\n</values>\n' "${CALVILIO_NET_RELEASE:-528040}" \
	> "$registry/net framework setup/ndp/v4/full/values.xml"
export CALVILIO_STUBS="$stubs"
export CALVILIO_SERVICES_DIR="${CALVILIO_SERVICES_DIR:-$stubs/run/services}"
mkdir -p "$CALVILIO_SERVICES_DIR"
export PATH="$stubs/bin:$PATH"
export MONO_IOMAP=all
export LD_LIBRARY_PATH="$stubs/advapi32${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"

# Starts the SQL Server stand-in (stubs/SqlServer, built by the solution) on 127.0.0.1 at
# CALVILIO_SQL_PORT (14330 by default) over the SQLite database file $1, and waits until it listens.
start_sql_server() {
	export CALVILIO_SQL_PORT="${CALVILIO_SQL_PORT:-14330}"
	dotnet "$stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll" "$CALVILIO_SQL_PORT" "$1" &
	CALVILIO_SQL_PID=$!
	wait_for_port "$CALVILIO_SQL_PORT"
}

wait_for_port() {
	for _ in $(seq 100); do
		(exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
		sleep 0.1
	done
	echo "nothing listens on 127.0.0.1:$1" >&2
	return 1
}

# Starts the licence server's stand-in (stubs/ActivationServer) on 127.0.0.1 at
# CALVILIO_ACTIVATION_PORT (14380 by default); server.settings.xml's AgoraCenter points at it.
start_activation_server() {
	export CALVILIO_ACTIVATION_PORT="${CALVILIO_ACTIVATION_PORT:-14380}"
	dotnet "$stubs/ActivationServer/bin/Debug/net10.0/ActivationServerStandIn.dll" "$CALVILIO_ACTIVATION_PORT" &
	CALVILIO_ACTIVATION_PID=$!
	wait_for_port "$CALVILIO_ACTIVATION_PORT"
}

# Sets the registry's InstallPath (HKLM\Software\CALVILIO Microelectronics\Agora) to $1, keeping
# the key's other values (dmac).
set_install_path() {
	local key="${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/software/calvilio microelectronics/agora"
	mkdir -p "$key"
	[ -f "$key/values.xml" ] || printf '<values>\n</values>\n' > "$key/values.xml"
	awk -v path="$1" '
		/^<value name="InstallPath"$/ { skip = 1; next }
		skip { skip = 0; next }
		/^<\/values>/ { gsub(/&/, "\\&amp;", path); gsub(/</, "\\&lt;", path); print "<value name=\"InstallPath\"\ntype=\"string\">" path "</value>" }
		{ print }' "$key/values.xml" > "$key/values.xml.new" && mv "$key/values.xml.new" "$key/values.xml"
}
