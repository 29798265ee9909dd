using System;
using System.IO;
using System.Text;

namespace SolsaTo
{
    /// <summary>
    /// provide simple utility functions as the object extensions here
    /// </summary>
    public static class PathStringExtensions
    {
        //trime the supplied string to only the trailing nodes of the path
        public static readonly char[] ccSeparators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
        public static string TrailingPathNodes(this string sPath, int nCount = 3)
        {
            if (sPath == null) {
                // Null and empty paths return the markers "null" and "blank" so the result is
                // never empty for those inputs.
                return "null";
            }
            if (sPath.Length == 0) {
                return "blank";
            }
            //else non-null non-empty string to work with
            string[] saNodes = sPath.Split(ccSeparators);
            //saNodes is an array of strings limited to the number of nodes in the supplied path
            int nAllNodes = saNodes.Length;
            // Clamped at zero so asking for more nodes than exist returns the whole path; a
            // trailing separator counts as an empty last node.
            int nMinNodeToShow = Math.Max(0, nAllNodes - nCount);
            StringBuilder sbReduced = new StringBuilder();
            for (int i = nMinNodeToShow; i < nAllNodes; ++i) {
                sbReduced.Append(saNodes[i]);
                if (i < nAllNodes - 1) {
                    // Both separator kinds are rejoined with the platform separator, so "a/b\\c"
                    // becomes "a\\b\\c" on Windows.
                    sbReduced.Append(Path.DirectorySeparatorChar);
                }
            }
            return sbReduced.ToString();
        }

        /// <summary>
        /// A null path throws here, unlike TrailingPathNodes which returns "null".
        /// </summary>
        public static string LastNodeZ(this string sPath, int nCount = 2)
        {
            string[] saNodes = sPath.Split( new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar});
            int nAllNodes = saNodes.Length;
            int nMinNodeToShow = Math.Max(0, nAllNodes - nCount);
            StringBuilder sbReduced = new StringBuilder();
            for (int i = nMinNodeToShow; i < nAllNodes; ++i) {
                sbReduced.Append(saNodes[i]);
                if (i < nAllNodes - 1) {
                    sbReduced.Append(Path.DirectorySeparatorChar);
                }
            }
            return sbReduced.ToString();
        }

        /// <summary>
        /// A null extension throws in EnsureStartsWith; an empty one gives "." alone.
        /// </summary>
        public static string MakeDottedExtension(this string sExt)
        {
            //if there's no preceding dot, i.e. not a valid extension, add it
            //serves as a sanity check on whether the supplied extension is actually an extension
            //may return what amounts to "." alone, but whatever
            return sExt.EnsureStartsWith(".");
        }

        /// <summary>
        /// Given a file path, add an extension (or file type qualifier) after the file name but before the extension and this fiel path where it can be supplied to file name assembly.  It makes no reasonablenss test or sanity check on whether the supplied "extension" is in fact an extension, and returns either a valid insertion or "." alone.
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <param name="sAddExt"></param>
        /// <returns></returns>
        public static string InsertExtension(this string sFilePath, string sAddExt)
        {
            // The inserted part goes between name and extension; e.g. "c:\\d\\scan.dcm" with "raw"
            // becomes "c:\\d\\scan.raw.dcm".
            sAddExt = MakeDottedExtension(sAddExt);
            // A root or null path makes GetDirectoryName return null, which Path.Combine rejects
            // by throwing.
            string sPath = Path.GetDirectoryName(sFilePath);
            string sFileNote = Path.GetFileNameWithoutExtension(sFilePath);
            string sFileExt = Path.GetExtension(sFilePath);
            string sComposite = sFileNote + sAddExt + sFileExt;
            return Path.Combine(sPath, sComposite);
        }
    }
}
