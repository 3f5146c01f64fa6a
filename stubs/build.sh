#!/bin/bash
# Builds the native stand-ins (see the comment at the top of each source) into OUTDIR:
#   OUTDIR/device.wtq  OUTDIR/ECGRawx86.dll  OUTDIR/libwin32ex.so  OUTDIR/Plugins/AutoNumber.dll
# Usage: bash stubs/build.sh OUTDIR      (quiet on success, non-zero exit on any error)
set -euo pipefail
if [ $# -ne 1 ]; then
    echo "usage: bash $0 OUTDIR" >&2
    exit 2
fi
src="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
out="$1"
mkdir -p "$out/Plugins"
CC="${CC:-gcc}"
flags=(-shared -fPIC -O2 -Wall)
"$CC" "${flags[@]}" -o "$out/device.wtq"           "$src/device/device.c"   -lpthread -lm
"$CC" "${flags[@]}" -o "$out/ECGRawx86.dll"        "$src/ecgraw/ecgraw.c"   -lpthread -lm
"$CC" "${flags[@]}" -o "$out/libwin32ex.so"        "$src/win32/win32ex.c"   -ldl -lpthread
"$CC" "${flags[@]}" -o "$out/Plugins/AutoNumber.dll" "$src/plugin/plugin.c"
