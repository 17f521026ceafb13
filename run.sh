#!/usr/bin/env bash
# ./run.sh test  : installs what is missing, builds, starts the SQL Server stand-in on a new
#                  database, runs every test under Xvfb and stops the stand-in.
# ./run.sh start : starts the stand-in on plant.db in the background, then the station window
#                  (under Xvfb where there is no display).
set -euo pipefail
cd "$(dirname "$0")"
PORT=14330
export MONO_IOMAP=all

missing=""
for pkg in mono-complete xvfb xauth fonts-noto-cjk; do
  dpkg -s "$pkg" >/dev/null 2>&1 || missing="$missing $pkg"
done
if [ -n "$missing" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi
dotnet build stubs/SqlServerStandIn -c Release -v q -nologo >/dev/null

start_standin() {
  dotnet stubs/SqlServerStandIn/bin/Release/net10.0/SqlServerStandIn.dll "$PORT" "$1" src/Schema.sql "$2" &
  STANDIN=$!
  trap 'kill $STANDIN 2>/dev/null || true' EXIT
  for _ in $(seq 50); do
    (echo > "/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && return 0
    sleep 0.2
  done
  echo "the SQL Server stand-in did not start" >&2
  exit 1
}

case "${1:-test}" in
  test)
    rm -f test.db test.db-wal test.db-shm standin.log
    start_standin test.db standin.log
    xvfb-run -a -s "-screen 0 1280x1024x24" dotnet test tests/PunchAndWeld.Tests
    ;;
  start)
    dotnet build src/PunchAndWeld.csproj -v q -nologo >/dev/null
    start_standin plant.db standin.log
    if [ -n "${DISPLAY:-}" ]; then
      mono src/bin/Debug/net48/PunchAndWeld.exe
    else
      xvfb-run -a -s "-screen 0 1280x1024x24" mono src/bin/Debug/net48/PunchAndWeld.exe
    fi
    ;;
  *)
    echo "usage: ./run.sh test | start" >&2
    exit 2
    ;;
esac
