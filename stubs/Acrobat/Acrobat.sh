#!/bin/sh
# Stand-in for Adobe Acrobat's command-line printing and the label printer. Called as
# "/t FILE PRINTER", it prints by copying FILE to printed/PRINTER/NNNN.pdf beside this script, one
# new numbered file per call. Called otherwise it does nothing. It keeps nothing running.
[ "$1" = "/t" ] && [ -n "$2" ] || exit 0
dir="$(dirname "$0")/printed/${3:-default}"
mkdir -p "$dir"
n=$(($(ls "$dir" | wc -l) + 1))
cp "$2" "$dir/$(printf '%04d' "$n").pdf"
