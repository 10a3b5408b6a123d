#!/bin/bash
# Builds BKCollection and serves it on http://127.0.0.1:${PORT:-8080}/ until stopped.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FPORT=$((PORT+1))
ROOT=$PWD/src/BKCollection
dotnet build "$ROOT/BKCollection.csproj" -nologo -v q
[ -f "$ROOT/App_Data/BK.db" ] || sqlite3 "$ROOT/App_Data/BK.db" < "$ROOT/App_Data/BK.sql"
RUN=$(mktemp -d)
chmod 755 "$RUN" # nginx workers keep large request and response bodies here
sed -e "s#RUN#$RUN#g" -e "s#FPORT#$FPORT#g" -e "s#PORT#$PORT#g" nginx.conf > "$RUN/nginx.conf"
fastcgi-mono-server4 /applications=/:"$ROOT" /socket=tcp:127.0.0.1:$FPORT &
MONO=$!
trap 'kill $MONO; rm -rf "$RUN"' EXIT
nginx -c "$RUN/nginx.conf" -p "$RUN"
