#!/bin/sh
# Builds every part and runs all tests under Mono: makes short clips with ffmpeg (one over an
# hour long), starts the stand-in server of stubs/ and points http_proxy at it, links Debian's
# ffmpeg beside YouTube.dll as ffmpeg.exe and starts with an empty per-user data folder.
set -e
cd "$(dirname "$0")"
dotnet build Program.slnx
work=$(mktemp -d)
clips="$work/clips"
mkdir "$clips" "$work/data"
ffmpeg -v error -f lavfi -i testsrc=size=160x120:rate=25 -f lavfi -i sine=frequency=440 -t 3 -c:v mpeg4 -c:a libmp3lame "$clips/Sunset Beach.mp4"
ffmpeg -v error -f lavfi -i color=size=16x16:rate=1 -f lavfi -i anullsrc=r=8000:cl=mono -t 3723 -c:v mpeg4 -c:a flac "$clips/Long Night Drive.mkv"
bin=tests/bin/Debug/net48
ln -sf "$(command -v ffmpeg)" "$bin/ffmpeg.exe"
python3 stubs/youtube_server.py "$clips" YouTube.Dynamic/bin/Debug/net48/YouTube.Dynamic.dll 0 > "$work/server.log" 2>&1 &
server=$!
trap 'kill $server; rm -rf "$work"' EXIT
while ! grep -q Serving "$work/server.log"; do kill -0 $server; sleep 0.2; done
port=$(sed -n 's/^Serving on 127.0.0.1:\([0-9]*\)$/\1/p' "$work/server.log")
http_proxy=http://127.0.0.1:$port XDG_DATA_HOME="$work/data" TMPDIR="$work" MONO_IOMAP=all TEST_CLIPS="$clips" \
  xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  "$bin/Tests.dll" -noshadow < /dev/null
