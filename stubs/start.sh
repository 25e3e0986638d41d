#!/usr/bin/env bash
# Starts the replacement server, then the device with the app; the server stops with the device.
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
port=${EVVENIX_PORT:-8080}
export EVVENIX_WSURL=${EVVENIX_WSURL:-http://127.0.0.1:$port/Service.asmx}
export EVVENIX_TWITTER_URL=${EVVENIX_TWITTER_URL:-http://127.0.0.1:$port}
export EVVENIX_FACEBOOK_URL=${EVVENIX_FACEBOOK_URL:-http://127.0.0.1:$port}

mono stubs/Server/bin/Debug/net48/Server.exe --port "$port" --data ./server-data > server.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for i in $(seq 1 100); do grep -q Listening server.log 2>/dev/null && break; sleep 0.2; done

mono stubs/Device/bin/Debug/net48/Device.exe --data ./data
