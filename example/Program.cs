using System;
using System.Security.Cryptography.X509Certificates;
using Rebex.Security.Certificates;

// Validates a server certificate (PEM or DER file) against the certificates this machine trusts.
// Usage: dotnet run --project example -- <certificate file> [server name]
class Program
{
	static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.WriteLine("usage: example <certificate file> [server name]");
			return 2;
		}

		var certificate = new Certificate(X509CertificateLoader.LoadCertificateFromFile(args[0]).RawData);
		Console.WriteLine("Subject: {0}", certificate.GetSubject());
		Console.WriteLine("Issuer:  {0}", certificate.GetIssuer());
		Console.WriteLine("Valid:   {0:u} to {1:u}", certificate.GetEffectiveDate(), certificate.GetExpirationDate());

		CertificateChain chain = CertificateChain.BuildFrom(certificate);
		ValidationResult result = chain.Validate(args.Length > 1 ? args[1] : null, ValidationOptions.SkipRevocationCheck);
		Console.WriteLine("Status:  {0}", result.Status);
		return result.Valid ? 0 : 1;
	}
}
