using System;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Thrown when certificate data cannot be read.
	/// </summary>
	public class CertificateException : Exception
	{
		public CertificateException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
