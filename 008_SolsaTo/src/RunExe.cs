/*
 * Starts an external executable without a window, captures its standard output and standard error
 * as text, and returns the output. RunCmdBkgnd only logs error text and hands back the exit code,
 * while RunCmdForegnd treats any error text or a nonzero exit code as failure and throws.
 * BinariesExist checks that the helper executables an application type needs are present in the
 * dependencies directory, so callers can test this before running any of them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace SolsaTo
{
	public class RunExe
	{
		/// <summary>
		/// Throws a logged exception at once when the executable path does not exist. On success it
		/// returns stdout, sets exitCode to the child's exit code and stdrdErrStr to whatever the
		/// child wrote there; nonempty error text is logged as an error but does not fail the call.
		/// </summary>
		public static string RunCmdBkgnd(string StrCmd, string Args, ref int exitCode, out string stdrdErrStr)
        {
            if (!File.Exists(StrCmd))
            {
                string errStr = "RunCmdBkgnd: File not found " + StrCmd;
                PSLog.Core.Error(errStr);
                throw new Exception(errStr);
            }

            ProcessStartInfo startInfo = new ProcessStartInfo();

			startInfo.FileName = StrCmd;
			startInfo.Arguments = Args;
			startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
            startInfo.RedirectStandardError = true;
			startInfo.RedirectStandardOutput = true;
			// Stream redirection requires UseShellExecute to be false, and with it false
			// CreateNoWindow is what keeps a console from appearing.
			startInfo.UseShellExecute = false;
			startInfo.CreateNoWindow = true;
			string stdrdOutStr = "";
            stdrdErrStr = "";

			// Disposed when the method returns or throws, with the redirected streams.
			using Process exeProc = new Process();
			exeProc.StartInfo = startInfo;
			exeProc.EnableRaisingEvents = true;

            try
            {
                exeProc.Start();

                // Stderr is read in the background while stdout is read to the end, so a child
                // that fills the stderr pipe while stdout is still open cannot block.
                var stdrdErrTask = exeProc.StandardError.ReadToEndAsync();
                stdrdOutStr = exeProc.StandardOutput.ReadToEnd();
                stdrdErrStr = stdrdErrTask.GetAwaiter().GetResult();

                // Both streams have already been read to their end when this wait starts, so the
                // 600000 ms (ten minute) limit covers only the time after the child closes its
                // output; on timeout a TimeoutException goes through the catch below and is logged
                // and rethrown.
                bool exited = exeProc.WaitForExit(600000);
                

                if (!exited)
                {
                    throw new TimeoutException("RunCmdBkgnd: Process " + StrCmd +" "+ Args + " did not complete in the expected time.");
                }

                
            }
            catch(Exception ex)
            {
                PSLog.Core.Error("RunCmdBkgnd Exception:"+ex.Message);
                throw ex;
            }

            exitCode = exeProc.ExitCode;
            if (stdrdErrStr != "")
                PSLog.Core.Error(stdrdErrStr);

			return stdrdOutStr;
		}

		/// <summary>
		/// Same launch and capture as RunCmdBkgnd, but the command line is logged first, the wait
		/// is 180000 ms (three minutes), and any error text or nonzero exit code raises an
		/// exception whose message carries the command, arguments, exit code and both streams.
		/// </summary>
		public static string RunCmdForegnd(string StrCmd, string Args, ref int exitCode, out string stdrdErrStr)
		{
			PSLog.Core.Debug("Running command: " + StrCmd + " " + Args);
			if (!File.Exists(StrCmd))
			{
				string errStr = "File not found " + StrCmd;
				PSLog.Core.Error(errStr);
				throw new Exception(errStr);
			}
			ProcessStartInfo startInfo = new ProcessStartInfo();

			startInfo.FileName = StrCmd;
			startInfo.Arguments = Args;
			startInfo.WindowStyle = ProcessWindowStyle.Hidden;
			startInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
			startInfo.RedirectStandardError = true;
			startInfo.RedirectStandardOutput = true;
			startInfo.UseShellExecute = false;
			startInfo.CreateNoWindow = true;
			string stdrdOutStr = "";
			stdrdErrStr = "";

			using Process exeProc = new Process();
			exeProc.StartInfo = startInfo;
			exeProc.EnableRaisingEvents = true;
			try
            {
                exeProc.Start();
                var stdrdErrTask = exeProc.StandardError.ReadToEndAsync();
                stdrdOutStr = exeProc.StandardOutput.ReadToEnd();
                stdrdErrStr = stdrdErrTask.GetAwaiter().GetResult();
                bool exited = exeProc.WaitForExit(180000);
            }
            catch(Exception ex)
            {
                PSLog.Core.Debug("RunCmdForegnd: "+ ex.Message);
                throw ex;
            }

            // Assigned before the failure check, so a caller that catches the exception still
            // finds the exit code in its ref variable.
            exitCode = exeProc.ExitCode;

            if (stdrdErrStr != "" || exitCode != 0)
            {
                string errStr = $"RunCmdForegnd Err: cmd={StrCmd} args={Args} exitCode={exitCode} stdEr={stdrdErrStr} stdOut={stdrdOutStr}";
                PSLog.Core.Error(errStr);
                throw new Exception(errStr);
            }

            PSLog.Core.Debug($"RunCmdForegnd: cmd={StrCmd} args={Args} exitCode={exitCode} stdOut={stdrdOutStr}");
			return stdrdOutStr;
            
		}
        public enum AppType { EpilogImagingBrowser, TestMriCoverage, iElecLocGui };
        /// <summary>
        /// Returns the full path of the first required executable missing from
        /// Global.dependenciesDir, checked in list order, or an empty string when all are present;
        /// if only niftitodicom.exe is absent for EpilogImagingBrowser, the result is
        /// dependenciesDir combined with that name. An enum value outside the three cases throws.
        /// </summary>
        public static string BinariesExist(AppType parentApp)
        {
            List<string> requiredBins = new List<string>();
            switch (parentApp)
            {
                case AppType.EpilogImagingBrowser:
                    requiredBins = new List<string>() { "dicomtonifti.exe", "niftitodicom.exe" };
                    break;
                case AppType.TestMriCoverage:
                    requiredBins = new List<string>() { "NiiOps1.exe", "NiiOps2.exe", "TwelveDF.exe", "NiiTrans1.exe", "NiiTrans2.exe" }; break;
                case AppType.iElecLocGui:
                    requiredBins = new List<string>() { "dicomtonifti.exe", "niftitodicom.exe", "FineSeg.exe", "BasicSeg.exe", "NiiOps1.exe", "TwelveDF.exe", "NonAff.exe", "NiiTrans1.exe", "NiiOps2.exe" }; break;
                default:
                    throw new Exception("BinariesExist Unsupported value of parentApp");
            }

            foreach (string bin in requiredBins)
            {
                string fullBinPath = Path.Combine(Global.dependenciesDir, bin);
                if (!File.Exists(fullBinPath))
                    return fullBinPath;
            }
            return "";
        }
	}
}
