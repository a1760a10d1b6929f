using System;
using System.Security.Cryptography;
using System.Text;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// The fingerprint of an SSH public key: a hash over its SSH public key blob.
	/// </summary>
	public class SshFingerprint
	{
		private readonly byte[] _blob;

		internal SshFingerprint(byte[] blob)
		{
			_blob = blob;
		}

		/// <summary>
		/// Gets the MD5 fingerprint in hexadecimal form ("16:27:ac:...").
		/// </summary>
		public override string ToString()
		{
			return ToString(SignatureHashAlgorithm.MD5);
		}

		/// <summary>
		/// Gets the fingerprint computed with the hash algorithm in hexadecimal form ("16:27:ac:...").
		/// </summary>
		public string ToString(SignatureHashAlgorithm algorithm)
		{
			return ToString(algorithm, false);
		}

		/// <summary>
		/// Gets the fingerprint computed with the hash algorithm (MD5, SHA1, SHA256, SHA384 or SHA512), in base64 without
		/// padding as ssh-keygen -l prints it ("nThbg6kXUpJWGl7E1IGOCspRomTxdCARLviKw6E5SY8"), or in hexadecimal form.
		/// </summary>
		public string ToString(SignatureHashAlgorithm algorithm, bool base64)
		{
			byte[] hash;
			switch (algorithm)
			{
				case SignatureHashAlgorithm.MD5: hash = MD5.HashData(_blob); break;
				case SignatureHashAlgorithm.SHA1: hash = SHA1.HashData(_blob); break;
				case SignatureHashAlgorithm.SHA256: hash = SHA256.HashData(_blob); break;
				case SignatureHashAlgorithm.SHA384: hash = SHA384.HashData(_blob); break;
				case SignatureHashAlgorithm.SHA512: hash = SHA512.HashData(_blob); break;
				default: throw new ArgumentOutOfRangeException("algorithm");
			}
			if (base64)
				return Convert.ToBase64String(hash).TrimEnd('=');
			var text = new StringBuilder();
			foreach (byte b in hash)
				text.Append(text.Length == 0 ? "" : ":").Append(b.ToString("x2"));
			return text.ToString();
		}
	}
}
