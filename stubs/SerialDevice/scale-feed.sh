#!/bin/sh
# Stand-in for a scale on a serial line: the peer of a socat pseudo-terminal pair. Every 50 ms it writes the last line of
# the file given (the frame for what is on the pan; printf %b escapes such as \r\n and \002 are honoured), so editing the
# file changes the weight. Usage: socat PTY,link=COM1,raw,echo=0 SYSTEM:"sh scale-feed.sh frames.txt"
while :; do
  printf '%b' "$(tail -n 1 "$1")" || exit 0
  sleep 0.05
done
