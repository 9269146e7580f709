#!/bin/bash
# Not a stand-in: starts Debian's real WordPress (packages wordpress, php-cli, php-mysql,
# mariadb-server) with MariaDB and PHP's built-in server on this machine, for runs and tests
# of makaleAiBot. Safe to run again. Usage (as root): bash stubs/wordpress.sh [PORT=8080]
# Last stdout line: "http://127.0.0.1:PORT admin APPPASSWORD" (a new application password
# each run, for Basic auth); all else goes to stderr. php -S hands non-files to index.php,
# so /wp-json/wp/v2/... works as is; the router only serves uploads from /var/lib/wordpress.
set -euo pipefail
exec 3>&1 1>&2
PORT=${1:-8080}
URL="http://127.0.0.1:$PORT"
DBPASS=wp-local-db-pass
ADMINPASS=admin-local-pass
SOCK=/run/mysqld/mysqld.sock

missing=()
for p in wordpress php-cli php-mysql mariadb-server curl; do
  dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q 'ok installed' || missing+=("$p")
done
[ ${#missing[@]} -eq 0 ] || { apt-get update -q &&
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q --no-install-recommends "${missing[@]}"; }

if ! mysqladmin ping >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld && rm -f "$SOCK"
  setsid nohup mysqld_safe </dev/null >/tmp/mysqld_safe.log 2>&1 3>&- &
fi
for i in $(seq 60); do [ -S "$SOCK" ] && mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
mysqladmin ping >/dev/null || { echo "MariaDB did not start"; exit 1; }
mysql <<SQL
CREATE DATABASE IF NOT EXISTS wordpress;
CREATE USER IF NOT EXISTS 'wordpress'@'localhost' IDENTIFIED BY '$DBPASS';
GRANT ALL PRIVILEGES ON wordpress.* TO 'wordpress'@'localhost';
FLUSH PRIVILEGES;
SQL

cat >/etc/wordpress/config-127.0.0.1.php <<PHP
<?php
define('DB_NAME', 'wordpress');
define('DB_USER', 'wordpress');
define('DB_PASSWORD', '$DBPASS');
define('DB_HOST', 'localhost');
define('WP_ENVIRONMENT_TYPE', 'local');
PHP

ROUTER=/tmp/wordpress-router.php
cat >"$ROUTER" <<'PHP'
<?php
$p = parse_url($_SERVER['REQUEST_URI'], PHP_URL_PATH);
$f = '/var/lib/wordpress' . $p;
if (strpos($p, '/wp-content/uploads/') !== 0 || strpos($p, '..') !== false || !is_file($f)) return false;
header('Content-Type: ' . mime_content_type($f));
readfile($f);
PHP

answers() { [ "$(curl -s -o /dev/null -m 5 -w '%{http_code}' "$URL/wp-includes/version.php")" != 000 ]; }
if ! answers; then
  PHP_CLI_SERVER_WORKERS=4 setsid nohup php -S "127.0.0.1:$PORT" -t /usr/share/wordpress "$ROUTER" \
    </dev/null >"/tmp/wordpress-php-$PORT.log" 2>&1 3>&- &
  echo "php -S on $PORT: process group $! (stop: kill -- -$!), log /tmp/wordpress-php-$PORT.log"
fi
for i in $(seq 30); do answers && break; sleep 1; done
answers || { echo "php -S does not answer on $PORT"; exit 1; }

installed() { [ -n "$(mysql -N wordpress -e "SELECT 1 FROM wp_options WHERE option_name='siteurl'" 2>/dev/null)" ]; }
if ! installed; then
  curl -s -o /dev/null "$URL/wp-admin/install.php?step=2" --data-urlencode weblog_title=makaleAiBot \
    -d user_name=admin --data-urlencode admin_password=$ADMINPASS \
    --data-urlencode admin_password2=$ADMINPASS -d pw_weak=1 \
    --data-urlencode admin_email=admin@example.com -d blog_public=0
  installed
fi

cat >/tmp/wordpress-setup.php <<'PHP'
<?php
$_SERVER['HTTP_HOST'] = '127.0.0.1';
require '/usr/share/wordpress/wp-load.php';
update_option('siteurl', 'http://127.0.0.1:' . $argv[1]);
update_option('home', 'http://127.0.0.1:' . $argv[1]);
global $wp_rewrite;  // not update_option: the rules must be built from the new structure
$wp_rewrite->set_permalink_structure('/%postname%/');
flush_rewrite_rules();
foreach (array('Teknoloji', 'Sağlık') as $c)
    if (!term_exists($c, 'category')) wp_insert_term($c, 'category');
$r = WP_Application_Passwords::create_new_application_password(1,
    array('name' => 'makaleAiBot-' . time() . '-' . getmypid()));
if (is_wp_error($r)) { fwrite(STDERR, $r->get_error_message() . "\n"); exit(1); }
echo $r[0], "\n";
PHP
APPPW=$(php /tmp/wordpress-setup.php "$PORT" | tail -n 1)
[ -n "$APPPW" ]

CATS=$(curl -s -m 20 "$URL/wp-json/wp/v2/categories")
[ "${CATS:0:1}" = "[" ] || { echo "/wp-json/ gives no JSON"; exit 1; }
echo "$URL admin $APPPW" >&3
