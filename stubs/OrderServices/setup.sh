#!/usr/bin/env bash
# Starts the stand-in orders and film-id services (order_services.py) on 127.0.0.1:8731 in the background,
# holding their data in /var/lib/quabetro-orders. Safe to run again (restarts it).
set -euo pipefail
DATA=/var/lib/quabetro-orders
mkdir -p "$DATA"
[ -f /run/quabetro-orders.pid ] && kill "$(cat /run/quabetro-orders.pid)" 2>/dev/null && sleep 1 || true
nohup python3 "$(dirname "$0")/order_services.py" serve "$DATA" >"$DATA/server.log" 2>&1 &
echo $! > /run/quabetro-orders.pid
for _ in $(seq 50); do (echo > /dev/tcp/127.0.0.1/8731) 2>/dev/null && exit 0; sleep 0.1; done
echo "order services did not start" >&2; exit 1
