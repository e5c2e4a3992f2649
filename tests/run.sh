#!/bin/sh
# Builds the program and its tests, then runs the tests with the modem-line stand-in loaded and a
# fresh home folder, so that the registry settings they write are not the user's own.
set -e
cd "$(dirname "$0")/.."
dotnet build tests -v q -nologo
mkdir -p build
gcc -shared -fPIC -o build/ptyioctl.so stubs/ptyioctl.c -ldl
HOME=$(mktemp -d) LD_PRELOAD="$PWD/build/ptyioctl.so" timeout 900 dotnet test tests --no-build
