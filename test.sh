#!/usr/bin/env bash
# Installs what the build and the tests need, then builds and runs the tests.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete mono-fastcgi-server4 nginx-light curl git
fi
npm ci --no-audit --no-fund
dotnet test tests/ObteLio.Tests "$@"
