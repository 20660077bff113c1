#!/usr/bin/env bash
# Arranca el servicio en http://127.0.0.1:8080/WSade2100Config.asmx con su servidor SMTP de prueba (127.0.0.1:2525).
# Ctrl+C lo detiene todo.
set -e
cd "$(dirname "$0")/002_Helper"
dotnet build src/GlobServiceFE.csproj
# KeyConfig.xml de ejemplo para la empresa de prueba
ruc=20123456789
mkdir -p src/App_Data/$ruc/CONFIG
[ -f src/App_Data/$ruc/CONFIG/KeyConfig.xml ] || cp src/App_Data/KeyConfig.xml src/App_Data/$ruc/CONFIG/
trap 'kill 0' EXIT
export MONO_IOMAP=all
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 &
(cd src && fastcgi-mono-server4 /applications=/:. /socket=tcp:127.0.0.1:9000) &
nginx -p "$PWD" -c nginx.conf -g 'daemon off;'
