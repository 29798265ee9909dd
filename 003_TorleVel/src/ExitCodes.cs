/*
 * Groups the exit code enums for three programs: image browsing, EEG browsing and PIW; each
 * member's value is its position, starting at 0 for Success.
 */
using System.Runtime.CompilerServices;

namespace TorleVel
{
    /// <summary>
    /// Exit codes for our programs
    /// </summary>
    public class ExitCodes
    {
        /// <summary>
        /// Members take implicit values from 0 upward, so reordering or inserting renumbers every
        /// exit code after that point; for example, UserAbort is 11.
        /// </summary>
        public enum ImageBrowsing
        {
            // Order Matters
            Success,
            ThirdPartyExeFilesMissing,
            ImagingRootDirNotProvidedInXml,
            ImagingRootDirNotCreatable,
            InputXmlNoExist,
            InputXmlUnreadable,
            InputNiiPassedAsArgUnreadable,
            AgePassedAsArgUnreadable,
            OutputDirNoExist,
            IncorrectUsage,
            DocsRequested,
            UserAbort,
            UnableToReadNIfTI,
            UnableToReadDcms,
            UnableToReadLanrelorDatabase,
            UnableToWriteToLanrelorDatabase,
            UnableToCreateEpilogResultsDir,
            UnableToConvertDcmToNii,
            UnableToStandardizeNii,
            UnableToGenerateEsiResultsDirName,
            TestMriCoverageFailed,
            PassThroughMode,
            GenEsiResultsDir,
            UncategorizedError,
            Reuse,
            InputJsonInvalid,

            /// <summary>
            /// Equals the number of codes above it, 26, only because it sits last; anything new
            /// must go before it.
            /// </summary>
            Count  // DO NOT MOVE THIS ENUM NAME TO THE END OF THE LIST OR ADD AFTER; KEEP AS LAST ENUM
        };



        /// <summary>
        /// Numbered separately from ImageBrowsing, so the same number means different things in
        /// each program; FailCheckEvents is 12.
        /// </summary>
        public enum EegBrowsing
        {
            Success,
            InputXmlUnreadable,
            IncorrectUsage,
            PscliNoExist,
            PscliFailure,
            XmlTransformError,
            UserCancel,
            FailedAnonymization,
            FailCheckProcessed,
            InputJsonInvalid,
            FailTempDirDiskSpace,
            ChangeTempDir,
            FailCheckEvents
        };

        public enum PiwExitCodes
        {
            Success,
            UserAbort,
            Error
        }


    }
}
