#!/usr/bin/env bash
# Starts the tray agent with the stand-ins it needs (README, "Start"): the SQL Server stand-in on
# 14330 and the SOAP stand-in on 18080 (stubs/), and an SMTP server on 2525 (Debian's
# python3-aiosmtpd, mails kept in $DATOS/correo). The mode is config.xml's <aplicacion> beside the
# program (VelvaTro/bin/Debug/net48/config.xml).
set -euo pipefail
cd "$(dirname "$0")"
DATOS=${DATOS:-/tmp/velvatro}
mkdir -p "$DATOS/sql" "$DATOS/soap"
dotnet build VelvaTro.slnx
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll 14330 "$DATOS/sql" &
dotnet stubs/Soap/bin/Debug/net10.0/SoapStandIn.dll 18080 "$DATOS/soap" &
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox "$DATOS/correo" &
trap 'kill $(jobs -p) 2>/dev/null' EXIT
for puerto in 14330 18080 2525; do
  until (echo > /dev/tcp/127.0.0.1/$puerto) 2>/dev/null; do sleep 0.2; done
done
cd VelvaTro/bin/Debug/net48
MONO_IOMAP=all xvfb-run -a mono VelvaTro.exe
