#!/usr/bin/env bash
# Stand-in for the phone/host: starts the app on the phone stand-in, with the server stand-in behind it.
#
#   stubs/PhoneHost/start.sh [PhoneHost options]      e.g. --prefs /tmp/p.json --seconds 8
#
# Builds what is needed (quietly, only when a source changed since the last build here), starts
# stubs/LotteryApi on the app's default address http://127.0.0.1 (data: LOTTERY_API_DATA, e.g.
# stubs/LotteryApi/data/maintenance.json, default its data/lottery.json), waits until it answers,
# runs the PhoneHost with the arguments given, then stops the server. With AULOTTERY_API_URL set,
# the app uses that server and none is started. The exit status is the PhoneHost's.
set -euo pipefail
root="$(cd "$(dirname "${BASH_SOURCE[0]}")/../.." && pwd)"
cd "$root"
host_dll=stubs/PhoneHost/bin/Debug/net10.0/PhoneHost.dll
api_dll=stubs/LotteryApi/bin/Debug/net10.0/LotteryApi.dll
log_dir="$(mktemp -d "${TMPDIR:-/tmp}/phonehost.XXXXXX")"

build() {   # build PROJECT: when it was never built here or a source changed since
  local project=$1 stamp
  stamp="$(dirname "$project")/obj/start.sh.built"
  if [[ -f $stamp ]] && [[ -z $(find AULottery.NET8.Common AuLottery.Maui stubs \
        \( -name bin -o -name obj \) -prune -o -type f -newer "$stamp" \
        \( -name '*.cs' -o -name '*.xaml' -o -name '*.csproj' -o -name '*.resx' -o -path '*/Raw/*' -o -path '*/data/*' \) \
        -print -quit) ]]; then
    return 0
  fi
  if ! dotnet build "$project" -nologo -v q >"$log_dir/build.log" 2>&1; then
    cat "$log_dir/build.log" >&2
    echo "start.sh: the build of $project failed" >&2
    exit 1
  fi
  touch "$stamp"
}
build stubs/PhoneHost/PhoneHost.csproj

server_pid=
stop_server() {
  if [[ -n $server_pid ]] && kill -0 "$server_pid" 2>/dev/null; then
    kill "$server_pid" 2>/dev/null || true
    wait "$server_pid" 2>/dev/null || true
  fi
  rm -rf "$log_dir"
}
trap stop_server EXIT

if [[ -z ${AULOTTERY_API_URL:-} ]]; then
  build stubs/LotteryApi/LotteryApi.csproj
  url=http://127.0.0.1
  data_args=()
  [[ -n ${LOTTERY_API_DATA:-} ]] && data_args=(--data "$(realpath "$LOTTERY_API_DATA")")
  : >"$log_dir/server.log"
  dotnet "$api_dll" --urls "$url:80" "${data_args[@]}" >>"$log_dir/server.log" 2>&1 &
  server_pid=$!
  for _ in $(seq 1 100); do
    if grep -qs "listening on" "$log_dir/server.log" && curl -fsS -o /dev/null "$url/api/AppInfo/Maintenance" 2>/dev/null; then
      break
    fi
    if ! kill -0 "$server_pid" 2>/dev/null; then
      cat "$log_dir/server.log" >&2
      echo "start.sh: the server stand-in did not start (is $url taken?)" >&2
      exit 1
    fi
    sleep 0.2
  done
  if ! kill -0 "$server_pid" 2>/dev/null || ! curl -fsS -o /dev/null "$url/api/AppInfo/Maintenance" 2>/dev/null; then
    cat "$log_dir/server.log" >&2
    echo "start.sh: the server stand-in does not answer at $url" >&2
    exit 1
  fi
fi

status=0
dotnet "$host_dll" "$@" || status=$?
exit "$status"
