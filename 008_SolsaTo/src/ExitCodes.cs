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
            // message; just Completed, DocsRequested and Aborted change the result code.
            var rc = TorleVel.ExitCodes.PiwExitCodes.Error;

            switch (inExCode)
            {
                case TorleVel.ExitCodes.ImageBrowsing.Completed: //completed normally

                    rc = TorleVel.ExitCodes.PiwExitCodes.Completed; 
                    msg = "Success.";
                    break;

                // A documentation request is not a failure, so it maps to Completed and is logged
                // at debug level rather than as an error.
                case TorleVel.ExitCodes.ImageBrowsing.DocsRequested: //user wants documentation
                    
                    rc = TorleVel.ExitCodes.PiwExitCodes.Completed; 
                    msg = "Docs requested.";
                    break;

                // Aborted is kept apart from Completed so callers can tell a user cancel from
                // success, yet it still logs only at debug level.
                case TorleVel.ExitCodes.ImageBrowsing.Aborted: //user hit "cancel"
                    rc = TorleVel.ExitCodes.PiwExitCodes.Aborted;
                    msg = "User abort.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.UnableToConvertDicomsToNIfTI:
                    msg = "Unable to convert DICOMS to NIfTI.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.UnableToStandardizeNiftiFile:
                    msg = "Unable to standardize NIfTI file.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.UnableToWriteToDatabase:
                    msg = "Unable to write to Lanrelor imaging database.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.UnableToReadDatabase:
                    msg = "Unable to read Lanrelor imaging database.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.UnableToReadNIfTIfile: 
                    msg = "Unable to read NIfTI file.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.ExceptionReadingDICOMsSeries:
                    msg = "Unable to read DICOM files.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.UnableToMkDirForEpilog: 
                    msg = "Unable to generate name of ESI results directory.";
                    break;


                case TorleVel.ExitCodes.ImageBrowsing.InvalidArguments:
                    msg = "Invalid command arguments.";
                    break;
  
                case TorleVel.ExitCodes.ImageBrowsing.TargetDoesNotExist: 
                    msg = "Output directory does not exist.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.NiftiFileDoesNotExist: //NIfTI file passed as input argument 
                    msg = "NIfTI file passed as input argument unreadable.";
                    break;
                    
                case TorleVel.ExitCodes.ImageBrowsing.AgeNotNumeric: //Age is present bt unable to convert to numeric value 
                    msg = "Unable to convert patient age argument to numeric value.";
                    break;

  
                case TorleVel.ExitCodes.ImageBrowsing.InputFileFromLanrelorEEGsuiteDoesNotExist:
                    msg = "Input file from Lanrelor EEG Suite does not exist.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.InputFileFromLanrelorEEGsuiteUnreadable:
                    msg = "Input file from Lanrelor EEG Suite unreadable.";
                    break;

                    
                case TorleVel.ExitCodes.ImageBrowsing.ImagingLibDoesNotExist:
                    msg = "Missing imaging library file.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.LanrelorImagingRootDirNotSpecified:
                    msg = "Lanrelor imaging root directory no provided in input Xml.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.LanrelorImagingRootDirDoesNotExist:
                    msg = "Lanrelor imaging root directory does not exist and cannot be created.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.UnableToMkDirForResult:
                    msg = "Unable to create directory in which Epilog results will be stored.";
                    break;

                case TorleVel.ExitCodes.ImageBrowsing.CoverageTestFailed: //t1 head coverage too small 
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
