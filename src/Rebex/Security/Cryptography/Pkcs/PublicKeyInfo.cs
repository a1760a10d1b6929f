using System;
using System.Security.Cryptography;
using draralor;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Represents a public key (the SubjectPublicKeyInfo structure).
	/// </summary>
	/// <remarks>
	/// <code>SubjectPublicKeyInfo ::= SEQUENCE {
	///   algorithm AlgorithmIdentifier,
	///   subjectPublicKey BIT STRING }</code>
	/// </remarks>
	public class PublicKeyInfo : yxqtu
	{
		private AlgorithmIdentifier _algorithm;
		private lumge _key;

		public PublicKeyInfo()
		{
		}

		public PublicKeyInfo(RSAParameters parameters)
			: this(AlgorithmIdentifier.WithNullParameters(KeyOids.Rsa), gxcsx.jbwia(new RsaPublicKey(parameters)))
		{
		}

		public PublicKeyInfo(DSAParameters parameters)
		{
			using (DSA dsa = DSA.Create(parameters))
				draralor.mmqvf.dqtyf(this, dsa.ExportSubjectPublicKeyInfo());
		}

		internal PublicKeyInfo(AlgorithmIdentifier algorithm, byte[] key)
		{
			_algorithm = algorithm;
			_key = new lumge(key);
		}

		internal AlgorithmIdentifier Algorithm
		{
			get { return _algorithm; }
		}

		/// <summary>
		/// Gets the algorithm of the key.
		/// </summary>
		public Rebex.Security.Certificates.KeyAlgorithm KeyAlgorithm
		{
			get { return KeyOids.GetKeyAlgorithm(_algorithm.Oid.Value); }
		}

		/// <summary>
		/// Gets the public key bits (the content of subjectPublicKey): an RSAPublicKey, an elliptic curve point, or a raw Edwards/Montgomery key.
		/// </summary>
		public byte[] ToBytes()
		{
			return (byte[])_key.Value.Clone();
		}

		/// <summary>
		/// Gets the DER encoding of the SubjectPublicKeyInfo.
		/// </summary>
		public byte[] Encode()
		{
			return gxcsx.jbwia(this);
		}

		public RSAParameters GetRSAParameters()
		{
			if (KeyAlgorithm != Rebex.Security.Certificates.KeyAlgorithm.RSA)
				throw new CryptographicException("Not an RSA key.");
			var key = new RsaPublicKey();
			draralor.mmqvf.dqtyf(key, _key.Value);
			return key.ToParameters();
		}

		void yxqtu.qprjn(qliey tag, bool constructed, int length)
		{
			draralor.mmqvf.sbzcg(qliey.xhsvy, tag, constructed);
		}

		yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index)
		{
			switch (index)
			{
				case 0:
					_algorithm = new AlgorithmIdentifier();
					return _algorithm;
				case 1:
					_key = new lumge();
					return _key;
				default:
					return null;
			}
		}

		void yxqtu.dgiwg(byte[] buffer, int offset, int count)
		{
		}

		void yxqtu.bzrvn()
		{
			if (_key == null)
				throw new CryptographicException("Invalid SubjectPublicKeyInfo.");
		}

		void yxqtu.tofpd(gxcsx writer)
		{
			writer.gftyv(qliey.xhsvy, new yxqtu[] { _algorithm, _key });
		}
	}
}
