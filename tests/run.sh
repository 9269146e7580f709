#!/bin/bash
# Builds the program and its tests, starts the OpenAI stand-in (stubs/openai_standin.py) and the real
# WordPress (stubs/wordpress.sh) on this machine, runs every test under Xvfb and stops what it started.
# Extra arguments go to xunit.console (e.g. -class makaleAiBot.Tests.PencereTests).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/makaleAiBot.Tests -c Release -v q -nologo
STANDIN_PORT=${STANDIN_PORT:-5055}
WP_PORT=${WP_PORT:-8080}
KEY=test-anahtar
# The tests write the settings file and the templates beside it: the user's are set aside and put back.
AYARLAR=/usr/share/makaleAiBot YEDEK=$(mktemp -d "$AYARLAR.yedek.XXXXXX") WP_LOG=$(mktemp)
[ ! -e "$AYARLAR" ] || mv "$AYARLAR" "$YEDEK/"
DB_STARTED=0
mysqladmin ping >/dev/null 2>&1 || DB_STARTED=1
python3 stubs/openai_standin.py "$STANDIN_PORT" "$KEY" & STANDIN_PID=$!
durdur() {
    kill "$STANDIN_PID" 2>/dev/null || true
    PHP_PGID=$(sed -n 's/^php -S on .*: process group \([0-9]*\).*/\1/p' "$WP_LOG")
    [ -z "$PHP_PGID" ] || kill -- -"$PHP_PGID" 2>/dev/null || true
    [ "$DB_STARTED" = 0 ] || mysqladmin shutdown 2>/dev/null || true
    rm -rf "$AYARLAR" && { [ ! -e "$YEDEK/makaleAiBot" ] || mv "$YEDEK/makaleAiBot" "$AYARLAR"; }
    rm -rf "$YEDEK" "$WP_LOG"
}
trap durdur EXIT
read -r WP_URL WP_USER WP_PASS < <(bash stubs/wordpress.sh "$WP_PORT" 2> >(tee "$WP_LOG" >&2) | tail -n 1)
export OPENAI_STANDIN="http://127.0.0.1:$STANDIN_PORT/{0}/{1}" OPENAI_STANDIN_KEY="$KEY" WP_URL WP_USER WP_PASS
MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x800x24" \
    mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
    tests/makaleAiBot.Tests/bin/Release/net48/makaleAiBot.Tests.dll -noshadow "$@"
