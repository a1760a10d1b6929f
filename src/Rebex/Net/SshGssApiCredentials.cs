namespace Rebex.Net
{
	/// <summary>
	/// Credentials for GSSAPI authentication; <see cref="SshSession"/> refuses this method.
	/// </summary>
	public class SshGssApiCredentials
	{
		/// <summary>Gets or sets the name of the target host.</summary>
		public string TargetName { get; set; }

		internal SshGssApiCredentials Clone()
		{
			return (SshGssApiCredentials)MemberwiseClone();
		}
	}
}
