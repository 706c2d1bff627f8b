#!/bin/sh
# Stand-in de l'application que TUpdater lance : affiche les arguments reçus et les fichiers
# que les paquets de stubs/update-server modifient.
cd "$(dirname "$0")"
echo "Application lancée avec les arguments : $*"
echo "version.txt : $(cat version.txt)"
if [ -f modules/module.txt ]; then
    echo "modules/module.txt : $(cat modules/module.txt)"
fi
