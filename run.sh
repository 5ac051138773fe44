#!/usr/bin/env bash
# bash run.sh start: the app with the board stand-in plugged in, in run/ (its working directory).
# bash run.sh test:  the tests.
# Both build everything first, and preload the modem-line shim, which lets SerialPort's DtrEnable
# work on the board stand-in's pseudo-terminal.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p stubs/Board/bin
gcc -shared -fPIC -O2 -o stubs/Board/bin/libmodemlines.so stubs/Board/modem-lines.c -ldl
export LD_PRELOAD="$PWD/stubs/Board/bin/libmodemlines.so"
case "${1:-start}" in
  test)
    dotnet test tests/ControllerKeyMapper.Tests/ControllerKeyMapper.Tests.csproj
    ;;
  start)
    dotnet build stubs/Board/Board.csproj
    mkdir -p run && cd run
    dotnet ../stubs/Board/bin/Debug/net10.0/Board.dll "${BOARD_PORT:-COM7}" &
    board=$!
    trap 'kill $board 2>/dev/null; wait $board 2>/dev/null' EXIT
    until [ -e "${BOARD_PORT:-COM7}" ]; do sleep 0.2; done
    dotnet ../src/bin/Debug/net10.0/ControllerKeyMapper.dll
    ;;
esac
