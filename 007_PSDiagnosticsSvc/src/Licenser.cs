/*
 * Runs a background license refresh loop for the service. Start loads configuration and arms a
 * one-shot System.Timers.Timer, and each tick checks whether enough time has passed since the last
 * attempt to ask the license server again. A request builds registration XML from MileNo's partial
 * registration data plus local system and OEM details, sends it through LicenseServerClient, and
 * passes any returned message and validated key to MileNo for storage. Success clears the retry
 * state so the next request waits the configured SpanBetween. Failure sets a shorter, growing
 * retry span with random jitter until a retry cap or the normal span is reached. Start must run
 * first, since it creates _config, which ticks read.
 */
using PSLicenseServerClient.Config;
using PSLicenseServerClient.Proxy;
using SoldaNo;
using JalveTia;
using System;
using System.ServiceProcess;
using System.Diagnostics;
using System.Reflection;
using System.Xml.Linq;
using System.Linq;
using System.Timers;

namespace PSDiagnosticsSvc
{
    // Periodically queries license server for updated license.
    class Licenser
    {
        /// <summary>
        /// Created lazily in Start and reused on later Start calls; every other method reads its
        /// PeriodicLicenseRequest and UnitTest settings.
        /// </summary>
        private Configuration _config;

        /// <summary>
        /// Time the last request attempt finished, successful or not; null until the first tick,
        /// which makes the first tick request at once.
        /// </summary>
        private DateTime? _dtLastGetLicense;
        private Timer _timer;
        /// <summary>
        /// Guards _bContinueRunning and the timer restart, so Stop and the end of a tick cannot
        /// interleave.
        /// </summary>
        private readonly object _lockTimer = new object();
        /// <summary>
        /// Cleared only by Stop; once false, OnTimerTick stops re-arming the timer.
        /// </summary>
        private bool _bContinueRunning = true;
        /// <summary>
        /// Count of failure retries scheduled since the last ClearRetry; compared against
        /// RetryMaximumNumber before each new one.
        /// </summary>
        private int _nRetryNumber=0;
        private int _nRetryDelayMinutes = 0;
        /// <summary>
        /// Running total of retry delays in minutes; once it reaches SpanBetween, retrying gives
        /// way to the normal schedule.
        /// </summary>
        private int _nRetryDelayCumulativeMinutes = 0;
        /// <summary>
        /// When set, replaces SpanBetween as the wait between requests; NextRetry sets it and
        /// ClearRetry nulls it.
        /// </summary>
        private TimeSpan? _spanRetry = null;
        /// <summary>
        /// Seeded on the first failure in NextRetry and kept for later jitter draws.
        /// </summary>
        private Random _randomizer = null;

        //
        // Consumer methods
        //
        public Licenser ()
        {
        }

        /// <summary>
        /// Loads configuration, logs the effective settings, and, if enabled, arms the timer for
        /// the first tick after InitialIntervalSeconds.
        /// </summary>
        public void Start()
        {
            // Builds a "Licenser.Start()" style prefix for log lines; the same pattern recurs in
            // the other methods.
            string sFn = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";

            // Use constructor which will check and create if non-existent or have bad settings.
            if (_config == null)
            {
                _config = new Configuration();
                // A configuration error is only logged; startup continues with whatever values the
                // Configuration object holds.
                if (! string.IsNullOrEmpty(_config.ErrorMessage) )
                    QLog.Log(QLog.Severity.ERROR, sFn+" Configuration warning:  "+_config.ErrorMessage+"  Continue using defaults.");
            }

            // Log the license server URL.
            QLog.Log(QLog.Severity.INFO, "Periodic License Request settings:"
                +"\n(licenser) URL: " + PSLicenseServerClient.Handler.LicenseRegistration.Configuration
                +"\n"+_config.ToStringWithPrefix("(licenser) "));

            // Returning here leaves _timer null, so a later Stop logs that the request loop was
            // never started.
            if (!_config.PeriodicLicenseRequest.IsEnabled)
            {
                QLog.Log(QLog.Severity.WARN, sFn + " Periodic License Request not started because it is disabled in configuration");
                return;
            }

            // The timer and its handler are created once; a second Start reuses them rather than
            // adding another Elapsed subscription.
            if (_timer == null)
            {
                _timer = new Timer();
                _timer.AutoReset = false; // We have custom "AutoReset" handler logic in OnTimerTick().
                // Timer intervals are in milliseconds, so 30 configured seconds become 30000.
                _timer.Interval = _config.PeriodicLicenseRequest.InitialIntervalSeconds * 1000;
                _timer.Elapsed += new ElapsedEventHandler(OnTimerTick);
            }

            _timer.Start();

            QLog.Log(QLog.Severity.INFO, string.Format("{0} Periodic License Request started.  Initial delay: {1} seconds", sFn, _config.PeriodicLicenseRequest.InitialIntervalSeconds));
        }

        /// <summary>
        /// Safe to call before Start; the flag is cleared under the same lock OnTimerTick takes
        /// before re-arming, so an in-flight tick may finish its request but will not restart the
        /// timer.
        /// </summary>
        public void Stop()
        {
            string sFn = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";

            lock (_lockTimer)
            {
                _bContinueRunning = false;

                if (null != _timer)
                {
                    _timer.Stop();
                    QLog.Log(QLog.Severity.INFO, sFn + " Periodic License Request stopped.");
                }
                else
                {
                    QLog.Log(QLog.Severity.INFO, sFn + " Periodic License Request was never started.");
                }
            }
        }

        //
        // Implementation methods
        //
        private void OnTimerTick(object sender, ElapsedEventArgs e)
        {
            // Normally "SpanBetween" is in hours, but for testing it can be in seconds.
            TimeSpan spanToUse = _spanRetry ?? _config.PeriodicLicenseRequest.SpanBetween;

            // Example: with SpanBetween of 24h and ticks every 60 seconds, requests happen on the
            // first tick at least 24h after the previous attempt; after a failure, _spanRetry (say
            // 8 minutes) is used instead, measured from that failed attempt.
            if (!_dtLastGetLicense.HasValue || (DateTime.Now - _dtLastGetLicense.Value) >= spanToUse)
            {
                GetLicense();
                // Set after GetLicense returns, so the next wait counts from the end of this
                // attempt, including failed ones.
                _dtLastGetLicense = DateTime.Now;
            }

            // Restart the timer to check next tick if we haven't been signaled to stop.
            lock (_lockTimer)
            {
                // Re-arming happens here because AutoReset is false; after the first tick, the
                // interval switches to SubsequentIntervalSeconds.
                if (_bContinueRunning)
                {
                    _timer.Interval = _config.PeriodicLicenseRequest.SubsequentIntervalSeconds * 1000;
                    _timer.Start();
                }
            }
        }

        /// <summary>
        /// Performs one request/response cycle and then sets the retry state. Any exception inside
        /// is caught and counted as a failure, so it ends in NextRetry instead of escaping the
        /// timer thread.
        /// </summary>
        private void GetLicense()
        {
            string sFn = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
            bool bSuccessfulGetLicense = true;

            try
            {
                QLog.Log(QLog.Severity.INFO, sFn + " Fetching license...");
                LicenseServerClient licClient = new LicenseServerClient();

                // An empty result means MileNo could not supply registration data; throwing routes
                // it through the catch below as a failure.
                string sRegistrationInformation = GetLicenseRequestAsXml();
                if (string.IsNullOrEmpty(sRegistrationInformation))
                    throw new ArgumentException("GetLicenseRequestAsXml() returned empty string.");

                // The API PerformLicenseRequest() returns false for negative license server answers, but we do make a request.
                // This function cannot reliably check licenseServerURL, so NetworkServer.PerformLicenseRequest() returns false if a
                // request is not made due to not being able to decipher http error codes.
                bool bPerformLicenseRequest = licClient.PerformLicenseRequest(in sRegistrationInformation);
                // A false result marks the attempt failed even if a key or message came back; a
                // key is then not written, and NextRetry runs.
                if (bPerformLicenseRequest)
                    bSuccessfulGetLicense = true;
                else
                    bSuccessfulGetLicense = false;
                if (_config.PeriodicLicenseRequest.LogMessageBody)
                {
                    QLog.Log(QLog.Severity.INFO, sFn + " " + (bPerformLicenseRequest ? "Successful" : "Failed") + " license request:  " + licClient.GetRequestBodyAsString() + ".");
                    QLog.Log(QLog.Severity.INFO, sFn + " " + (bPerformLicenseRequest ? "Successful" : "Failed") + " license response: " + licClient.GetResponseBodyAsString() + ".");
                }

                // NOTE: If request was not made, both GetLicenseAsString() and GetMessage() will return empty.
                string sLicenseKey = licClient.GetLicenseAsString();
                // When the server gives no message but does give details, the details are stored
                // as the message instead.
                string message = licClient.GetMessage();
                string details = licClient.GetDetails();
                if (string.IsNullOrEmpty(message) && ! string.IsNullOrEmpty(details))
                    message = details;

                // The key and message writes in this block go through this one MileNo instance,
                // which is disposed at the end of the block.
                using (MileNo regUtil = new MileNo(Process.GetCurrentProcess().ProcessName))
                {
                    // Set before any write below, so the ApplyLicense setting covers the key
                    // written in this cycle.
                    regUtil.EnableAutomaticApplicationOfWrittenLicense(_config.PeriodicLicenseRequest.ApplyLicense);

                    if (!string.IsNullOrEmpty(message))
                    {
                        QLog.Log(QLog.Severity.INFO, sFn + " Received message: \"" + message + "\".");
                        WriteLicenseMessage(regUtil, message);
                    }
                    // Skips logging details a second time when they were copied into message
                    // above.
                    if (!string.IsNullOrEmpty(details) && details != message)
                    {
                        QLog.Log(QLog.Severity.INFO, sFn + " Received details: \"" + details + "\".");
                    }

                    // A key is written only if the request succeeded and MileNo validates it; a
                    // key that fails validation turns the attempt into a failure, which triggers a
                    // retry.
                    if (!string.IsNullOrEmpty(sLicenseKey))
                    {
                        // only write this new license key if it validates against our validation algorithm
                        if (bSuccessfulGetLicense)
                        {
                            if (ValidateLicenseKey(regUtil, sLicenseKey))
                            {
                                WriteLicenseKey(regUtil, sLicenseKey);
                            }
                            else
                            {
                                QLog.Log(QLog.Severity.WARN, sFn + " Avoid license update with bad RegKey from license server: \"" + sLicenseKey + "\".");
                                bSuccessfulGetLicense = false;
                            }
                        }

                        // If we processed a license key from license server, make sure we overwrite any license message from previous acquisitions    
                        if (string.IsNullOrEmpty(message))
                        {
                            // Blanks out any stored message from an earlier response once a key
                            // arrives without one; this runs whether or not the key was written.
                            WriteLicenseMessage(regUtil, string.Empty);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the full exception text, including stack trace, since ex is formatted with
                // ToString.
                QLog.Log(QLog.Severity.ERROR, string.Format("{0} caught {1} exception: {2}", sFn, ex.GetType().Name, ex));
                bSuccessfulGetLicense = false;
            }

            // The return values of WriteLicenseKey and WriteLicenseMessage are not used here;
            // their failures are only logged inside them.
            if (bSuccessfulGetLicense)
                ClearRetry();
            else
                NextRetry();
        }

        /// <summary>
        /// Returns the complete registration XML as a string, or string.Empty when MileNo cannot
        /// produce the partial registration.
        /// </summary>
        private string GetLicenseRequestAsXml()
        {
            string sXmlRegistration = null;

            using (MileNo regUtil = new MileNo())
            {
                string sErrorMessage = null;
                // The error text is quoted in the log, or shown as none when MileNo gives no text.
                if (! regUtil.GetPartialLicenseRegistrationXml(ref sXmlRegistration, ref sErrorMessage))
                {
                    string sThisFunction = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
                    if (sErrorMessage == null)
                        sErrorMessage = "none";
                    else
                        sErrorMessage = "\"" + sErrorMessage + "\"";
                    QLog.Log(QLog.Severity.ERROR, sThisFunction + " failed to acquire Registration Information:  Error=" + sErrorMessage + ".");
                    return string.Empty;
                }
            }

            // Modify the partial registration XML (from regInfoUtil) with the most accurate and detailed PSDiagnosticsService information
            var sysinfo = PsSysInfoInst.NewInitializedInstance();
            // Both lookups run on every request, so the XML reflects the machine's current system
            // and OEM state.
            var oemInfoRecord = PsOEMInfo.DetectOEM();

            // Parse partial registration XML from regInfoUtil.  Add/update Identity and System child elements with information from PSDiagnosticsService.
            XElement xmlCompleteRegistration = XElement.Parse(sXmlRegistration);
            // Update/add Identity element's children.
            var xIdentity = xmlCompleteRegistration.Element("Identity");
            // A value of "=" keeps what MileNo already put in the element, unless a UnitTest
            // override value is configured.
            UpdateOrAddChildToElement(xIdentity, "RegistrationNumber"  , "=", _config.UnitTest.RegistrationNumber  );
            UpdateOrAddChildToElement(xIdentity, "MacAddress"          , "=", _config.UnitTest.MacAddress          );
            UpdateOrAddChildToElement(xIdentity, "ComputerName"        , "=", _config.UnitTest.ComputerName        );
            // For these fields the value from PsSysInfoInst replaces MileNo's value, and a
            // non-null UnitTest value replaces both.
            UpdateOrAddChildToElement(xIdentity, "BiosSerialNumber"    , sysinfo.BiosSerialNumber    , _config.UnitTest.BiosSerialNumber    );
            UpdateOrAddChildToElement(xIdentity, "BiosVersion"         , sysinfo.BiosVersion         , _config.UnitTest.BiosVersion         );
            UpdateOrAddChildToElement(xIdentity, "WinDeviceID"         , sysinfo.WinDeviceID         , _config.UnitTest.WinDeviceID         );
            UpdateOrAddChildToElement(xIdentity, "WinProductID"        , sysinfo.WinProductID        , _config.UnitTest.WinProductID        );
            UpdateOrAddChildToElement(xIdentity, "WinSystemID"         , sysinfo.WinSystemID         , _config.UnitTest.WinSystemID         );
            UpdateOrAddChildToElement(xIdentity, "WinCryptoID"         , sysinfo.WinCryptoID         , _config.UnitTest.WinCryptoID         );
            UpdateOrAddChildToElement(xIdentity, "WinProductUUID"      , sysinfo.WinProductUUID      , _config.UnitTest.WinProductUUID      );
            UpdateOrAddChildToElement(xIdentity, "Disk0SerialNumber"   , sysinfo.Disk0SerialNumber   , _config.UnitTest.Disk0SerialNumber   );
            // Update/add System element's children.
            var xSystem   = xmlCompleteRegistration.Element("System");
            // System children have no override; a missing System element makes each of these calls
            // return without change.
            UpdateOrAddChildToElement(xSystem, "OSVersion"              , sysinfo.OSVersion);
            UpdateOrAddChildToElement(xSystem, "OSServicePack"          , sysinfo.ServicePack);
            UpdateOrAddChildToElement(xSystem, "OSArchitecture"         , sysinfo.OSArchitecture);
            UpdateOrAddChildToElement(xSystem, "NumberOfProcessors"     , sysinfo.NumberOfProcessors);
            UpdateOrAddChildToElement(xSystem, "Processor"              , sysinfo.Processor);
            UpdateOrAddChildToElement(xSystem, "NumberOfCores"          , sysinfo.NumberOfCores);
            UpdateOrAddChildToElement(xSystem, "RAM"                    , sysinfo.RAM);
            UpdateOrAddChildToElement(xSystem, "OEM"                    , oemInfoRecord.Name   );
            UpdateOrAddChildToElement(xSystem, "OEMVersion"             , oemInfoRecord.Version);
            UpdateOrAddChildToElement(xSystem, "OEMType"                , oemInfoRecord.Type   );

            // XElement.Parse above throws on malformed input; that exception reaches the catch in
            // GetLicense.
            return xmlCompleteRegistration.ToString();
        }

        /// <summary>
        /// Precedence is override, then given value, then empty string. Example: "=" with an
        /// existing child "ABC" and no override rewrites "ABC"; with override "X", the child
        /// becomes "X".
        /// </summary>
        private void UpdateOrAddChildToElement (XElement xParent, string sChildName, string sChildValue, string sUnitTestOverrideValue=null)
        {
            if (xParent == null)
                return;

            // Only the first child with this name is read or updated.
            XElement xChild = xParent.Element(sChildName);

            // If sChildValue is "=", leave ChildValue as is
            if (sChildValue == "=" && xChild != null)
                sChildValue = xChild.Value;

            // If we have an unit test override value, it takes precedence.
            if (sUnitTestOverrideValue != null)
                sChildValue = sUnitTestOverrideValue;

            // We shouldn't write null to XML.  Test of last resort.
            if (sChildValue == null)
                sChildValue = "";

            // Adds the child when missing, otherwise replaces the existing child's content with
            // the text value.
            if (xChild == null)
                xParent.Add(new XElement(sChildName, sChildValue));
            else
                xChild.Value = sChildValue;
        }

        /// <summary>
        /// Wraps MileNo's key check, logging its error text; the returned flag decides whether
        /// GetLicense writes the key.
        /// </summary>
        private bool ValidateLicenseKey (MileNo regUtil, string sLicenseKey)    
        {
            string sErrorMessage = null;
            bool bRet = regUtil.ValidateLicenseKey(sLicenseKey, ref sErrorMessage);
            if (!bRet)
            {
                string sThisFunction = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
                QLog.Log(QLog.Severity.ERROR, sThisFunction + " Invalid license key.  Error=" + sErrorMessage + ".");
                return false;
            }

            return bRet;
        }

        /// <summary>
        /// Writes the key via MileNo, then logs where it went and up to the first 100 characters of
        /// the key.
        /// </summary>
        private bool WriteLicenseKey(MileNo regUtil, string sLicenseKey)
        {
            string sThisFunction = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
            string sErrorMessage = null;
            
            bool bRet = regUtil.WriteLicenseKey(sLicenseKey, ref sErrorMessage);
            if ( ! bRet )
            {
                QLog.Log(QLog.Severity.ERROR, sThisFunction + " Failed to write License Key.  Error=" + sErrorMessage + ".");
                return false;
            }

            string sLicensePath = null;
            regUtil.GetLastWrittenLicenseKeyPath(ref sLicensePath);
            if (string.IsNullOrEmpty(sLicensePath))
                sLicensePath = "unknown";

            // Math.Min keeps Substring in range for short keys; a 40-character key is logged
            // whole, followed by "...".
            QLog.Log(QLog.Severity.INFO, sThisFunction + " Wrote license key to \"" + sLicensePath + "\": (\"" + sLicenseKey.Substring(0, Math.Min(100, sLicenseKey.Length))+"...\").");

            return bRet;
        }

        /// <summary>
        /// Stores the message through MileNo; GetLicense also passes an empty string here to clear
        /// an earlier message.
        /// </summary>
        private bool WriteLicenseMessage(MileNo regUtil, string sLicenseMsg)
        {
            string sErrorMessage = null;

            bool bRet = regUtil.WriteLicenseMessage(sLicenseMsg, ref sErrorMessage);
            if ( ! bRet )
            {
                string sThisFunction = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
                QLog.Log(QLog.Severity.ERROR, sThisFunction + " Failed to write License Message.  Error=" + sErrorMessage + ".");
                return false;
            }

            return bRet;
        }

        /// <summary>
        /// Resets all retry fields so OnTimerTick goes back to SpanBetween. Called on success, at
        /// the retry cap, and when retries would exceed the normal span.
        /// </summary>
        private void ClearRetry()
        {
            _spanRetry = null;
            _nRetryNumber = 0;
            _nRetryDelayMinutes = 0;
            _nRetryDelayCumulativeMinutes = 0;

            // Example: SpanBetween of 26h30m gives 1590 minutes, logged as 26h 30m.
            int nTotalMinutes = (int)_config.PeriodicLicenseRequest.SpanBetween.TotalMinutes;
            int nTotalHours = (int)_config.PeriodicLicenseRequest.SpanBetween.TotalMinutes / 60;
            int nRemainingMinutes = (int)_config.PeriodicLicenseRequest.SpanBetween.TotalMinutes % 60;

            string sMethodName = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
            QLog.Log(QLog.Severity.INFO, string.Format("{0} Next query in {1} minutes ({2}h {3}m) in {4} second ticks.", sMethodName, nTotalMinutes, nTotalHours, nRemainingMinutes, _config.PeriodicLicenseRequest.SubsequentIntervalSeconds));
        }

        /// <summary>
        /// Schedules the next attempt after a failure by setting _spanRetry, or gives up and
        /// returns to the normal schedule through ClearRetry.
        /// </summary>
        private void NextRetry()
        {
            string sThisFunction = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";

            // The seed is the current tick count cast to int, created once per Licenser.
            if (_randomizer == null)
            {
                DateTime dateAndTime = DateTime.Now;
                _randomizer = new Random((int)dateAndTime.Ticks);
            }

            // Checked before the increment, so a maximum of 3 allows retries #1 to #3, and the
            // fourth failure returns to the normal schedule.
            if (_nRetryNumber >= _config.PeriodicLicenseRequest.RetryMaximumNumber)
            {
                QLog.Log(QLog.Severity.WARN, string.Format("{0} Retried maximum ({1}) times.  Returning to normal schedule.", sThisFunction, _nRetryNumber));
                ClearRetry();
                return;
            }

            // Compute next retry in minutes.
            int nRetryDelayRandomMinutes = (int)_randomizer.Next(_config.PeriodicLicenseRequest.RetryDelayRandomMinutes);
            // Delay is round(factor^n × minimum) plus jitter drawn from 0 up to
            // RetryDelayRandomMinutes minus one. Example: factor 2, minimum 5, retry 0, jitter 3
            // gives 5 + 3 = 8 minutes; retry 1 with jitter 0 gives 10 minutes.
            _nRetryDelayMinutes = (int)Math.Round(Math.Pow(_config.PeriodicLicenseRequest.RetryDelayExponentialGrowthFactor, _nRetryNumber) * _config.PeriodicLicenseRequest.RetryDelayMinimumMinutes) + nRetryDelayRandomMinutes;

            int nHours = _nRetryDelayMinutes / 60;
            int nRemainingMinutes = _nRetryDelayMinutes % 60;
            // Split into hours and minutes because TimeSpan takes them separately; 125 minutes
            // becomes 2h 5m.
            _spanRetry = new TimeSpan(nHours, nRemainingMinutes, 0);

            // Check if cumulative retry delay is greater than than normal schedule interval.  If so, return to normal schedule.
            _nRetryDelayCumulativeMinutes += _nRetryDelayMinutes;
            int nCumulativeHours = _nRetryDelayCumulativeMinutes / 60;
            int nCumulativeMinutes = _nRetryDelayCumulativeMinutes % 60;

            // Incremented before the cumulative check, so the logged retry number starts at 1.
            _nRetryNumber++;

            // When the summed delays reach SpanBetween, the just-computed _spanRetry is discarded
            // by ClearRetry and the normal schedule applies.
            if (_nRetryDelayCumulativeMinutes >= _config.PeriodicLicenseRequest.SpanBetween.TotalMinutes)
            {
                int nSpanTotalMinutes = (int)_config.PeriodicLicenseRequest.SpanBetween.TotalMinutes;
                int nSpanTotalHours = (int)_config.PeriodicLicenseRequest.SpanBetween.TotalMinutes / 60;
                int nSpanRemainingMinutes = (int)_config.PeriodicLicenseRequest.SpanBetween.TotalMinutes % 60;

                QLog.Log(QLog.Severity.WARN, string.Format("{0} Retry #{1} in {2} minutes ({3}h {4}m).  ", sThisFunction, _nRetryNumber, _nRetryDelayMinutes, nHours, nRemainingMinutes)
                                        + string.Format("Cumulative delay will be {0} minutes ({1}h {2}m) ", _nRetryDelayCumulativeMinutes, nCumulativeHours, nCumulativeMinutes)
                                        + string.Format("which exceeds normal schedule of {0} minutes ({1}h {2}m).  ", nSpanTotalMinutes, nSpanTotalHours, nSpanRemainingMinutes)
                                        + "Returning to normal schedule.");
                ClearRetry();
                return;
            }

            // Reached only when a retry is actually scheduled; OnTimerTick uses the new _spanRetry
            // from the next tick on.
            QLog.Log(QLog.Severity.WARN, string.Format("{0} Retry #{1} in {2} minutes ({3}h {4}m).  ", sThisFunction, _nRetryNumber, _nRetryDelayMinutes, nHours, nRemainingMinutes)
                                        + string.Format("Cumulative delay will be {0} minutes ({1}h {2}m).", _nRetryDelayCumulativeMinutes, nCumulativeHours, nCumulativeMinutes));
        }
    }
}
