#!/usr/bin/env bash
# STAND-IN: the instrument starting the updater from an inserted USB flash drive.
# Usage: stubs/instrument.sh FLASH_FOLDER
# Builds the updater into FLASH_FOLDER and runs it from there on the current display. The
# instrument's stores are stubs/instrument/Config, Products and Data.
set -e
[ $# -eq 1 ] || { echo "usage: $0 FLASH_FOLDER" >&2; exit 2; }
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$1"
flash=$(cd "$1" && pwd)
dotnet build "$here/../src/UgmaIniUpdater" -o "$flash"
store="$here/instrument"
mkdir -p "$store/Config" "$store/Products" "$store/Data"
# The updater takes a file name found in the current folder as it is, so it runs from the store.
cd "$store"
export MONO_IOMAP=all CONFIG_DIRECTORY="$store/Config" PRODUCT_DIRECTORY="$store/Products" \
    DATA_DIRECTORY="$store/Data" FLASH_DRIVE_ROOT_FOLDER="$flash"
exec mono "$flash/UgmaIniUpdater.exe"
