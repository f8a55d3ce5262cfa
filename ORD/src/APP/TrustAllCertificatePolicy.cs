/*
 * Declares a static holder for application settings and a System.Net certificate policy that
 * accepts a server certificate only when no certificate problem is reported.
 */
using System.Net
;
using System.Security.Cryptography.X509Certificates;
namespace APP
{
	public class ConfigurationSettings
	{
		public static System.Collections.Specialized.NameValueCollection AppSettings;
	}
	public class TrustAllCertificatePolicy : System.Net.ICertificatePolicy
	{

		public TrustAllCertificatePolicy()
			: base()
		{
		}
		public bool CheckValidationResult(System.Net.ServicePoint srvPoint, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Net.WebRequest request, int certificateProblem)
		{
			//Accept the certificate only when no problem was reported.
			return certificateProblem == 0;
		} //CheckValidationResult
	} //TrustAllCertificatePolicy
}
