#!/bin/bash
# Commande de démarrage (README) : construit TUpdater dans un dossier d'installation neuf, y place
# l'application stand-in stubs/app.sh, sert le site stand-in stubs/update-server, puis lance
# TUpdater.exe avec les arguments reçus.
set -e
root="$(cd "$(dirname "$0")/.." && pwd)"
install="$(mktemp -d)"
dotnet build "$root/src" -o "$install" -nologo -v q > /dev/null
cp "$root/stubs/app.sh" "$install/app.sh"
chmod +x "$install/app.sh"
echo "Application 1.0" > "$install/version.txt"
echo "Dossier d'installation : $install"

python3 -m http.server 8000 --bind 127.0.0.1 --directory "$root/stubs/update-server" > /dev/null 2>&1 &
server=$!
trap 'kill $server' EXIT
until python3 -c "import urllib.request; urllib.request.urlopen('http://127.0.0.1:8000/updates.xml')" 2> /dev/null; do
    kill -0 $server
    sleep 0.2
done

MONO_IOMAP=all mono "$install/TUpdater.exe" "$@"
