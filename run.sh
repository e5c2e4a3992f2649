#!/bin/sh
# Builds the program and starts it with the stand-ins from stubs/: two socat pty pairs for the
# width and height inputs (the program's ends /tmp/dro-width and /tmp/dro-height, the device ends
# /tmp/dro-width-dev and /tmp/dro-height-dev), a pty for the label printer (/tmp/dro-printer) whose
# output is copied into /tmp/dro-printer.txt, and the modem-line library that lets Mono open them.
# The parts database, "2D Parts.mdb" in this folder, is made from src/Parts.sql when missing.
set -e
cd "$(dirname "$0")"
dotnet build src -c Release -o build -v q -nologo
gcc -shared -fPIC -o build/ptyioctl.so stubs/ptyioctl.c -ldl
[ -f "2D Parts.mdb" ] || sqlite3 "2D Parts.mdb" < src/Parts.sql

for Axis in width height; do
    socat pty,raw,echo=0,link=/tmp/dro-$Axis pty,raw,echo=0,link=/tmp/dro-$Axis-dev &
    Stubs="$Stubs $!"
done
socat -u pty,raw,echo=0,link=/tmp/dro-printer OPEN:/tmp/dro-printer.txt,creat,append &
Stubs="$Stubs $!"
trap 'kill $Stubs 2>/dev/null' EXIT
sleep 1

LD_PRELOAD="$PWD/build/ptyioctl.so" mono build/DualInputVirtualDRO.exe
