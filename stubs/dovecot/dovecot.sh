#!/usr/bin/env bash
# Stand-in for Gmail's IMAP server: starts or stops a private dovecot on 127.0.0.1 in a folder of its own.
#   dovecot.sh start DIR PORT [user:password ...]   (SIGNIN_URL: base of the sign-in stand-in for XOAUTH2 tokens)
#   dovecot.sh stop DIR
set -euo pipefail
cmd=$1 dir=$(realpath -m "$2")
case $cmd in
start)
  port=$3; shift 3
  mkdir -p "$dir/mail" "$dir/run/state"
  chmod 755 "$dir"; chown dovecot:dovecot "$dir/mail"
  sed -e "s|DIR|$dir|g" -e "s|PORT|$port|g" "$(dirname "$0")/dovecot.conf.in" > "$dir/dovecot.conf"
  # Without a sign-in stand-in to check tokens, XOAUTH2 is not offered.
  [ -n "${SIGNIN_URL:-}" ] || sed -i 's/^auth_mechanisms = plain login .*/auth_mechanisms = plain login/' "$dir/dovecot.conf"
  url=${SIGNIN_URL:-http://127.0.0.1:1}/tokeninfo?access_token=
  printf 'introspection_mode = get\nintrospection_url = %s\ntokeninfo_url = %s\nusername_attribute = email\n' "$url" "$url" > "$dir/oauth2.conf"
  touch "$dir/users"
  for u in "$@"; do echo "${u%%:*}:{PLAIN}${u#*:}::::::" >> "$dir/users"; done
  dovecot -c "$dir/dovecot.conf"
  for _ in $(seq 100); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && exit 0; sleep 0.1; done
  echo "dovecot did not listen on $port; see $dir/dovecot.log" >&2; exit 1 ;;
stop)
  [ -f "$dir/run/master.pid" ] && kill "$(cat "$dir/run/master.pid")" || exit 0
  for _ in $(seq 100); do [ -f "$dir/run/master.pid" ] || exit 0; sleep 0.1; done ;;
*) echo "usage: $0 start DIR PORT [user:password ...] | stop DIR" >&2; exit 2 ;;
esac
