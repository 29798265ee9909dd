/*
 * Reads per-user settings from one fixed registry key under HKEY_CURRENT_USER. ValNames is the
 * public handle that callers pass; dictValNames maps each member to its value name in
 * RegValStrings. GetValue looks that name up and falls back to the caller's default on any
 * failure.
 */
namespace TorleVel
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Win32;


    public class LanrelorRegistry
    {
        protected static class RegValStrings
        {
            public static readonly string PsCliExePath = "_PsCliExePath";
            public static readonly string EegStudyBrowserExePath = "_EegStudyBrowserExePath";

            public static readonly string AllowIctalEsi = "_AllowIctalEsi";
            public static readonly string InspectMergedResult = "_InspectMergedResult";
            public static readonly string MinimumFreeDiskGigabytes = "_MinimumFreeDiskGigabytes";

            public static readonly string MaximumArchiveJobs = "_MaximumArchiveJobs";

            public static readonly string EsiTryArtifactReduction = "_EsiTryArtifactReduction";
        }


        /// <summary>
        /// Every member needs an entry in dictValNames; a missing entry makes the lookup throw,
        /// which GetValue catches and turns into the default.
        /// </summary>
        public enum ValNames
        {
            PsCliExePath,
            EegStudyBrowserExePath,
            AllowIctalEsi,
            InspectMergedResult,
            MinimumFreeDiskGigabytes,
            MaximumArchiveJobs,
            EsiTryArtifactReduction
        }

        protected static readonly string RegKeyPath = @"HKEY_CURRENT_USER\Software\Lanrelor\Insight\Settings";

        protected static Dictionary<ValNames, string> dictValNames = new Dictionary<ValNames, string>()
        {
            {
                ValNames.PsCliExePath, RegValStrings.PsCliExePath
            },
            {
                ValNames.EegStudyBrowserExePath, RegValStrings.EegStudyBrowserExePath
            },
            {
                ValNames.AllowIctalEsi, RegValStrings.AllowIctalEsi
            },
            {
                ValNames.InspectMergedResult, RegValStrings.InspectMergedResult
            },
            {
                ValNames.MinimumFreeDiskGigabytes, RegValStrings.MinimumFreeDiskGigabytes
            },
            {
                ValNames.MaximumArchiveJobs, RegValStrings.MaximumArchiveJobs
            },
            {
                ValNames.EsiTryArtifactReduction, RegValStrings.EsiTryArtifactReduction
            }
        };

        /// <summary>
        /// Returns whatever type the registry holds, so callers cast the result. A missing key
        /// gives null from Registry.GetValue and a missing value gives defaultValue; both cases end
        /// as defaultValue here.
        /// </summary>
        public static object GetValue(ValNames regValEnum, object defaultValue)
        {
            object regVal = null;

            try
            {
                regVal = Registry.GetValue(RegKeyPath, dictValNames[regValEnum], defaultValue);
            }
            catch (Exception)
            {
                // Any exception, including a failed dictionary lookup or denied access, is treated
                // as if no value were stored.
                regVal = null;
            }

            if (regVal == null)
            {
                regVal = defaultValue;
            }

            return regVal;
        }

    }
}
