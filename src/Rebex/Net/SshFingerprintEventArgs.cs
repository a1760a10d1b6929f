using System;

namespace Rebex.Net
{
	/// <summary>
	/// Contains event data for the fingerprint check of the server's host key.
	/// </summary>
	public class SshFingerprintEventArgs : EventArgs
	{
		private readonly SshPublicKey _serverKey;

		internal SshFingerprintEventArgs(SshPublicKey serverKey)
		{
			_serverKey = serverKey;
		}

		/// <summary>
		/// Gets the fingerprint of the server's host key.
		/// </summary>
		public SshFingerprint Fingerprint
		{
			get { return _serverKey.Fingerprint; }
		}

		/// <summary>
		/// Gets the server's host key.
		/// </summary>
		public SshPublicKey ServerKey
		{
			get { return _serverKey; }
		}

		/// <summary>
		/// Gets or sets whether the host key is accepted; the connection is closed unless it is.
		/// </summary>
		public bool Accept { get; set; }
	}
}
