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
# It builds the ole32 stand-in <root>/lib/libwin32.so (stubs/Win32), through which Mono creates COM classes
# such as 013's PersistentZoneIdentifier, and maps "ole32.dll" to it in the user's Mono config ~/.mono/config:
# Mono calls CoCreateInstance from mscorlib, whose P/Invokes follow only the global dllmap, not an assembly's.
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

# ole32.dll for mscorlib's CoCreateInstance: the stand-in library and its global dllmap (any earlier one replaced)
mkdir -p "$root/lib" "$HOME/.mono"
gcc -shared -fPIC -O2 -o "$root/lib/libwin32.so" "$(dirname "$0")/Win32/win32.c" -lpthread
cfg="$HOME/.mono/config"
[ -f "$cfg" ] || printf '<configuration>\n</configuration>\n' > "$cfg"
sed -i -e '/dll="ole32.dll"/d' -e "s#</configuration>#  <dllmap dll=\"ole32.dll\" target=\"$root/lib/libwin32.so\"/>\n</configuration>#" "$cfg"
# 004's data API: the registered folder of its COM server (ShimManager and 008's PsLicense start
# PSDataAPIShim.exe and load PSDataAPI64.dll from there), the build output of the shim stand-in;
# 005's FIFF reader under the host's DataReader key as RegisterPSDataReader writes it, with its COM
# class as regasm /codebase registers it. Both in the 32-bit view (Wow6432Node) that 64-bit Mono reads.
repo=$(realpath "$(dirname "$0")/..")
cls="$root/registry/ClassesRoot/wow6432node/clsid"
regvalues "$cls/{38a0ced0-dc0c-4484-a3df-d2d670da8106}/inprocserver32" "" string "$repo/stubs/PSDataAPIShim/bin/Debug/net48/PSDataAPI64.dll"
regvalues "$reg/software/wow6432node/lanrelor/insight/datareader/140827" CLSID string "{2f405b60-70f7-4138-b835-04e4e3136801}" \
    Name string "Seldano Neuromag FIFF" Wildcard string "*.fif" ReaderFlags int 1
regvalues "$cls/{2f405b60-70f7-4138-b835-04e4e3136801}/inprocserver32" Class string PsDataReaderSeldano.PsRecord \
    CodeBase string "file://$repo/005_PsDataReaderSeldano/bin/Debug/net48/PsDataReaderSeldano.dll"
# 007 and 009: this machine's registration, as the licence library stand-in (stubs/SoldaNo) reads it
# (the MAC address of its first network interface other than loopback, and a registration number);
# 009's LanrelorLicenseConfig.xml with the licence server stand-in's URL (stubs/license_server.py);
# 007's PSDiagnosticsSvcConfig.xml uploading the service's own log to the upload stand-in
# (stubs/upload_server.py). The stand-ins listen on 127.0.0.1, ports 18407 and 18408.
mac=$(cat "$(ls -d /sys/class/net/* | grep -v '/lo$' | head -1)/address" 2>/dev/null || true)
regvalues "$reg/software/lanrelor/license" MacAddress string "$mac" RegistrationNumber string "LR-100200"
cat > "$support/LanrelorLicenseConfig.xml" <<XML
<Config version="1"><LicenseServer><Url>http://127.0.0.1:18407/</Url>
<PeriodicRequest><InitialIntervalSeconds>5</InitialIntervalSeconds></PeriodicRequest></LicenseServer></Config>
XML
cat > "$support/PSDiagnosticsSvcConfig.xml" <<XML
<LanrelorXML><UploadURL>http://127.0.0.1:18408/{MACADDR}/{LOGNAME}</UploadURL>
<UploadFile>Log/PSDiagnosticsSvc.log</UploadFile><RetryIntervalMin>1,2</RetryIntervalMin><EnableUpload>1</EnableUpload></LanrelorXML>
XML
# the study database (PsCommonSettings.DBPath) of stubs/PSDBHandlerLib, empty: a DataSet XML file, one Study
# element per study (see README)
echo "<PSDatabase />" > "$support/PSDatabase.psdb8"
# 002: the imaging root folder that the EEG review application names in its requests to iElecGeometryGenerator
# (stubs/EegSuite/iElecGeometryGeneratorRequest.xml names /tmp/lanrelor/Imaging)
mkdir -p "$root/Imaging"
# and the folder of its trend settings (MmxSettings): Lanrelor in the common application data folder, which the install
# makes on Windows (C:\ProgramData) and Mono fixes at /usr/share (so this takes root)
mkdir -p /usr/share/Lanrelor || echo "no /usr/share/Lanrelor: iElecGeometryGenerator cannot keep its trend settings"
