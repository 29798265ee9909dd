using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace UnblockFilesLib {
    /// <summary>
    /// Reads and strips a file's zone marker through the persistent zone identifier COM object.
    /// </summary>
    public static class ZoneHelper {
        // STGM_READ
        private const int StgmRead = 0x00;
        // STGM_READWRITE | STGM_SHARE_EXCLUSIVE
        private const int StgmReadWriteShareExclusive = 0x12;

        /// <summary>
        /// Returns the zone's enum name, or "(none)" and "(access denied)" for those load failures.
        /// Other load errors propagate.
        /// </summary>
        public static string GetZone(string filename) {
            IPersistFile persistFile = null;
            IZoneIdentifier zone = null;

            try {
                // Get the primary zone store interface for reading the zone.
                persistFile = (IPersistFile)new PersistentZoneIdentifier();

                // Load the file to read its information. If it doesn't exist, return
                // ZONE_NONE.
                try {
                    persistFile.Load(filename, StgmRead);
                } catch (FileNotFoundException) {
                    return "(none)";
                } catch (UnauthorizedAccessException) {
                    return "(access denied)";
                }

                // Cast to the zone store interface from the persistence interface.
                zone = (IZoneIdentifier)persistFile;

                URLZONE zoneNum;
                zone.GetId(out zoneNum);
                return zoneNum.ToString();
            } finally {
                if (persistFile != null) Marshal.ReleaseComObject(persistFile);
                if (zone != null) Marshal.ReleaseComObject(zone);
            }
        }

        public static void Remove(string filename) {
            IPersistFile persistFile = null;
            IZoneIdentifier zone = null;

            try {
                // Get the primary zone store interface for reading the zone.
                persistFile = (IPersistFile)new PersistentZoneIdentifier();

                // Load the file to read its information.
                URLZONE zoneNum;
                try
                {
                    // Opened read-write and exclusive so the Save below can write back to the same
                    // file.
                    persistFile.Load(filename, StgmReadWriteShareExclusive);

                    // Cast to the zone store interface from the persistence interface.
                    zone = (IZoneIdentifier)persistFile;
                    zone.GetId(out zoneNum);
                } catch (FileNotFoundException) {
                    // A missing file maps to a sentinel zone that the check below treats as
                    // nothing to remove. Zone stays null on this path, so returning there keeps
                    // it from being used.
                    zoneNum = URLZONE.PREDEFINED_MIN;
                } catch (UnauthorizedAccessException) {
                    // Denied access goes to the caller: the zone could not be removed.
                    throw;
                }
                
                // If we didn't find any zone info, return
                if (zoneNum == URLZONE.PREDEFINED_MIN || zoneNum == URLZONE.INVALID) {
                    Console.WriteLine("Nothing to remove on '" + filename + "'");
                    return;
                }

                // Remove the zone information, and save the changes.
                zone.Remove();
                persistFile.Save(filename, true);
            } finally {
                if (persistFile != null) Marshal.ReleaseComObject(persistFile);
                if (zone != null) Marshal.ReleaseComObject(zone);
            }
        }
    }
}
