/*
 * Declares enumerations for electrode referencing, localization status, implant completion stage,
 * electrode type and hemisphere, grid neighbour direction, segmented brain regions and hemisphere
 * naming rules. Several members carry Description attributes whose text can differ from the member
 * name.
 */
namespace SolsaTo
{
    using System.ComponentModel;

    public enum Reference { [Description("Bipolar")] Bipolar, [Description("Referential")] Referential, [Description("iEEG Average Reference")] AvgRef }

    public enum LocalizationMethod { NotLocalized, ManuallyLocalized, AutomaticallyLocalized };

    /// <summary>
    /// Values are implicit, 0 through 3 in declaration order, so reordering or inserting members
    /// changes the integer behind each existing name.
    /// </summary>
    public enum ImplantStateOfCompletion
    {
        [Description("Newly Created" )]            NewlyCreated,
        [Description("Montages Generated" )]       MontagesGenerated,
        /// <summary>
        /// The description omits the alignment named by the member.
        /// </summary>
        [Description("Imaging Loaded" )]           ImagingLoadedAndAligned,
        [Description("Completed" )]                LocalizationComplete
    }

    public enum ElecType { Depth, Subdural , Unspecified }

    public enum GridNeighborTypes { Rows, Columns, RowsAndColumns}

    public enum IlocSegmentedRegions { [Description("Cerebrum")] Cerebrum, [Description("Left Cerebrum")] LeftCerebrum, [Description("Right Cerebrum")] RightCerebrum}

    public enum ElecHemLoc { Left, Right, NonLateralized};

    public enum HemNamingConventionRules { IfNotLeftMustBeRight, IfNotRightMustBeLeft, NeitherRightNorLeftPossible}
}
