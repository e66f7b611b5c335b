#!/bin/bash
# Compila y arranca myhome como lo usan sus usuarios: el sustituto del Web API (stubs/WebApi),
# fastcgi-mono-server4 con el sitio y nginx delante. Uso: bash start.sh [puerto_sitio] [puerto_webapi] [carpeta]
# La carpeta (run/ por omisión) guarda la copia del sitio, la base del Web API (webapi.db), los correos (correo/) y las bitácoras (logs/).
set -e
cd "$(dirname "$0")"
SITIO=${1:-8080}; API=${2:-5080}; RUN=$(realpath -m "${3:-run}"); FCGI=$((SITIO + 1000))
if [ -z "$NOBUILD" ]; then
    dotnet build src/myhome/myhome.csproj -nologo -v q
    dotnet build stubs/WebApi/WebApi.csproj -nologo -v q
fi
rm -rf "$RUN/site" "$RUN/tmp"
mkdir -p "$RUN/correo" "$RUN/logs" "$RUN/tmp"
cp -r src/myhome "$RUN/site"
rm -rf "$RUN/site/obj"
sed -i -e "s#http://127.0.0.1:5080/#http://127.0.0.1:$API/#" -e "s#/tmp/myhome/correo#$RUN/correo#" -e "s#/tmp/myhome/logs#$RUN/logs#" "$RUN/site/Web.config"
cat > "$RUN/nginx.conf" <<EOF
user root;
daemon off;
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/logs/nginx-error.log;
events {}
http {
    access_log $RUN/logs/nginx-access.log;
    client_body_temp_path $RUN/tmp/body;
    fastcgi_temp_path $RUN/tmp/fastcgi;
    proxy_temp_path $RUN/tmp/proxy;
    uwsgi_temp_path $RUN/tmp/uwsgi;
    scgi_temp_path $RUN/tmp/scgi;
    client_max_body_size 20m;
    server {
        listen 127.0.0.1:$SITIO;
        root $RUN/site;
        location / {
            fastcgi_pass 127.0.0.1:$FCGI;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
EOF
trap 'kill $(jobs -p) 2>/dev/null' EXIT INT TERM
dotnet stubs/WebApi/bin/Debug/net10.0/WebApi.dll "$API" "$RUN/webapi.db" > "$RUN/logs/webapi.log" 2>&1 &
MONO_IOMAP=all fastcgi-mono-server4 --applications=/:"$RUN/site" --socket=tcp:127.0.0.1:$FCGI > "$RUN/logs/fastcgi.log" 2>&1 &
nginx -c "$RUN/nginx.conf" &
for i in $(seq 1 120); do
    if curl -s -o /dev/null -m 5 "http://127.0.0.1:$API/" && curl -sf -o /dev/null -m 60 "http://127.0.0.1:$SITIO/"; then break; fi
    sleep 1
done
echo "myhome: http://127.0.0.1:$SITIO/"
wait
