#!/usr/bin/env bash
# Starts or stops the site: fastcgi-mono-server4 behind nginx on 127.0.0.1.
#   ./site.sh start [port]   builds when needed, lays out the site in $OBTELIO_RUN_DIR and serves it
#   ./site.sh stop [port]
# Settings: ObteLio_<Key>=value in the environment (e.g. ObteLio_DocumentationPath=/path/to/docs).
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
command=${1:-}
port=${2:-${PORT:-8080}}
run=${OBTELIO_RUN_DIR:-$root/.run/$port}

stop() {
    for name in nginx fastcgi; do
        if [ -f "$run/$name.pid" ]; then
            kill "$(cat "$run/$name.pid")" 2>/dev/null || true
            rm -f "$run/$name.pid"
        fi
    done
    rm -f "$run/fastcgi.sock"
}

build() {
    local stamp=$root/.build/stamp
    if [ -f "$stamp" ] && [ -z "$(find "$root/src" "$root/stubs" -newer "$stamp" -type f -print -quit)" ]; then
        return
    fi
    dotnet build "$root/src/ObteLio.csproj" -c Release -o "$root/.build/bin" -nologo -v q
    dotnet build "$root/stubs/LESSCompiler/LESSCompiler.csproj" -c Release -o "$root/.build/LESSCompiler" -nologo -v q
    touch "$stamp"
}

setting() {
    local key=$1 value=$2 var="ObteLio_$1"
    value=${!var:-$value}
    value=${value//&/&amp;}
    sed -i "s|key=\"ObteLio.$key\" value=\"[^\"]*\"|key=\"ObteLio.$key\" value=\"${value//|/\\|}\"|" "$run/app/web.config"
}

start() {
    stop
    build
    app=$run/app
    rm -rf "$app"
    mkdir -p "$run/docs" "$run/sdk" "$run/tmp"
    cp -r "$root/site" "$app"
    cp -r "$root/.build/bin" "$app/bin"
    mkdir -p "$app/Resources/LESSCompiler"
    cp -r "$root/.build/LESSCompiler/." "$app/Resources/LESSCompiler/"
    cat > "$app/Resources/LESSCompiler/LESSCompiler.exe.config" <<CONF
<configuration><appSettings><add key="lessc" value="$root/node_modules/less/bin/lessc" /></appSettings></configuration>
CONF
    cp "$root/node_modules/knockout/build/output/knockout-latest.js" "$app/resources/scripts/knockout-3.5.0.js"

    setting DocumentationPath "$run/docs"
    setting HtmlContentPath "$app"
    setting SdkDocsPath "$run/sdk"
    setting LogFilePath "$run/obtelio.log"
    for key in OutputAnalytics DisallowIndexing LocalDevelopment LogEnabled MinimumLogLevel SslEnabled GitPath; do
        var="ObteLio_$key"
        if [ -n "${!var:-}" ]; then setting "$key" ""; fi
    done

    cat > "$run/nginx.conf" <<CONF
$( [ "$(id -u)" = 0 ] && echo "user root;" )
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
    access_log off;
    client_body_temp_path $run/tmp/body;
    fastcgi_temp_path $run/tmp/fastcgi;
    proxy_temp_path $run/tmp/proxy;
    uwsgi_temp_path $run/tmp/uwsgi;
    scgi_temp_path $run/tmp/scgi;
    server {
        listen 127.0.0.1:$port;
        root $app;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SERVER_NAME \$host;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass unix:$run/fastcgi.sock;
        }
    }
}
CONF
    MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$app" /socket=unix:"$run/fastcgi.sock" \
        /logfile="$run/fastcgi.log" > "$run/fastcgi.out" 2>&1 &
    echo $! > "$run/fastcgi.pid"
    nginx -p "$run" -c "$run/nginx.conf"

    for _ in $(seq 1 120); do
        status=$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$port/robots.txt" || true)
        if [ "$status" != 000 ] && [ "$status" != 502 ]; then
            echo "Site on http://127.0.0.1:$port/ (files in $run)"
            return
        fi
        sleep 0.5
    done
    echo "The site did not answer; see $run/fastcgi.out" >&2
    exit 1
}

case "$command" in
    start) start ;;
    stop) stop ;;
    *) echo "usage: $0 start|stop [port]" >&2; exit 2 ;;
esac
