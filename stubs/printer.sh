#!/usr/bin/env bash
# Stand-in for a real printer: CUPS with a cups-pdf queue named PDF, from Debian's cups and
# printer-driver-cups-pdf. Installs them where missing, starts cupsd and adds the queue; running it
# again does no harm. A job sent to PDF lands as a PDF file in the cups-pdf output folder (~/PDF of
# the user who prints); with --file the program prints PostScript into that file instead.
set -euo pipefail
packages="cups printer-driver-cups-pdf"
if ! dpkg -s $packages >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
fi
if ! lpstat -r | grep -q "is running"; then
    cupsd
    until lpstat -r | grep -q "is running"; do sleep 1; done
fi
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -E -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
