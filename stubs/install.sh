#!/bin/bash
# Installer stand-in: prepares a folder of this machine as the product's Windows installer would,
# for the parts running under Mono. Usage:
#     bash stubs/install.sh <root>
#     export MONO_REGISTRY_PATH=<root>/registry
# It writes, in Mono's file-backed registry under <root>/registry (HKEY_LOCAL_MACHINE), the keys and
# values that only an install creates: the support folder (SupportFilePath) for PsCommonSettings
# (Wow6432Node) and for 012's PSLog (without it), and the log folder of the Lanrelor (012) and PIW
# (008) logs; it creates the support folder <root>/ProgramData/Lanrelor and its Log folder, and lists
# the product's services, with their state, in <root>/registry/Services (see stubs/WindowsHost).
set -e
root=$(realpath -m "$1")
reg="$root/registry/LocalMachine"
support="$root/ProgramData/Lanrelor"
mkdir -p "$support/Log" "$root/registry/Services"

# regvalues <key folder below the hive, lower case> <name type data>...: the key's values.xml
regvalues() {
    local dir="$1"; shift
    mkdir -p "$dir"
    {
        echo "<values>"
        while [ $# -gt 0 ]; do
            echo "<value name=\"$1\" type=\"$2\">$3</value>"
            shift 3
        done
        echo "</values>"
    } > "$dir/values.xml"
}

regvalues "$reg/software/wow6432node/lanrelor/common/settings" SupportFilePath string "$support"
regvalues "$reg/software/lanrelor/common/settings" SupportFilePath string "$support"
regvalues "$reg/software/lanrelor/logging/lanrelor" Path string "$support/Log"
regvalues "$reg/software/lanrelor/logging/piw" Path string "$support/Log"

# service state files: Status=<ServiceControllerStatus>
echo "Status=Running" > "$root/registry/Services/PSLocatorService"
echo "Status=Stopped" > "$root/registry/Services/XLAnalyzerSrv"

# the study database (PsCommonSettings.DBPath) of stubs/PSDBHandlerLib, empty: a DataSet XML file, one Study
# element per study (see README)
echo "<PSDatabase />" > "$support/PSDatabase.psdb8"
