namespace Rebex.Net
{
	/// <summary>
	/// Credentials for GSSAPI (Kerberos 5) authentication: the Kerberos tickets are those of the
	/// current credentials cache.
	/// </summary>
	public class SshGssApiCredentials
	{
		/// <summary>Gets or sets the name of the target host.</summary>
		public string TargetName { get; set; }

		/// <summary>Gets or sets the user to log in as; null means the current user.</summary>
		public string UserName { get; set; }

		internal SshGssApiCredentials Clone()
		{
			return (SshGssApiCredentials)MemberwiseClone();
		}
	}
}
