#!/bin/sh
# Starts the site: PostgreSQL, the databases, the stand-in services (stubs/), the web
# application under fastcgi-mono-server4 and nginx on http://127.0.0.1:8080/.
# "./start.sh stop" ends what it started.
set -e
ROOT=$(cd "$(dirname "$0")" && pwd)
RUN=$ROOT/.run
mkdir -p "$RUN"
stop() {
    for p in nginx fastcgi standin; do
        [ -f "$RUN/$p.pid" ] && kill "$(cat "$RUN/$p.pid")" 2>/dev/null || true
        rm -f "$RUN/$p.pid"
    done
}
if [ "$1" = "stop" ]; then stop; exit 0; fi
stop
pg_ctlcluster 15 main start >/dev/null 2>&1 || true
"$ROOT/src/App_Data/setup-db.sh"
(cd "$ROOT/src" && dotnet build -nologo -v q EvneTix.csproj)
python3 "$ROOT/stubs/standin.py" 8090 >"$RUN/standin.out" 2>&1 &
echo $! >"$RUN/standin.pid"
fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:9000 >"$RUN/fastcgi.log" 2>&1 &
echo $! >"$RUN/fastcgi.pid"
sed -e "s#RUN#$RUN#g" -e "s#SRC#$ROOT/src#g" "$ROOT/nginx.conf" >"$RUN/nginx.conf"
nginx -c "$RUN/nginx.conf" -g 'daemon off;' >"$RUN/nginx.out" 2>&1 &
echo $! >"$RUN/nginx.pid"
# the first request compiles the site; wait for it
for i in $(seq 1 60); do
    curl -sf -o /dev/null http://127.0.0.1:8080/evnetix/about/privacy && break
    sleep 1
done
echo "site on http://127.0.0.1:8080/"
