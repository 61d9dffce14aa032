#!/usr/bin/env bash
# Builds Packing, starts the SQL Server stand-in on the port that Packing.ini names (data in
# data/packing.db), runs Packing on the current display, and stops the stand-in when Packing ends.
set -e
cd "$(dirname "$0")"
dotnet build Packing.sln -nologo -v q
port=$(grep -oP '^ServerName=.*,\K\d+' src/Packing/Packing.ini)
mkdir -p data
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll "$port" data/packing.db src/Packing/db/schema.sql &
server=$!
trap 'kill $server' EXIT
for i in $(seq 100); do (exec 3<>/dev/tcp/127.0.0.1/"$port") 2>/dev/null && break; sleep 0.1; done
cd src/Packing/bin/Debug/net48
MONO_IOMAP=all mono Packing.exe
