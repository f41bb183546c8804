#!/bin/sh
# Builds and runs all tests against fresh databases.
set -e
cd "$(dirname "$0")"
pg_ctlcluster 15 main start >/dev/null 2>&1 || true
src/App_Data/setup-db.sh reset >/dev/null
status=0
dotnet test tests/EvneTix.Tests "$@" || status=$?
# the tests start the stand-in services when none runs; end them
pkill -f "$(pwd)/src/../stubs/standin.py" 2>/dev/null || true
exit $status
