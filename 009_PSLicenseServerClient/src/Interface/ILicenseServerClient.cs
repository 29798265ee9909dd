/*
 * Declares a license client: one call takes an XML request string and returns a success flag, and
 * the others return strings.
 */
namespace PSLicenseServerClient.Interface
{
	public interface ILicenseServerClient {
		bool PerformLicenseRequest(in string sXmlRequest);
		string GetLicenseAsString();
		string GetMessage();
		string GetDetails();
		string GetStatus();
		string GetLicenseRequestUrl();
	}
}
