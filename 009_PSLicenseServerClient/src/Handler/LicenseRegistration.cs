namespace PSLicenseServerClient.Handler
{
	/// <summary>
	/// The licence server's registration endpoint as configured in LanrelorLicenseConfig.xml.
	/// </summary>
	public static class LicenseRegistration {
		/// <summary>
		/// URL of the licence server (LicenseServer/Url), read from the file on each access; "" when
		/// the file or the element is missing.
		/// </summary>
		public static string Configuration {
			get { return new Config.Configuration().TryReturnString("LicenseServer/Url", string.Empty); }
		}
	}
}
