#!/bin/sh
# Stand-in for the belt PLC of the loading screen (045) on a serial line: the peer of a socat pseudo-terminal pair.
# Each line added to the first file is written once as a frame (printf %b escapes: \0210\01\0\0\026 is 88 01 00 00 16,
# "belt started"); every byte the client sends is appended to the second file.
# Usage: socat PTY,link=COM3,raw,echo=0 SYSTEM:"sh belt-plc.sh frames.txt received.bin"
parent=$$
(
  n=0
  while kill -0 "$parent" 2>/dev/null; do
    c=$(wc -l < "$1")
    while [ "$n" -lt "$c" ]; do
      n=$((n + 1))
      printf '%b' "$(sed -n "${n}p" "$1")" || exit 0
    done
    sleep 0.05
  done
) &
exec cat >> "$2"
