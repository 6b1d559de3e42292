#!/usr/bin/env bash
# Makes a sample installed server in folder $1 for the updater to update, on the stand-in host:
# an older CALVILIO.POS.Common.dll (the one built here, 1.0.0), AgoraServer.exe and ServerCfg.exe
# (scripts), hibernate.cfg.xml pointing at the SQL Server stand-in, server.settings.xml pointing at
# the licence server's stand-in, shared\updates with an old setup, and the "Ágora" service, which
# writes server.started once it runs. Build first (run-tests.sh or dotnet build CALVILIO.sln).
set -euo pipefail
stubs="$(cd "$(dirname "$0")" && pwd)"
install="$(mkdir -p "$1" && cd "$1" && pwd)"
mkdir -p "$install/shared/updates"
cp "$stubs/../src/POS/Common/bin/Debug/net48/CALVILIO.POS.Common.dll" "$install/"
printf '#!/bin/sh\nexec sleep 3600\n' > "$install/AgoraServer.exe"
printf '#!/bin/sh\necho "ServerCfg.exe ran in $(pwd)" >> "${CALVILIO_STUB_LOG:-/tmp/calvilio-stubs.log}"\n' > "$install/ServerCfg.exe"
chmod +x "$install/AgoraServer.exe" "$install/ServerCfg.exe"
touch "$install/shared/updates/setup.6.9.0.exe" "$install/shared/updates/version.xml" "$install/shared/updates/update.available"
cat > "$install/hibernate.cfg.xml" <<XML
<?xml version="1.0" encoding="utf-8"?>
<hibernate-configuration xmlns="urn:nhibernate-configuration-2.2">
  <session-factory>
    <property name="connection.connection_string">Data Source=127.0.0.1,${CALVILIO_SQL_PORT:-14330};Initial Catalog=agora;User ID=sa;Password=sa</property>
    <property name="proxyfactory.factory_class">NHibernate.Bytecode.DefaultProxyFactoryFactory, NHibernate</property>
  </session-factory>
</hibernate-configuration>
XML
cat > "$install/server.settings.xml" <<XML
<?xml version="1.0" encoding="utf-8"?>
<ServerSettings>
  <Hub>false</Hub>
  <AgoraCenter>http://127.0.0.1:${CALVILIO_ACTIVATION_PORT:-14380}</AgoraCenter>
</ServerSettings>
XML
. "$stubs/host.sh"
printf "sh -c 'touch \"%s/server.started\"; exec \"%s/AgoraServer.exe\"'\n" "$install" "$install" > "$CALVILIO_SERVICES_DIR/Ágora"
set_install_path "$install"
echo "Sample install made in $install"
