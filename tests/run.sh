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
python3 stubs/openai_standin.py "$STANDIN_PORT" "$KEY" & STANDIN_PID=$!
WP_STARTED=0
curl -s -o /dev/null "http://127.0.0.1:$WP_PORT/" || WP_STARTED=1
durdur() {
    kill "$STANDIN_PID" 2>/dev/null || true
    if [ "$WP_STARTED" = 1 ]; then
        pkill -f "php -S 127.0.0.1:$WP_PORT" || true
        mysqladmin shutdown 2>/dev/null || true
    fi
}
trap durdur EXIT
read -r WP_URL WP_USER WP_PASS < <(bash stubs/wordpress.sh "$WP_PORT" | tail -n 1)
export OPENAI_STANDIN="http://127.0.0.1:$STANDIN_PORT/{0}/{1}" OPENAI_STANDIN_KEY="$KEY" WP_URL WP_USER WP_PASS
MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x800x24" \
    mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
    tests/makaleAiBot.Tests/bin/Release/net48/makaleAiBot.Tests.dll -noshadow "$@"
