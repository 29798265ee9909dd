using System;

namespace SolsaTo
{
    /// <summary>
    /// The colour map a series is shown with; stored with the series metadata.
    /// </summary>
    [Serializable]
    public class PiwCmap
    {
    }
}
