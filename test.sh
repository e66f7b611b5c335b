#!/bin/bash
# Compila el sitio, el sustituto del Web API y las pruebas, y corre las pruebas (cada corrida arranca su propio sitio).
set -eo pipefail
cd "$(dirname "$0")"
dotnet build src/myhome/myhome.csproj -nologo -v q
dotnet build stubs/WebApi/WebApi.csproj -nologo -v q
dotnet test tests/myhome.Tests/myhome.Tests.csproj -nologo --logger "console;verbosity=normal" | tee /tmp/myhome-test.log
echo "$(grep -ac '^ *Passed ' /tmp/myhome-test.log) passed, $(grep -ac '^ *Failed ' /tmp/myhome-test.log) failed"
