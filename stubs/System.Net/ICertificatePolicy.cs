// Stand-in for System.Net.ICertificatePolicy, which Unity's Mono profile has and .NET 10 no longer does.
using System.Security.Cryptography.X509Certificates;

namespace System.Net
{
	public interface ICertificatePolicy
	{
		bool CheckValidationResult(ServicePoint srvPoint, X509Certificate certificate, WebRequest request, int certificateProblem);
	}
}
