#!/bin/bash
# Installs and starts what ChildCare needs on Debian (run as root): packages, MariaDB with the
# childcare database, CUPS with the PDF printer, Xvfb on :99. Safe to run again.
set -e
cd "$(dirname "$0")/.."
export DEBIAN_FRONTEND=noninteractive

missing=""
for pc in mono-complete:mono xvfb:Xvfb xauth:xauth mariadb-server:mysqld cups:cupsd \
          imagemagick:import poppler-utils:pdftoppm xdotool:xdotool xdg-utils:xdg-open openbox:openbox; do
  command -v "${pc#*:}" >/dev/null || missing="$missing ${pc%%:*}"
done
for p in libgdiplus printer-driver-cups-pdf; do
  dpkg -s "$p" 2>/dev/null | grep -q '^Status: install ok installed' || missing="$missing $p"
done
if [ -n "$missing" ]; then
  echo "installing:$missing"
  apt-get update -qq
  apt-get install -y -qq $missing >/dev/null
fi

if ! mysqladmin ping >/dev/null 2>&1; then
  echo "starting MariaDB"
  mysqld_safe >/dev/null 2>&1 &
  for i in $(seq 60); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
  mysqladmin ping >/dev/null
fi
if [ -z "$(mysql -uroot -N -e "SELECT 1 FROM mysql.user WHERE user='childcare' AND host='localhost'")" ]; then
  echo "creating MariaDB user childcare"
  mysql -uroot -e "CREATE USER 'childcare'@'localhost' IDENTIFIED BY 'childcare';
    GRANT ALL PRIVILEGES ON \`childcare%\`.* TO 'childcare'@'localhost';"
fi
if [ -z "$(mysql -uroot -N -e "SHOW DATABASES LIKE 'childcare'")" ]; then
  echo "creating database childcare"
  mysql -uroot -e "CREATE DATABASE childcare CHARACTER SET utf8mb4"
  mysql -uroot childcare < db/schema.sql
fi

if ! lpstat -r 2>/dev/null | grep -q 'scheduler is running'; then
  echo "starting cupsd"
  cupsd
  for i in $(seq 30); do [ -S /run/cups/cups.sock ] && lpstat -r | grep -q 'scheduler is running' && break; sleep 1; done
fi
if ! lpstat -p PDF >/dev/null 2>&1; then
  echo "adding printer PDF"
  lpadmin -p PDF -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd -o PageSize=Letter
  lpadmin -d PDF
fi

if ! DISPLAY=:99 xdotool getdisplaygeometry >/dev/null 2>&1; then
  echo "starting Xvfb :99 with a window manager"
  Xvfb :99 -screen 0 1920x1080x24 >/dev/null 2>&1 &
  for i in $(seq 30); do DISPLAY=:99 xdotool getdisplaygeometry >/dev/null 2>&1 && break; sleep 1; done
  DISPLAY=:99 openbox >/dev/null 2>&1 &
fi
