using System;
using System.Linq;

namespace SolsaTo
{
    public class ExitCodes
    {

        /// <summary>
        /// Same as the three-argument overload, with no extra text appended to the logged message.
        /// </summary>
        public static TorleVel.ExitCodes.PiwExitCodes 
            ExitCodeAndMsg(TorleVel.ExitCodes.ImageBrowsing inExCode, PSLog.Feature sourceApp)
        {
            return ExitCodeAndMsg(inExCode, sourceApp, "");
        }


        /// <summary>
        /// Translates Exit code into understandable exit message. 
        /// </summary>
        public static TorleVel.ExitCodes.PiwExitCodes
            ExitCodeAndMsg(TorleVel.ExitCodes.ImageBrowsing inExCode, PSLog.Feature sourceApp,
                           string addedMsg)
        {
            String msg = "";
            // Starts as Error so every failure case, and any unlisted code, only has to set a
            // message; just Success, DocsRequested and UserAbort change the result code.
            var rc = TorleVel.ExitCodes.PiwExitCodes.Error;

            switch (inExCode)
            {
                case TorleVel.ExitCodes.ImageBrowsing.Success: //completed normally

                    rc = TorleVel.ExitCodes.PiwExitCodes.Success; 
                    msg = "Success.";
                    break;

                // A documentation request is not a failure, so it maps to Success and is logged
                // at debug level rather than as an error.
                case TorleVel.ExitCodes.ImageBrowsing.DocsRequested: //user wants documentation
                    
                    rc = TorleVel.ExitCodes.PiwExitCodes.Success; 
                    msg = "Docs requested.";
                    break;

                // UserAbort is kept apart from Success so callers can tell a user cancel from
                // success, yet it still logs only at debug level.
                case TorleVel.ExitCodes.ImageBrowsing.UserAbort: //user hit "cancel"
                    rc = TorleVel.ExitCodes.PiwExitCodes.UserAbort;
                    msg = "User abort.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.UnableToConvertDcmToNii:
                    msg = "Unable to convert DICOMS to NIfTI.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.UnableToStandardizeNii:
                    msg = "Unable to standardize NIfTI file.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.UnableToWriteToLanrelorDatabase:
                    msg = "Unable to write to Lanrelor imaging database.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.UnableToReadLanrelorDatabase:
                    msg = "Unable to read Lanrelor imaging database.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.UnableToReadNIfTI: 
                    msg = "Unable to read NIfTI file.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.UnableToReadDcms:
                    msg = "Unable to read DICOM files.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.UnableToGenerateEsiResultsDirName: 
                    msg = "Unable to generate name of ESI results directory.";
                    break;


                case TorleVel.ExitCodes.ImageBrowsing.IncorrectUsage:
                    msg = "Invalid command arguments.";
                    break;
  
                case TorleVel.ExitCodes.ImageBrowsing.OutputDirNoExist: 
                    msg = "Output directory does not exist.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.InputNiiPassedAsArgUnreadable: //NIfTI file passed as input argument 
                    msg = "NIfTI file passed as input argument unreadable.";
                    break;
                    
                case TorleVel.ExitCodes.ImageBrowsing.AgePassedAsArgUnreadable: //Age is present bt unable to convert to numeric value 
                    msg = "Unable to convert patient age argument to numeric value.";
                    break;

  
                case TorleVel.ExitCodes.ImageBrowsing.InputXmlNoExist:
                    msg = "Input file from Lanrelor EEG Suite does not exist.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.InputXmlUnreadable:
                    msg = "Input file from Lanrelor EEG Suite unreadable.";
                    break;

                    
                case TorleVel.ExitCodes.ImageBrowsing.ThirdPartyExeFilesMissing:
                    msg = "Missing imaging library file.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.ImagingRootDirNotProvidedInXml:
                    msg = "Lanrelor imaging root directory no provided in input Xml.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.ImagingRootDirNotCreatable:
                    msg = "Lanrelor imaging root directory does not exist and cannot be created.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.UnableToCreateEpilogResultsDir:
                    msg = "Unable to create directory in which Epilog results will be stored.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.TestMriCoverageFailed: //t1 head coverage too small 
                    msg = "MRI head coverage test failed.";
                    break;

                // Any exit code not listed here, including values added to the enum later, falls
                // through as an Error with a generic message.
                default:
                    msg = "Unknown error";
                    break;
            }

            // With no added text this still ends in a trailing space, e.g. "Exit: Success. " for a
            // normal completion.
            String appendMsg = "Exit: " + msg + " " + addedMsg;

            // The level follows the result code rather than the exit code, so only codes left as
            // Error are logged as errors.
            if (rc == TorleVel.ExitCodes.PiwExitCodes.Error)
            {
                // Any feature other than PIWcore is logged to the image browser log.
                if (sourceApp == PSLog.Feature.PIWcore)
                {
                    PSLog.PIWcore.Error(appendMsg);
                }
                else
                {
                    PSLog.ImageBrowser.Error(appendMsg);
                }
                // Only the short message goes to standard error, without the "Exit:" prefix or the
                // added text, and only for errors.
                Console.Error.WriteLine(msg);
            }
            else
            {
                if (sourceApp == PSLog.Feature.PIWcore)
                {
                    PSLog.PIWcore.Debug(appendMsg);
                }
                else
                {
                    PSLog.ImageBrowser.Debug(appendMsg);
                }
            }       
            return rc;
        }//end ExitCodeAndMsg

    }//end class ExitCode
}
