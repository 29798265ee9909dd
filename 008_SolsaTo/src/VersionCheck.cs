using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace SolsaTo
{
    public class VersionCheck
    {
        /// <summary>
        /// If the results file was created with a Lanrelor version that is higher than the installed version, 
        /// warns the user. If the installed version is the same or higher, the file opens without incident. 
        /// 
        /// A text file containing the version is produced with each imaging-related result. This method reads 
        /// that file. If it is not present, no warning is shown. 
        /// </summary>
        public static void CheckPsEsiVersion(string psEsiVsnFullFname, string psEsiApp)
        {
            bool fromFuture = false;

            // A missing version file means no comparison and no warning.
            if (File.Exists(psEsiVsnFullFname))
            {
                fromFuture = PsVersionFromFuture(File.ReadAllText(psEsiVsnFullFname));
            }

            if (fromFuture)
            {
                System.Windows.Forms.MessageBox.Show("The Lanrelor " + psEsiApp + " results you are attempting to open were created with a newer version of Lanrelor than is installed on this computer." +
                    "\n\nPlease contact support@imaging-vendor.example to inquire about updating your version of Lanrelor.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Looks for the version file and converts the version it holds to a list of numbers.
        /// </summary>
        /// <param name="psEsiVsnFullFname">The version file full name including path.</param>
        public static List<int> GetPsEsiVersion(string psEsiVsnFullFname)
        {
            // Empty when the file is missing, so callers must check Count before indexing.
            List<int> fileVsn = new List<int>();

            if (File.Exists(psEsiVsnFullFname))
            {
                fileVsn = VsnStr2Int(File.ReadAllText(psEsiVsnFullFname));
            }

            return fileVsn;
        }

        /// <summary>
        /// Convert 1.22.0.0 to [1,22,0,0].
        /// </summary>
        /// <returns>A list of the version numbers.</returns>
        public static List<int> VsnStr2Int(string vsnStr)
        {
            string cleanVsn = FileMgmt.RemoveLeadingNonNumeric(vsnStr);

            List<int> vsn = new List<int>();
            string[] split = cleanVsn.Split('.');

            bool formatError = false;
            for (int i = 0; i < split.Length; i++)
            {
                int num;
                // Every part is still parsed after a failure so the exception reports the whole
                // string; a failed part adds 0 to the list before the throw discards it.
                formatError |= !Int32.TryParse(split[i], out num);

                vsn.Add(num);
            }

            if (formatError)
            {
                throw new Exception("[" + PsSrc.Method("VsnStr2Int") + "] Unable to convert " + vsnStr + " to int list.");
            }

            return vsn;
        }

        /// <summary>
        /// Logs an error if the given file version is newer than the installed Lanrelor version.
        /// </summary>
        public static void CheckPsVersion(string fileVsnStr)
        {
            if (PsVersionFromFuture(fileVsnStr))
            {
                PSLog.Core.Error("PsVsn " + Global.PsVersion + " read implant.psObj file from future version " + fileVsnStr);
            }
        }

        /// <summary>
        /// Returns true if the file version is newer than the installed Lanrelor version.
        /// </summary>
        public static bool PsVersionFromFuture(string fileVsnStr)
        {
            // Stays false when the lengths differ, when every part is equal, or when parsing
            // throws, so any failure to compare opens the file without a warning.
            bool fromFuture = false;
            string exeVsnStr = Global.PsVersion;

            try
            {
                List<int> exeVsn = VsnStr2Int(exeVsnStr);
                List<int> fileVsn = VsnStr2Int(fileVsnStr);

                if (exeVsn.Count != fileVsn.Count)
                {
                    PSLog.Core.Error("Executable, " + exeVsnStr + ", and file, " + fileVsnStr + " Lanrelor versions are different lengthts and cannot be compared.");
                    return fromFuture;
                }

                for (int i = 0; i < exeVsn.Count; i++)
                {
                    if (exeVsn[i] < fileVsn[i]) 
                    {
                        fromFuture = true; 
                        break; 
                    }
                    else if (exeVsn[i] > fileVsn[i]) 
                    { 
                        fromFuture = false; 
                        break; 
                    }
                }
            }
            catch (Exception e)
            {
                PSLog.Core.Error("Unable to compare Lanrelor exe version " + exeVsnStr + " and file version " + fileVsnStr + 
                    ": " + e.MessageAtVerbosity(ExceptionExtension.MessageVerbosityEn.BuildDependent));

                MessageBox.Show(@"Unable to determine if Lanrelor imaging-related file is compatible with installed Lanrelor version. Contact support@imaging-vendor.example.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return fromFuture;
        }

        /// <summary>
        /// If ESI results file was created with a *major* Epilog version that is higher than the major Epilog version 
        /// supported by the current Lanrelor, then warns the user. 
        /// </summary>
        public static void CheckEpilogVersion(string esiResultsDir)
        {
            // Exactly one patient json must exist; with none or several the version source is
            // ambiguous, so the user is warned and the check stops.
            string[] jsons = Directory.GetFiles(esiResultsDir, "patient_*.json");

            if (jsons.Count() != 1)
            {
                PSLog.Core.Error(string.Format("1 patient_*.json file expected in ESI results folder but {0} found in {1}.", jsons.Count(), esiResultsDir));
                System.Windows.Forms.MessageBox.Show(@"Unable to determine the version of Epilog PreOp used to generate these results.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // parse => dictionary
            string patientJson = jsons[0];
            dynamic jobj = JObject.Parse( File.ReadAllText(patientJson) );
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // Dictionary.Add throws on a repeated property name, and nested objects become their
            // JSON text.
            foreach (JProperty jprop in jobj.Properties())
            {
                dict.Add(jprop.Name, jprop.Value.ToString() );
            }

            // software_version check
            string swVsn;
            bool epilogFuture;
            bool softwareVsnOk = dict.TryGetValue("software_version", out swVsn);
            if (softwareVsnOk)
            {
                bool fail;
                // A parse failure shows a second warning, but epilogFuture may still be true when
                // the major part parsed, so the newer-version message can follow.
                epilogFuture = EpilogMajorVersionFromFuture(swVsn, out fail, Global.MostAdvancedEsiVersion);
                if (fail)
                {
                    PSLog.Core.Error("Unable to parse software_version value of " + swVsn + " found in " + esiResultsDir + ".");
                    System.Windows.Forms.MessageBox.Show(@"Unable to determine the version of Epilog PreOp used to generate these results.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                PSLog.Core.Error("software_version field not found in " + patientJson);
                // A missing software_version is logged only; the results open without a message.
                epilogFuture = false;
            }

            if (epilogFuture)
            {
                System.Windows.Forms.MessageBox.Show(@"The ESI results you are attempting to open were processed with a newer version of Epilog PreOp, " + swVsn + ", than your version of Lanrelor, " + Global.PsVersion + ", was validated with." +
                "\n\nPlease contact support@imaging-vendor.example to inquire about updating your version of Lanrelor.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Given the version of Epilog used to generate results from the results software_version key of the patient json file, 
        /// return true if a new major version, in which case the ESI can't be read with the installed version. 
        /// </summary>
        public static bool EpilogMajorVersionFromFuture(string fileVsn, out bool parseFail, int majorSupported)
        {
            bool fromFuture = false;
            parseFail = false;

            try
            {
                // Expects a form like "Name v3.1.2": the second space-separated token is split on
                // dots and its first character is dropped before the major number. A missing token
                // or fewer than three parts throws and is caught below.
                string[] vsnParts = fileVsn.Split(' ')[1].Split('.');

                int maj;
                bool parseSuccess = Int32.TryParse(vsnParts[0].Substring(1), out maj);
                // Failures of minor and patch only set parseFail; only the major number decides
                // fromFuture.
                if (!parseSuccess) { parseFail = true; }
                int min;
                parseSuccess = Int32.TryParse(vsnParts[1], out min);
                if (!parseSuccess) { parseFail = true; }
                int patch;
                parseSuccess = Int32.TryParse(vsnParts[2], out patch);
                if (!parseSuccess) { parseFail = true; }

                // A failed major parse leaves maj at 0, which is never above a non-negative
                // majorSupported.
                if (maj > majorSupported) { fromFuture = true; }
                else { fromFuture = false; }
            }
            catch (Exception e)
            {
                PSLog.Core.Error("Unable to parse Epilog version " + fileVsn + 
                    ": " + e.MessageAtVerbosity(ExceptionExtension.MessageVerbosityEn.BuildDependent));
                MessageBox.Show(@"Unable to determine if ESI results are compatible with installed Lanrelor version. Contact support@imaging-vendor.example.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return fromFuture;
        }
    }
}
