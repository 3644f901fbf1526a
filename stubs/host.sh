#!/usr/bin/env bash
# Local ASP.NET host for the stand-in services and the example pages: Mono's fastcgi-mono-server4
# behind nginx, both bound to 127.0.0.1 (xsp4 does not start on this Mono).
#   stubs/host.sh start DIR PORT   serve DIR as the site root at http://127.0.0.1:PORT/
#   stubs/host.sh stop PORT
# With TLS_PORT, TLS_CERT and TLS_KEY set, nginx also serves the site over https on TLS_PORT;
# with TLS_CLIENT_CA set too, it asks for a client certificate signed by that CA.
# State (configuration, logs, process ids) is kept in /tmp/gallevio-host-PORT.
set -e
cmd=$1
if [ "$cmd" = start ]; then dir=$(cd "$2" && pwd); port=$3; else port=$2; fi
state=/tmp/gallevio-host-$port
fcgi=$((port + 1000))

stop()
{
    [ -f "$state/nginx.pid" ] && kill "$(cat "$state/nginx.pid")" 2>/dev/null || true
    [ -f "$state/fastcgi.pid" ] && kill "$(cat "$state/fastcgi.pid")" 2>/dev/null || true
    rm -f "$state/nginx.pid" "$state/fastcgi.pid"
}

case "$cmd" in
start)
    stop
    mkdir -p "$state/tmp"
    tls=""
    if [ -n "$TLS_PORT" ]; then
        tls="listen 127.0.0.1:$TLS_PORT ssl; ssl_certificate $TLS_CERT; ssl_certificate_key $TLS_KEY;"
        if [ -n "$TLS_CLIENT_CA" ]; then
            tls="$tls ssl_client_certificate $TLS_CLIENT_CA; ssl_verify_client on;"
        fi
    fi
    cat > "$state/nginx.conf" <<CONF
pid $state/nginx.pid;
error_log $state/error.log;
events { worker_connections 64; }
http {
    access_log off;
    client_body_temp_path $state/tmp/body;
    fastcgi_temp_path $state/tmp/fastcgi;
    proxy_temp_path $state/tmp/proxy;
    uwsgi_temp_path $state/tmp/uwsgi;
    scgi_temp_path $state/tmp/scgi;
    server {
        listen 127.0.0.1:$port;
        $tls
        root $dir;
        location / {
            fastcgi_pass 127.0.0.1:$fcgi;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
    nohup fastcgi-mono-server4 /applications=/:"$dir"/ /socket=tcp:127.0.0.1:$fcgi \
        > "$state/fastcgi.log" 2>&1 < /dev/null &
    echo $! > "$state/fastcgi.pid"
    nginx -c "$state/nginx.conf"
    # The first request compiles the site, so wait until the host answers.
    for i in $(seq 1 60); do
        code=$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$port/" || true)
        if [ "$code" != 000 ] && [ "$code" != 502 ]; then exit 0; fi
        sleep 1
    done
    echo "host on port $port did not answer" >&2
    exit 1
    ;;
stop)
    stop
    ;;
*)
    echo "usage: $0 start DIR PORT | stop PORT" >&2
    exit 2
    ;;
esac
