#!/usr/bin/env bash
# Stand-in for the SMTP server (Gmail's in production): Debian's python3-aiosmtpd on 127.0.0.1,
# printing every message it takes. Usage: bash stubs/smtp-server.sh [PORT] (default 2525).
exec /usr/bin/python3 -m aiosmtpd -n -l "127.0.0.1:${1:-2525}"
