using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using PSLicenseServerClient.Interface;

namespace PSLicenseServerClient.Proxy
{
	/// <summary>
	/// Posts the registration XML to the licence server and keeps what it answers:
	/// &lt;LicenseResponse&gt; with Status, Message, Details and License elements.
	/// </summary>
	public class LicenseServerClient : ILicenseServerClient {
		private string _sRequestBody = string.Empty;
		private string _sResponseBody = string.Empty;
		private string _sLicense = string.Empty;
		private string _sMessage = string.Empty;
		private string _sDetails = string.Empty;
		private string _sStatus = string.Empty;

		/// <summary>
		/// True only for an accepted (HTTP success) answer. A refusal comes as an HTTP error whose body
		/// still carries the message; when no request could be made or the answer cannot be read,
		/// message, details and licence stay empty.
		/// </summary>
		public bool PerformLicenseRequest(in string sXmlRequest) {
			string sMethodName = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
			_sRequestBody = sXmlRequest;
			bool bAccepted = false;
			try {
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(GetLicenseRequestUrl());
				req.Method = "POST";
				req.ContentType = "text/xml; charset=utf-8";
				byte[] body = Encoding.UTF8.GetBytes(sXmlRequest);
				using ( Stream stream = req.GetRequestStream() )
					stream.Write(body, 0, body.Length);

				HttpWebResponse resp;
				try {
					resp = (HttpWebResponse)req.GetResponse();
					bAccepted = true;
				}
				catch ( WebException ex ) when ( ex.Response != null ) {
					resp = (HttpWebResponse)ex.Response;
				}
				using ( resp )
				using ( StreamReader reader = new StreamReader(resp.GetResponseStream()) )
					_sResponseBody = reader.ReadToEnd();

				XElement xAnswer = XElement.Parse(_sResponseBody);
				_sStatus = (string)xAnswer.Element("Status") ?? string.Empty;
				_sMessage = (string)xAnswer.Element("Message") ?? string.Empty;
				_sDetails = (string)xAnswer.Element("Details") ?? string.Empty;
				_sLicense = (string)xAnswer.Element("License") ?? string.Empty;
			}
			catch ( Exception ex ) {
				JalveTia.PSLog.Core.Error(sMethodName + " caught " + ex.GetType().Name + ".  No answer from \"" + GetLicenseRequestUrl() + "\": " + ex.Message);
				bAccepted = false;
			}
			return bAccepted;
		}

		public string GetLicenseAsString() { return _sLicense; }
		public string GetMessage() { return _sMessage; }
		public string GetDetails() { return _sDetails; }
		public string GetStatus() { return _sStatus; }
		public string GetLicenseRequestUrl() { return Handler.LicenseRegistration.Configuration; }
		public string GetRequestBodyAsString() { return _sRequestBody; }
		public string GetResponseBodyAsString() { return _sResponseBody; }
	}
}
