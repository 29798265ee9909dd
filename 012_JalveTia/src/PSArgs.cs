/// <summary>
/// Gathers keyword strings, such as switch names, option values and pipe name suffixes, into public
/// static read-only fields so every user compares against one copy of each. Each field is set at
/// type initialisation by passing its literal through PSArgsTEXT, which hands it back unchanged.
/// Because the fields are read-only rather than const, they cannot serve as switch case labels or
/// attribute arguments, so comparisons with them happen at run time.
/// </summary>
public class PSArgs
{
    /// <summary>
    /// Returns its argument as is, so each field's value is exactly the literal written beside it.
    /// </summary>
    static string PSArgsTEXT(string str) { return str; }
    public static readonly string Jobs             = PSArgsTEXT("Jobs");
    public static readonly string Options          = PSArgsTEXT("Options");
    public static readonly string OutputFile       = PSArgsTEXT("OutputFile");
    public static readonly string Pipe             = PSArgsTEXT("Pipe");
    public static readonly string FileType         = PSArgsTEXT("FileType");
    public static readonly string SourceFile       = PSArgsTEXT("SourceFile");
    public static readonly string Archive          = PSArgsTEXT("Archive");
    public static readonly string ExportCSV        = PSArgsTEXT("ExportCSV");
    public static readonly string Process          = PSArgsTEXT("Process");
    /// <summary>
    /// Several field names differ from their values, here "DetectSeizures", so match input against
    /// the value, not the field name.
    /// </summary>
    public static readonly string DetectSz         = PSArgsTEXT("DetectSeizures");
    /// <summary>
    /// The value "CheckForValid" shares nothing with the field name SzDtRecordVerif, so search by
    /// value when tracing its use.
    /// </summary>
    public static readonly string SzDtRecordVerif  = PSArgsTEXT("CheckForValid");
    public static readonly string VerifNameDisabled = PSArgsTEXT("Disabled");
    public static readonly string VerifNameFiles   = PSArgsTEXT("Files");
    public static readonly string VerifNameProcessTime = PSArgsTEXT("ProcessTime");
    /// <summary>
    /// Field and value differ in wording: DtSzPerceptThresh holds "PerceptionThreshold" and the
    /// next field holds "DurationThreshold".
    /// </summary>
    public static readonly string DtSzPerceptThresh= PSArgsTEXT("PerceptionThreshold");
    public static readonly string DtSzDurThresh    = PSArgsTEXT("DurationThreshold");
    public static readonly string Downsample       = PSArgsTEXT("Downsample");
    public static readonly string OptionDefault    = PSArgsTEXT("Default");
    public static readonly string OptionOn         = PSArgsTEXT("On");
    public static readonly string OptionOff        = PSArgsTEXT("Off");
    public static readonly string Help             = PSArgsTEXT("Help");
    public static readonly string LogFileLevel     = PSArgsTEXT("LogFileLevel");
    public static readonly string XMLFile          = PSArgsTEXT("XMLFile");
    public static readonly string Package          = PSArgsTEXT("Package");
    /// <summary>
    /// The value is the singular "Component", though the field name is plural.
    /// </summary>
    public static readonly string Components       = PSArgsTEXT("Component");
    public static readonly string LicenseVersion   = PSArgsTEXT("LicenseVersion");
    public static readonly string Date             = PSArgsTEXT("Date");
    public static readonly string Operation        = PSArgsTEXT("Operation");
    public static readonly string Silent           = PSArgsTEXT("Silent");
    public static readonly string RequestKey       = PSArgsTEXT("RequestKey");
    public static readonly string FindKey          = PSArgsTEXT("FindKey");
    /// <summary>
    /// The trailing underscore is part of the value, so an exact comparison against "FileFormat"
    /// without it fails.
    /// </summary>
    public static readonly string FileFormat       = PSArgsTEXT("FileFormat_");
    public static readonly string MMX              = PSArgsTEXT("MMX");
    public static readonly string Panel            = PSArgsTEXT("Panel");
    public static readonly string ExitOnSuccess    = PSArgsTEXT("ExitOnSuccess");
    public static readonly string NoKeyPrompt      = PSArgsTEXT("NoKeyPrompt");
    public static readonly string EndDate          = PSArgsTEXT("EndDate");
    public static readonly string CommandFile      = PSArgsTEXT("CommandFile");
    public static readonly string Merge            = PSArgsTEXT("Merge");
    public static readonly string StartTime        = PSArgsTEXT("StartTime");
    public static readonly string Duration         = PSArgsTEXT("Duration");
    public static readonly string EventFilter      = PSArgsTEXT("EventFilter");
    public static readonly string IsProcessed      = PSArgsTEXT("IsProcessed");
    public static readonly string ProgressPipe     = PSArgsTEXT("ProgressPipe");
    /// <summary>
    /// These three values begin with an underscore; appended to a base name such as "Pipe", the
    /// first gives "Pipe_StdOut".
    /// </summary>
    public static readonly string PipePostfixStdOut   = PSArgsTEXT("_StdOut");
    public static readonly string PipePostfixStdErr   = PSArgsTEXT("_StdErr");
    public static readonly string PipePostfixProgress = PSArgsTEXT("_Progress");
    public static readonly string ArtifactReduction = PSArgsTEXT("ArtifactReduction");
    public static readonly string SortByStartTime = PSArgsTEXT("SortByStartTime");
    public static readonly string TempDir = PSArgsTEXT("TempDir");
    public static readonly string ClearTrends = PSArgsTEXT("ClearTrends");
    public static readonly string LayToXml = PSArgsTEXT("LayToXml");
    public static readonly string XmlToLay = PSArgsTEXT("XmlToLay");
    public static readonly string Version = PSArgsTEXT("Version");
    public static readonly string AnyEvents = PSArgsTEXT("AnyEvents");
}
