#!/usr/bin/env bash
# Installs what the program and its tests need on Debian: Mono with Windows Forms, Xvfb, and a libgdiplus
# of Debian's own version built from Debian's source with cairo text, since the packaged pango build draws
# fonts from a PrivateFontCollection as boxes. Run as root.
set -euo pipefail
export DEBIAN_FRONTEND=noninteractive

if ! grep -rqs '^Types: deb-src\|^deb-src ' /etc/apt/sources.list /etc/apt/sources.list.d/; then
    if [ -f /etc/apt/sources.list.d/debian.sources ]; then
        sed 's/^Types: deb$/Types: deb-src/' /etc/apt/sources.list.d/debian.sources > /etc/apt/sources.list.d/deb-src.sources
    else
        sed -n 's/^deb /deb-src /p' /etc/apt/sources.list > /etc/apt/sources.list.d/deb-src.list
    fi
fi
apt-get update
apt-get install -y mono-devel libmono-system-windows-forms4.0-cil libgdiplus xvfb xauth python3 \
    dpkg-dev build-essential autoconf automake libtool libglib2.0-dev libx11-dev libxt-dev libfontconfig1-dev \
    libfreetype6-dev libxft-dev libpng-dev libjpeg-dev libtiff-dev libgif-dev libexif-dev libcairo2-dev

# Mono loads /usr/lib/libgdiplus.so.0 (its dllmap); replace it while it is still the pango build.
if ldd /usr/lib/libgdiplus.so.0 | grep -q pango; then
    build=$(mktemp -d)
    (
        cd "$build"
        apt-get source libgdiplus
        cd libgdiplus-*/
        # With no libpango1.0-dev installed, configure picks cairo text.
        ./configure --prefix=/usr
        make -C src -j"$(nproc)"
        cp src/.libs/libgdiplus.so.0.0.0 /usr/lib/libgdiplus.so.0.0.0
    )
    rm -rf "$build"
fi
