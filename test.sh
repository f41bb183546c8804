#!/bin/sh
# Builds and runs all tests against fresh databases.
set -e
cd "$(dirname "$0")"
pg_ctlcluster 15 main start >/dev/null 2>&1 || true
src/App_Data/setup-db.sh reset >/dev/null
dotnet test tests/EvneTix.Tests "$@"
