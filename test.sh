#!/usr/bin/env bash
# Builds the solution and runs its tests. First it installs, with apt-get, the outside programs
# the tests use (Redis, an SMTP server, Chromium; all Debian packages), starts the two servers on
# 127.0.0.1 and tells the tests their ports; it stops what it started when it ends.
set -euo pipefail
cd "$(dirname "$0")"

need=()
command -v redis-server >/dev/null || need+=(redis-server)
/usr/bin/python3 -c 'import aiosmtpd' 2>/dev/null || need+=(python3-aiosmtpd)
[ -x /usr/bin/chromium ] || need+=(chromium)
if [ ${#need[@]} -gt 0 ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y "${need[@]}"
fi

free_port() {
    /usr/bin/python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])'
}

wait_port() {
    for _ in $(seq 100); do
        (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
        sleep 0.1
    done
    echo "nothing listens on port $1" >&2
    return 1
}

pids=()
export TEST_MAILDIR=$(mktemp -d)
cleanup() {
    kill "${pids[@]}" 2>/dev/null || true
    rm -rf "$TEST_MAILDIR"
}
trap cleanup EXIT

export TEST_REDIS_PORT=$(free_port)
redis-server --bind 127.0.0.1 --port "$TEST_REDIS_PORT" --save '' --appendonly no >/dev/null &
pids+=($!)

export TEST_SMTP_PORT=$(free_port)
mkdir -p "$TEST_MAILDIR"/{cur,new,tmp}
/usr/bin/python3 -m aiosmtpd -n -l "127.0.0.1:$TEST_SMTP_PORT" -c aiosmtpd.handlers.Mailbox "$TEST_MAILDIR" &
pids+=($!)

# The browser download host can't be reached here: PuppeteerSharp launches Debian's Chromium.
export PUPPETEER_EXECUTABLE_PATH=/usr/bin/chromium

wait_port "$TEST_REDIS_PORT"
wait_port "$TEST_SMTP_PORT"
dotnet build DORVILIO.UTILS.slnx
dotnet test DORVILIO.UTILS.slnx --no-build
