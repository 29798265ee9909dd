using System;

namespace SolsaTo
{
    /// <summary>
    /// A saved view of a series; the series metadata keeps a list of them.
    /// </summary>
    [Serializable]
    public class ImagingViewFile
    {
    }
}
