#!/usr/bin/env bash
# Starts the site: MariaDB (database, user and tables made when missing), the build into site/bin,
# fastcgi-mono-server4 serving site/, and nginx in front of it on 127.0.0.1:$PORT (default 8080;
# fastcgi listens on the next port).
set -euo pipefail
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FCGI=127.0.0.1:$((PORT + 1))
RUN=${RUN_DIR:-/tmp/invoicing}
SITE=$PWD/site
mkdir -p "$RUN" "$SITE/images" "$SITE/upinvoice"

service mariadb start >/dev/null
mysql -e "CREATE DATABASE IF NOT EXISTS invoicing CHARACTER SET utf8mb4;
  CREATE USER IF NOT EXISTS 'invoicing'@'localhost' IDENTIFIED BY 'invoicing';
  GRANT ALL ON invoicing.* TO 'invoicing'@'localhost';"
mysql invoicing < "$SITE/App_Data/schema.sql"

dotnet build src/Invoicing.csproj -nologo -v q

[ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null || true
[ -f "$RUN/fcgi.pid" ] && kill "$(cat "$RUN/fcgi.pid")" 2>/dev/null || true
sleep 1
nohup fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:$FCGI > "$RUN/fcgi.log" 2>&1 &
echo $! > "$RUN/fcgi.pid"
cat > "$RUN/nginx.conf" <<CONF
pid $RUN/nginx.pid;
error_log $RUN/nginx.log;
events {}
http {
    access_log off;
    client_max_body_size 4m;
    server {
        listen 127.0.0.1:$PORT;
        root $SITE;
        index Default.aspx;
        # Uploaded files are only ever sent back as they are, never run.
        location /upinvoice/ {
            include /etc/nginx/mime.types;
        }
        location / {
            fastcgi_pass $FCGI;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
nginx -c "$RUN/nginx.conf"
for i in $(seq 120); do
    curl -fs -o /dev/null "http://127.0.0.1:$PORT/login.aspx" && { echo "The site is at http://127.0.0.1:$PORT/"; exit 0; }
    sleep 1
done
echo "The site did not answer; see $RUN/fcgi.log and $RUN/nginx.log" >&2
exit 1
