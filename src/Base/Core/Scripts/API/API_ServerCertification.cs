/*
 * Certificate policy that accepts a server certificate only when the reported problem code is
 * zero; any nonzero problem rejects it.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

namespace API {
	/// <summary>
	/// 標準の検証で問題のないSSL証明書を疎通させます.
	/// </summary>
	public class TrustAllCertificatePolicy : ICertificatePolicy
	{
		public bool CheckValidationResult(ServicePoint sp, X509Certificate cert, WebRequest req, int problem) { return problem == 0; }
	}
}
