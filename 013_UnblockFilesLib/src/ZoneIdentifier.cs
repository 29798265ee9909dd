using System.Runtime.InteropServices;

namespace UnblockFilesLib {
    /// <summary>
    /// urlmon's security zones (URLZONE in urlmon.h).
    /// </summary>
    public enum URLZONE {
        INVALID = -1,
        PREDEFINED_MIN = 0,
        LOCAL_MACHINE = 0,
        INTRANET = 1,
        TRUSTED = 2,
        INTERNET = 3,
        UNTRUSTED = 4
    }

    /// <summary>
    /// urlmon's zone store of a file (IZoneIdentifier in urlmon.idl).
    /// </summary>
    [ComImport, Guid("CD45F185-1B21-48E2-967B-EAD743A8914E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IZoneIdentifier {
        void GetId(out URLZONE pdwZone);
        void SetId(URLZONE dwZone);
        void Remove();
    }

    /// <summary>
    /// urlmon's COM class that keeps a file's zone in its Zone.Identifier stream (CLSID_PersistentZoneIdentifier).
    /// </summary>
    [ComImport, Guid("0968E258-16C7-4DBA-AA86-462DD61E31A3")]
    public class PersistentZoneIdentifier {
    }
}
