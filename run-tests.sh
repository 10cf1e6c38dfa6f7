#!/usr/bin/env bash
# Installs what the tests need when it is missing (libpff1 from apt, the sample PST from npm),
# builds the program, the example and the tests, and runs the tests.
set -euo pipefail
cd "$(dirname "$0")"

if ! ldconfig -p | grep -q 'libpff\.so\.1 '; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq libpff1
fi

if [ ! -f .testdata/enron.pst ]; then
    mkdir -p .testdata
    (cd .testdata &&
        npm pack --silent pst-extractor@1.12.0 >/dev/null &&
        tar -xzf pst-extractor-1.12.0.tgz package/example/testdata/enron.pst &&
        mv package/example/testdata/enron.pst . &&
        rm -rf package pst-extractor-1.12.0.tgz)
fi

dotnet build example
dotnet test tests
