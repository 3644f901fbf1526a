#!/bin/bash
# Registers the WinRAR stand-in beside this script as WinRAR's installer registers WinRAR.exe: the
# default value of HKEY_CLASSES_ROOT\Applications\WinRar.exe\Shell\Open\Command becomes
# <path of stand-in> "%1". The path is left unquoted: CompressHelper drops the last five characters
# ( "%1") and starts the rest, and Mono's Process.Start takes quotes in a file name literally (it
# quotes a name with spaces itself). Mono keeps the value in files (as root under
# /etc/mono/registry, else under ~/.mono/registry). Needs mono-complete (csharp).
# Gallevio.Base.Util/test runs it after its build.
set -e
key='HKEY_CLASSES_ROOT\Applications\WinRar.exe\Shell\Open\Command'
value="$(cd "$(dirname "$0")" && pwd)/WinRAR \"%1\""
# csharp exits with 0 even when the code fails, so the value is read back and compared.
written=$(KEY="$key" VALUE="$value" csharp -e '
    string key = System.Environment.GetEnvironmentVariable("KEY");
    Microsoft.Win32.Registry.SetValue(key, "", System.Environment.GetEnvironmentVariable("VALUE"));
    System.Console.Write(Microsoft.Win32.Registry.GetValue(key, "", null));')
[ "$written" = "$value" ] || { echo "install.sh: could not register the WinRAR stand-in: $written" >&2; exit 1; }
