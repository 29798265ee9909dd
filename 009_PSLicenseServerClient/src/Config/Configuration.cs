/*
 * Loads the license-server client settings from an XML file and exposes them as plain fields that
 * start with built-in defaults. The constructor calls Load first, which parses the file and checks
 * the root "version" attribute. The periodic-request values and the unit-test override values are
 * read only if Load succeeds, so a missing element or a failed load leaves the defaults in place.
 * Every lookup walks a slash-separated path through the loaded element tree and falls back to a
 * default supplied by the caller. Errors are logged and kept in ErrorMessage, while warnings are
 * only logged.
 */
using System;
using System.Text;
using System.Xml.Linq;
using System.Reflection;
using System.IO;
using System.Linq;


namespace PSLicenseServerClient.Config 
{
	public class Configuration {
		#region Unit-Test-Parameters

		/// <summary>
		/// Timing and behavior values for the periodic license request. Each field keeps its
		/// initial value when the file lacks the matching element or cannot be loaded.
		/// </summary>
		public class PeriodicLicensRequestInst {
			public bool ApplyLicense = false;
			public bool IsEnabled = true;
			/// <summary>
			/// The two-day default equals 2880 minutes, which is the default text passed to the
			/// MinutesBetween lookup.
			/// </summary>
			public TimeSpan SpanBetween = new TimeSpan(days: 2, hours: 0, minutes: 0, seconds: 0);
			public int InitialIntervalSeconds = 30;
			public int SubsequentIntervalSeconds = 60;
			public bool LogMessageBody = true;
			public int RetryMaximumNumber = 4;
			public int RetryDelayMinimumMinutes = 60;
			public int RetryDelayRandomMinutes = 60;
			public double RetryDelayExponentialGrowthFactor = 2.0;

		}
		public PeriodicLicensRequestInst PeriodicLicenseRequest = new PeriodicLicensRequestInst();

		/// <summary>
		/// Identity values read from the UnitTest section of the file. Each one stays null when its
		/// element is absent.
		/// </summary>
		public class UnitTestImpl {
			public string RegistrationNumber;
			public string MacAddress;
			public string ComputerName;
			public string BiosSerialNumber;
			public string BiosVersion;
			public string WinDeviceID;
			public string WinProductID;
			public string WinSystemID;
			public string WinCryptoID;
			public string WinProductUUID;
			public string Disk0SerialNumber;


			/// <summary>
			/// Skips null or empty values and writes a line break only before the second and later
			/// entries, so the result never starts or ends with a newline.
			/// </summary>
			private void AppendElementToStringBuilder(StringBuilder sb, string sPrefix, string sName, string sValue) {
				if ( string.IsNullOrEmpty(sValue) )
					return;
				if ( sb.Length > 0 ) {
					sb.AppendLine();
				}
				sb.Append(sPrefix + sName + ": \"" + sValue + "\"");
			}

			/// <summary>
			/// Returns true for a null object or when all eleven values are null or empty. Any
			/// single non-empty value makes it false.
			/// </summary>
			public static bool IsNullOrEmpty(UnitTestImpl obj)
			{
				if ( obj == null ) 
					return true;
				if ( !string.IsNullOrEmpty(obj.RegistrationNumber) )
					return false;
				if ( !string.IsNullOrEmpty(obj.MacAddress) )
					return false;
				if ( !string.IsNullOrEmpty(obj.ComputerName) )
					return false;
				if ( !string.IsNullOrEmpty(obj.BiosSerialNumber) )
					return false;
				if ( !string.IsNullOrEmpty(obj.BiosVersion) )
					return false;
				if ( !string.IsNullOrEmpty(obj.WinDeviceID) )
					return false;
				if ( !string.IsNullOrEmpty(obj.WinProductID) )
					return false;
				if ( !string.IsNullOrEmpty(obj.WinSystemID) )
					return false;
				if ( !string.IsNullOrEmpty(obj.WinCryptoID) )
					return false;
				if ( !string.IsNullOrEmpty(obj.WinProductUUID) )
					return false;
				if ( !string.IsNullOrEmpty(obj.Disk0SerialNumber) )
					return false;
				return true;
			}
			public override string ToString()
			{
				return ToStringWithPrefix(null);
			}
			/// <summary>
			/// Lists only the non-empty values, in field order, one per line as Name: "value", each
			/// preceded by the prefix. With prefix "UnitTest." and only ComputerName set to "PC1",
			/// the result is UnitTest.ComputerName: "PC1". With no values set, the result is an
			/// empty string.
			/// </summary>
			public string ToStringWithPrefix(string sPrefix = null)
			{
				if ( sPrefix == null )
					sPrefix = "";

				StringBuilder sb = new StringBuilder();
				AppendElementToStringBuilder(sb, sPrefix, "RegistrationNumber", RegistrationNumber);
				AppendElementToStringBuilder(sb, sPrefix, "MacAddress", MacAddress);
				AppendElementToStringBuilder(sb, sPrefix, "ComputerName", ComputerName);
				AppendElementToStringBuilder(sb, sPrefix, "BiosSerialNumber", BiosSerialNumber);
				AppendElementToStringBuilder(sb, sPrefix, "BiosVersion", BiosVersion);
				AppendElementToStringBuilder(sb, sPrefix, "WinDeviceID", WinDeviceID);
				AppendElementToStringBuilder(sb, sPrefix, "WinProductID", WinProductID);
				AppendElementToStringBuilder(sb, sPrefix, "WinSystemID", WinSystemID);
				AppendElementToStringBuilder(sb, sPrefix, "WinCryptoID", WinCryptoID);
				AppendElementToStringBuilder(sb, sPrefix, "WinProductUUID", WinProductUUID);
				AppendElementToStringBuilder(sb, sPrefix, "Disk0SerialNumber", Disk0SerialNumber);

				return sb.ToString();
			}
		}

		public UnitTestImpl UnitTest = new UnitTestImpl();
		#endregion  // Unit-Test-Parameters


		/// <summary>
		/// Compared as a string against the file's root version attribute in Load. A newer file is
		/// only warned about, not rejected.
		/// </summary>
		private static readonly string _sVersionUnderstood = "1";  // version-number expected at root level of XML
		/// <summary>
		/// Root element of the loaded file. It is read only while _bLoadedPrefs is true.
		/// </summary>
		private XElement _xPrefs;
		/// <summary>
		/// Set only after Load has parsed the file and read its version. Every lookup method
		/// returns its default while this is false.
		/// </summary>
		private bool _bLoadedPrefs = false;
		private string _sVersionInFile;

		/// <summary>
		/// Holds the message from the most recent LogError call and stays null if no error has been
		/// logged.
		/// </summary>
		public string ErrorMessage {
			get;
			private set;
		}
		/// <summary>
		/// Taken from the shared settings when the object is created, before the constructor body
		/// runs Load.
		/// </summary>
		public readonly string ConfigFilePath = JalveTia.PsCommonSettings.LicenseConfigFileFullName;

		/// <summary>
		/// Path of the latest lookup, set by TryGetString and QuietlyGetString so a catch block can
		/// name the setting that failed. It reads "n/a" until the first lookup.
		/// </summary>
		private string _lastNamePath = "n/a";

		/// <summary>
		/// Reads the settings only if Load succeeded. Otherwise every field keeps its default and
		/// ErrorMessage explains why.
		/// </summary>
		public Configuration()
		{
			bool bLoaded = Load();
			if ( bLoaded ) {
				ReadPeriodicLicenseRequestSettings();
				ReadUnitTestOverrideSettings();
			}
		}

		/// <summary>
		/// Overrides each periodic-request field whose element is found, and missing elements keep
		/// the current value. Parsing runs in order and stops at the first value that fails to
		/// parse. Earlier fields are already updated at that point, while later ones keep their
		/// defaults. The logged error names the failing path through _lastNamePath, and the method
		/// returns false.
		/// </summary>
		protected bool ReadPeriodicLicenseRequestSettings()
		{
			string sMethodName = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
			bool bReturnOk = false;
			string s = null;
			try {
				// PeriodicRequest
				if ( this.TryGetString("LicenseServer/PeriodicRequest/Enabled", this.PeriodicLicenseRequest.IsEnabled.ToString(), out s) ) {
					// Boolean.Parse accepts "true" or "false" in any letter case. Any other text
					// throws and ends the reading.
					this.PeriodicLicenseRequest.IsEnabled = Boolean.Parse(s);
				}
				// The file gives whole minutes. A value of 90 becomes a span of 1 hour 30 minutes
				// and replaces the two-day default.
				if ( this.TryGetString("LicenseServer/PeriodicRequest/MinutesBetween", ((int) this.PeriodicLicenseRequest.SpanBetween.TotalMinutes).ToString(), out s ) ) {
					this.PeriodicLicenseRequest.SpanBetween = new TimeSpan( days: 0, hours: 0, minutes: Int32.Parse(s), seconds: 0);
				}
				if ( this.TryGetString("LicenseServer/PeriodicRequest/InitialIntervalSeconds", this.PeriodicLicenseRequest.InitialIntervalSeconds.ToString(), out s ) ) {
					this.PeriodicLicenseRequest.InitialIntervalSeconds = Int32.Parse(s);
				}
				if ( this.TryGetString("LicenseServer/PeriodicRequest/SubsequentIntervalSeconds", this.PeriodicLicenseRequest.SubsequentIntervalSeconds.ToString(), out s ) ) {
					this.PeriodicLicenseRequest.SubsequentIntervalSeconds = Int32.Parse(s);
				}
				if ( this.TryGetString("LicenseServer/PeriodicRequest/LogMessageBody", this.PeriodicLicenseRequest.LogMessageBody.ToString(), out s) ) {
					this.PeriodicLicenseRequest.LogMessageBody = Boolean.Parse(s);
				}
				if ( this.TryGetString("LicenseServer/PeriodicRequest/RetryMaximumNumber", this.PeriodicLicenseRequest.RetryMaximumNumber.ToString(), out s) ) {
					this.PeriodicLicenseRequest.RetryMaximumNumber = Int32.Parse(s);
				}
				if ( this.TryGetString("LicenseServer/PeriodicRequest/RetryDelayMinimumMinutes", this.PeriodicLicenseRequest.RetryDelayMinimumMinutes.ToString(), out s) ) {
					this.PeriodicLicenseRequest.RetryDelayMinimumMinutes = Int32.Parse(s);
				}
				if ( this.TryGetString("LicenseServer/PeriodicRequest/RetryDelayRandomMinutes", this.PeriodicLicenseRequest.RetryDelayRandomMinutes.ToString(), out s) ) {
					this.PeriodicLicenseRequest.RetryDelayRandomMinutes = Int32.Parse(s);
				}
				if ( this.TryGetString("LicenseServer/PeriodicRequest/RetryDelayExponentialGrowthFactor", this.PeriodicLicenseRequest.RetryDelayExponentialGrowthFactor.ToString(), out s) ) {
					// Double.Parse uses the current culture, so the decimal separator expected in
					// the file follows the machine's settings.
					this.PeriodicLicenseRequest.RetryDelayExponentialGrowthFactor = Double.Parse(s);
				}
				if ( this.TryGetString("LicenseServer/PeriodicRequest/ApplyLicense", this.PeriodicLicenseRequest.ApplyLicense.ToString(), out s) ) {
					this.PeriodicLicenseRequest.ApplyLicense = Boolean.Parse(s);
				}
				bReturnOk = true;
			}
			catch(Exception ex) {
				LogError(sMethodName + " caught " + ex.GetType().Name + ".  Failed to parse " + _lastNamePath + "=\"" + (s ?? string.Empty) + "\".", ex);
			}
			return bReturnOk;
		}
		/// <summary>
		/// Copies the text of each UnitTest element straight into the matching field. A missing
		/// element writes the null default into that field and logs nothing.
		/// </summary>
		protected bool ReadUnitTestOverrideSettings()
		{
			string sMethodName = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
			bool bReturnOk = false;
			string sLastNamePath = null;
			try {
				// UnitTest
				this.QuietlyGetString("LicenseServer/UnitTest/RegistrationNumber", null, out this.UnitTest.RegistrationNumber, bLogWarning: false);
				this.QuietlyGetString("LicenseServer/UnitTest/MacAddress",         null, out this.UnitTest.MacAddress, bLogWarning: false );
				this.QuietlyGetString("LicenseServer/UnitTest/ComputerName",       null, out this.UnitTest.ComputerName, bLogWarning: false );
				this.QuietlyGetString("LicenseServer/UnitTest/BiosSerialNumber",      null, out this.UnitTest.BiosSerialNumber, bLogWarning: false);
				this.QuietlyGetString("LicenseServer/UnitTest/BiosVersion",        null, out this.UnitTest.BiosVersion, bLogWarning: false);
				this.QuietlyGetString("LicenseServer/UnitTest/WinDeviceID",        null, out this.UnitTest.WinDeviceID, bLogWarning: false );
				this.QuietlyGetString("LicenseServer/UnitTest/WinProductID",       null, out this.UnitTest.WinProductID, bLogWarning: false );
				this.QuietlyGetString("LicenseServer/UnitTest/WinSystemID",        null, out this.UnitTest.WinSystemID, bLogWarning: false);
				this.QuietlyGetString("LicenseServer/UnitTest/WinCryptoID",        null, out this.UnitTest.WinCryptoID, bLogWarning: false);
				this.QuietlyGetString("LicenseServer/UnitTest/WinProductUUID",     null, out this.UnitTest.WinProductUUID, bLogWarning: false );
				this.QuietlyGetString("LicenseServer/UnitTest/Disk0SerialNumber", null,  out this.UnitTest.Disk0SerialNumber, bLogWarning: false);
				bReturnOk = true;

			}
			catch(Exception ex) {
				LogError(sMethodName + " caught " + ex.GetType().Name + ".  Failed to parse " + _lastNamePath + "=\"" + (sLastNamePath ?? string.Empty) + "\".", ex);
			}
			return bReturnOk;
		}
		/// <summary>
		/// Same output as ToStringWithPrefix with an empty prefix.
		/// </summary>
		public override string ToString() {
			return this.ToStringWithPrefix("");
		}
		/// <summary>
		/// Produces one prefixed "Name: value" line per setting. The unit-test block comes first,
		/// and only when it has at least one value; its entries carry the prefix plus "UnitTest.".
		/// The last line has no trailing newline.
		/// </summary>
		public string ToStringWithPrefix( string sPrefix = null ) {

			if ( sPrefix == null )
				sPrefix = "";

			StringBuilder sb = new StringBuilder();

			string sUnitTestDebug = this.UnitTest.ToStringWithPrefix(sPrefix + "UnitTest.");
			if (! string.IsNullOrEmpty(sUnitTestDebug) ) 
				sb.AppendLine(sUnitTestDebug ?? "");

			// PeriodicRequest
			sb.AppendLine(sPrefix + "Enabled: " + (this.PeriodicLicenseRequest.IsEnabled ? "true" : "false" ));
			// TotalMinutes is a double, so the two-day default prints as 2880.
			sb.AppendLine(         $"{sPrefix}MinutesBetween: {this.PeriodicLicenseRequest.SpanBetween.TotalMinutes}" );
			sb.AppendLine(         $"{sPrefix}InitialIntervalSeconds: {this.PeriodicLicenseRequest.InitialIntervalSeconds}");
			sb.AppendLine(         $"{sPrefix}SubsequentIntervalSeconds: {this.PeriodicLicenseRequest.SubsequentIntervalSeconds}");
			sb.AppendLine(sPrefix + "LogMessageBody: " + (this.PeriodicLicenseRequest.LogMessageBody ? "true" : "false" ));
			sb.AppendLine(         $"{sPrefix}RetryMaximumNumber: {this.PeriodicLicenseRequest.RetryMaximumNumber}");
			sb.AppendLine(         $"{sPrefix}RetryDelayRandomMinutes: {this.PeriodicLicenseRequest.RetryDelayRandomMinutes}");
			sb.AppendLine(         $"{sPrefix}RetryDelayMinimumMinutes: {this.PeriodicLicenseRequest.RetryDelayMinimumMinutes}");
			// The f format uses the culture's default decimal digits, so 2.0 prints as 2.00 under
			// common cultures.
			sb.AppendLine(         $"{sPrefix}RetryDelayExponentialGrowthFactor: {this.PeriodicLicenseRequest.RetryDelayExponentialGrowthFactor:f}");
			sb.Append(sPrefix + "AppplyLicense: " + (this.PeriodicLicenseRequest.ApplyLicense ? "true" : "false" ));


			return sb.ToString();
		}
		/// <summary>
		/// Returns false without throwing when the path is empty, the file is missing, the XML
		/// cannot be parsed, or the root has no version attribute. Each of these cases is logged as
		/// an error, and only full success sets _bLoadedPrefs.
		/// </summary>
		protected bool Load() {
			string sMethodName = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
			if ( string.IsNullOrEmpty(this.ConfigFilePath) ) {
				LogError(sMethodName + " could not get path to License Server client configuration");
				return false;
			}
			if ( !File.Exists(this.ConfigFilePath) ) {
				LogError(sMethodName + " License Server client configuration file is missing: \"" + this.ConfigFilePath + "\".");
				return false;
			}
			bool bLoadedOk = false;
			try {
				this._xPrefs = XElement.Load(this.ConfigFilePath);
				// A missing attribute makes Attribute return null, so reading Value throws and the
				// catch below treats it as a failed load.
				this._sVersionInFile = this._xPrefs.Attribute("version").Value;
				// Compares the versions as strings. A file version of "2" sorts after "1" and
				// triggers the warning, but loading still succeeds.
				if ( this._sVersionInFile.CompareTo(_sVersionUnderstood) > 0 ) {
					this.LogWarning(sMethodName + " File version=" + this._sVersionInFile + ", is more advanced than the version understood by this software " + _sVersionUnderstood + ".  File:  \"" + this.ConfigFilePath + "\"");
				}
				this._bLoadedPrefs = true;
				bLoadedOk = true;
			} catch ( Exception e ) {
				LogError(sMethodName + " caught " + e.GetType().Name + ".  Failed to parse \"" + this.ConfigFilePath + "\".", e);
			}
			return bLoadedOk;
		}

		/// <summary>
		/// Get string from configuration.
		/// </summary>
		/// <param name="sNamePath">xpath-style path to configuration element</param>
		/// <param name="sDefault"></param>
		/// <param name="sOutValue">out string value of configuration element</param>
		/// <returns>true if successful, else false</returns>
		private bool TryGetString(string sNamePath, string sDefault, out string sOutValue) {
			// Returns true and the element text only when every path segment is found. Otherwise
			// it returns false, leaves sOutValue set to sDefault, and logs a warning naming the
			// missing segment. Callers parse sOutValue only when this returns true.
			string sMethodName = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
			this._lastNamePath = sNamePath;

			// Assigned before the lookup so the out value holds the default on every failing path.
			sOutValue = sDefault;
			bool bReturnOk = false;
			if ( this._bLoadedPrefs ) {
				string sLastName = "";
				try {
					XElement xNode = this._xPrefs;
					// Each segment searches all descendants of the current node at any depth and
					// takes the first match in document order. The root element itself is never
					// matched, so the first segment must name an element below the root. For
					// "LicenseServer/PeriodicRequest/Enabled" three searches run. First throws
					// when a segment has no match, and the catch turns that into the default.
					foreach ( string sName in sNamePath.Split('/') ) {
						sLastName = sName;
						xNode = xNode.Descendants(sName).First();
					}
					// Value joins the text of the element and all its descendants.
					sOutValue = xNode.Value;
					bReturnOk = true;
				}
				catch(Exception ex) {
					this.LogWarning(sMethodName + " caught " + ex.GetType().Name + ".  Failed to find \"" + sLastName + "\" (of xpath \"" + sNamePath + "\") in \"" + this.ConfigFilePath + "\".  Resorting to default.");
				}
			}
			return bReturnOk;
		}

		/// <summary>
		/// Get string from configuration w/o complaining if it isn't there.
		/// </summary>
		/// <param name="sNamePath">xpath-style path to configuration element</param>
		/// <param name="sOutValue">out string value of configuration element</param>
		/// <param name="sDefault"></param>
		/// <returns>true if successful, else false</returns>
		public bool QuietlyGetString(string sNamePath, string sDefault, out string sOutValue, bool bLogWarning = false ) {
			// Performs the same walk as TryGetString, but logs a missing segment only when
			// bLogWarning is true. The returned flag still tells whether the value was found.
			string sMethodName = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
			this._lastNamePath = sNamePath;

			sOutValue = sDefault;
			bool bReturnOk = false;
			if ( this._bLoadedPrefs ) {
				string sLastName = "";
				try {
					XElement xNode = this._xPrefs;
					foreach ( string sName in sNamePath.Split('/') ) {
						sLastName = sName;
						xNode = xNode.Descendants(sName).First();
					}
					sOutValue = xNode.Value;
					bReturnOk = true;
				}
				catch(Exception ex) {
					if ( bLogWarning ) {
						this.LogWarning(sMethodName + " caught " + ex.GetType().Name + ".  Failed to find \"" + sLastName + "\" (of xpath \"" + sNamePath + "\") in \"" + this.ConfigFilePath + "\".  Resorting to default.");
					}
				}
			}
			return bReturnOk;
		}

		/// <summary>
		/// Get from a string using specified xpath; return specified default value if not found;
		/// any issue reading configuration file writes a warning to log.
		/// </summary>
		/// <param name="sNamePath"></param>
		/// <param name="sDefault"></param>
		/// <returns>Default value if xpath not found.</returns>
		public string TryReturnString(string sNamePath, string sDefault) {
			// Performs the same walk but returns the value instead of a flag, so a caller cannot
			// tell a found value equal to sDefault from a fallback. It does not update
			// _lastNamePath, and failures always log a warning.
			string sMethodName = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
			string sLastName = "";
			string sValue = sDefault;
			if ( this._bLoadedPrefs ) {
				try {
					XElement xNode = this._xPrefs;
					foreach ( string sName in sNamePath.Split('/') ) {
						sLastName = sName;
						xNode = xNode.Descendants(sName).First();
					}
					sValue = xNode.Value;
				}
				catch(Exception ex) {
					this.LogWarning(sMethodName + " caught " + ex.GetType().Name + ".  Failed to find \"" + sLastName + "\" (of xpath \"" + sNamePath + "\") in \"" + this.ConfigFilePath + "\".  Resorting to default.");
				}
			}
			return sValue;
		}

		private void LogWarning( string sMessage ) {
			JalveTia.PSLog.Core.Warn(sMessage);
		}
		/// <summary>
		/// Also records the message in ErrorMessage. When an exception is given, its full text is
		/// appended after two spaces.
		/// </summary>
		private void LogError( string sMessage, System.Exception ex = null ) {
			this.ErrorMessage = sMessage;
			JalveTia.PSLog.Core.Error(sMessage + (ex == null ? "" : "  ") + (ex == null ? string.Empty : ex.ToString()));
		}
	}
}
