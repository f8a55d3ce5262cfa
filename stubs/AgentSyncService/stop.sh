#!/bin/sh
# Stops the back-office replacement that start.sh PORT started (by its pid file).
PORT="${1:?usage: stop.sh PORT}"
PIDFILE="/tmp/agentsync-$PORT.pid"
[ -f "$PIDFILE" ] || exit 0
PID="$(cat "$PIDFILE")"
kill "$PID" 2>/dev/null
i=0
while kill -0 "$PID" 2>/dev/null && [ $i -lt 50 ]; do i=$((i + 1)); sleep 0.1; done
kill -9 "$PID" 2>/dev/null
rm -f "$PIDFILE"
exit 0
