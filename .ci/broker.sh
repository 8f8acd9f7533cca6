#!/usr/bin/env bash
# Test MQTT broker: Debian's mosquitto on 127.0.0.1 with a TLS listener (port 18883, user qualatix).
# Makes a throw-away CA and server certificate (CN/SAN 127.0.0.1 and localhost), trusts the CA on this
# machine (update-ca-certificates, Mono's cert-sync) and starts mosquitto. Safe to run again: it keeps
# what is there and does nothing while the port is open. The tests call it when the port is closed.
set -euo pipefail
DIR=/tmp/qualatix-mqtt
PORT=18883
SUDO=""; [ "$(id -u)" = 0 ] || SUDO=sudo

listening() { (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; }
listening && exit 0

mkdir -p "$DIR"; cd "$DIR"
if [ ! -s server.crt ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=QualaTix test CA" \
    -keyout ca.key -out ca.crt 2>/dev/null
  openssl req -newkey rsa:2048 -nodes -subj "/CN=127.0.0.1" -keyout server.key -out server.csr 2>/dev/null
  printf 'subjectAltName=IP:127.0.0.1,DNS:localhost\nbasicConstraints=CA:FALSE\nextendedKeyUsage=serverAuth\n' > server.ext
  openssl x509 -req -in server.csr -CA ca.crt -CAkey ca.key -CAcreateserial -days 3650 \
    -extfile server.ext -out server.crt 2>/dev/null
fi

TRUSTED=/usr/local/share/ca-certificates/qualatix-test-ca.crt
if ! cmp -s ca.crt "$TRUSTED"; then
  $SUDO cp ca.crt "$TRUSTED"
  $SUDO update-ca-certificates >/dev/null 2>&1
  $SUDO cert-sync --quiet /etc/ssl/certs/ca-certificates.crt
fi

[ -s passwd ] || { : > passwd; mosquitto_passwd -b passwd qualatix qualatix-test; }
cat > mosquitto.conf <<EOF
user $(id -un)
listener $PORT 127.0.0.1
cafile $DIR/ca.crt
certfile $DIR/server.crt
keyfile $DIR/server.key
tls_version tlsv1.2
allow_anonymous false
password_file $DIR/passwd
log_dest file $DIR/mosquitto.log
EOF
mosquitto -c mosquitto.conf -d
for _ in $(seq 50); do listening && exit 0; sleep 0.1; done
echo "mosquitto did not open port $PORT; see $DIR/mosquitto.log" >&2
exit 1
