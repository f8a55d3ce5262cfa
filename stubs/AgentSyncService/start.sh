#!/bin/sh
# Starts the back-office replacement (AgentSyncService.asmx) on 127.0.0.1:PORT in the background and prints its URL.
# It is hosted by bin/AgentSyncService.exe, which takes xsp4's arguments: Debian's xsp4 4.2 does not load on Mono 6.8.
# Usage: start.sh PORT. Its store is $AGENTSYNC_DB (default /tmp/agentsync-PORT.db3), made from seed.sql when missing;
# its pid goes to /tmp/agentsync-PORT.pid and its log to /tmp/agentsync-PORT.log. stop.sh PORT stops it.
set -e
PORT="${1:?usage: start.sh PORT}"
DIR="$(cd "$(dirname "$0")" && pwd)"
PIDFILE="/tmp/agentsync-$PORT.pid"
LOG="/tmp/agentsync-$PORT.log"
URL="http://127.0.0.1:$PORT/AgentSyncService.asmx"
export AGENTSYNC_DB="${AGENTSYNC_DB:-/tmp/agentsync-$PORT.db3}"

if [ ! -f "$DIR/bin/AgentSyncService.exe" ] || [ -n "$(find "$DIR/src" "$DIR/AgentSyncService.csproj" "$DIR/../../ORD/src/MobileLibrary/AgentSyncService.cs" -newer "$DIR/bin/AgentSyncService.exe" 2>/dev/null)" ]; then
  dotnet build "$DIR/AgentSyncService.csproj" -nologo -v q >"$LOG" 2>&1 || { cat "$LOG" >&2; exit 1; }
fi

if [ -f "$PIDFILE" ] && kill -0 "$(cat "$PIDFILE")" 2>/dev/null; then
  echo "already running (pid $(cat "$PIDFILE"))" >&2
  exit 1
fi

nohup mono "$DIR/bin/AgentSyncService.exe" --address 127.0.0.1 --port "$PORT" --root "$DIR" >>"$LOG" 2>&1 </dev/null &
echo $! >"$PIDFILE"

# The first request compiles the page, so the wait is generous.
i=0
until curl -sf -o /dev/null "$URL?wsdl" 2>/dev/null || wget -q -O /dev/null "$URL?wsdl" 2>/dev/null; do
  i=$((i + 1))
  if [ $i -ge 120 ] || ! kill -0 "$(cat "$PIDFILE")" 2>/dev/null; then
    echo "AgentSyncService did not start; see $LOG" >&2
    kill "$(cat "$PIDFILE")" 2>/dev/null || true
    rm -f "$PIDFILE"
    exit 1
  fi
  sleep 0.5
done
echo "$URL"
