#!/usr/bin/env bash
# Serial line stand-in: joins a pseudo-terminal (LINK, default /dev/ttyUSB0) to the fiscal device
# stand-in's serial line port (PORT, default 8001) with socat, so that the program sees a serial
# port. It also builds ptyioctl.so, which the program must preload: Mono's SerialPort sets the
# modem lines, which a pseudo-terminal refuses.
#   stubs/serial-line.sh [LINK] [PORT]
set -eu
link=${1:-/dev/ttyUSB0}
port=${2:-8001}
here=$(cd "$(dirname "$0")" && pwd)
gcc -shared -fPIC -o "$here/serial/ptyioctl.so" "$here/serial/ptyioctl.c" -ldl
echo "Start the program with: LD_PRELOAD=$here/serial/ptyioctl.so mono src/FMReaderRO/bin/Debug/net48/FMReaderRO.exe"
exec socat PTY,link="$link",raw,echo=0 TCP:127.0.0.1:"$port"
