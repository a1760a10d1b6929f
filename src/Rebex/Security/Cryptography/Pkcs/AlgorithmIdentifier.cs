using System;
using System.Security.Cryptography;
using Rebex.Security.Certificates;
using draralor;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Represents the AlgorithmIdentifier structure.
	/// </summary>
	/// <remarks>
	/// <code>AlgorithmIdentifier ::= SEQUENCE {
	///   algorithm OBJECT IDENTIFIER,
	///   parameters ANY DEFINED BY algorithm OPTIONAL }</code>
	/// </remarks>
	public class AlgorithmIdentifier : yxqtu
	{
		private ObjectIdentifier _oid;
		private yxqtu _parameters;

		public AlgorithmIdentifier()
		{
		}

		public AlgorithmIdentifier(ObjectIdentifier oid) : this(oid, (yxqtu)null)
		{
		}

		internal AlgorithmIdentifier(ObjectIdentifier oid, yxqtu parameters)
		{
			_oid = oid;
			_parameters = parameters;
		}

		/// <param name="parameters">The DER encoding of the parameters.</param>
		internal AlgorithmIdentifier(ObjectIdentifier oid, byte[] parameters) : this(oid, new AsnAny())
		{
			draralor.mmqvf.dqtyf(_parameters, parameters);
		}

		/// <summary>
		/// Creates an identifier whose parameters are an object identifier, such as a named curve.
		/// </summary>
		internal static AlgorithmIdentifier ujupx(ObjectIdentifier oid, ObjectIdentifier parameter)
		{
			return new AlgorithmIdentifier(oid, parameter);
		}

		/// <summary>
		/// Creates an identifier with NULL parameters (as rsaEncryption has).
		/// </summary>
		internal static AlgorithmIdentifier WithNullParameters(string oid)
		{
			return new AlgorithmIdentifier((ObjectIdentifier)oid, new atzxj());
		}

		/// <summary>
		/// The signature algorithms: key algorithm, hash, signature algorithm (RFC 3279, 4055, 5758, 8410).
		/// </summary>
		private static readonly (string Key, HashingAlgorithmId Hash, string Signature)[] SignatureAlgorithms =
		{
			(KeyOids.Rsa, HashingAlgorithmId.MD5, "1.2.840.113549.1.1.4"),
			(KeyOids.Rsa, HashingAlgorithmId.SHA1, "1.2.840.113549.1.1.5"),
			(KeyOids.Rsa, HashingAlgorithmId.SHA224, "1.2.840.113549.1.1.14"),
			(KeyOids.Rsa, HashingAlgorithmId.SHA256, "1.2.840.113549.1.1.11"),
			(KeyOids.Rsa, HashingAlgorithmId.SHA384, "1.2.840.113549.1.1.12"),
			(KeyOids.Rsa, HashingAlgorithmId.SHA512, "1.2.840.113549.1.1.13"),
			(KeyOids.Dsa, HashingAlgorithmId.SHA1, "1.2.840.10040.4.3"),
			(KeyOids.Dsa, HashingAlgorithmId.SHA224, "2.16.840.1.101.3.4.3.1"),
			(KeyOids.Dsa, HashingAlgorithmId.SHA256, "2.16.840.1.101.3.4.3.2"),
			(KeyOids.EC, HashingAlgorithmId.SHA1, "1.2.840.10045.4.1"),
			(KeyOids.EC, HashingAlgorithmId.SHA224, "1.2.840.10045.4.3.1"),
			(KeyOids.EC, HashingAlgorithmId.SHA256, "1.2.840.10045.4.3.2"),
			(KeyOids.EC, HashingAlgorithmId.SHA384, "1.2.840.10045.4.3.3"),
			(KeyOids.EC, HashingAlgorithmId.SHA512, "1.2.840.10045.4.3.4"),
			// Ed25519 hashes with SHA-512 inside the signature
			(KeyOids.Ed25519, HashingAlgorithmId.SHA512, KeyOids.Ed25519),
		};

		/// <summary>
		/// Gets the signature algorithm of a key algorithm with the given hash (SHA-256 if null).
		/// </summary>
		internal static AlgorithmIdentifier hlapa(AlgorithmIdentifier keyAlgorithm, SignatureHashAlgorithm? hashAlgorithm)
		{
			string key = keyAlgorithm.Oid.Value;
			HashingAlgorithmId hash = key == KeyOids.Ed25519 ? HashingAlgorithmId.SHA512
				: (HashingAlgorithmId)Enum.Parse(typeof(HashingAlgorithmId), (hashAlgorithm ?? SignatureHashAlgorithm.SHA256).ToString());
			foreach (var algorithm in SignatureAlgorithms)
			{
				if (algorithm.Key == key && algorithm.Hash == hash)
					return key == KeyOids.Rsa ? WithNullParameters(algorithm.Signature) : new AlgorithmIdentifier((ObjectIdentifier)algorithm.Signature);
			}
			throw new CryptographicException("Unsupported signature algorithm.");
		}

		/// <summary>
		/// Gets the hash of this signature algorithm; if it is unknown, throws or (if <paramref name="throwIfUnknown"/> is false) returns 0.
		/// </summary>
		internal HashingAlgorithmId dlici(bool throwIfUnknown)
		{
			foreach (var algorithm in SignatureAlgorithms)
			{
				if (algorithm.Signature == _oid.Value)
					return algorithm.Hash;
			}
			if (throwIfUnknown)
				throw new CryptographicException("Unsupported signature algorithm.");
			return 0;
		}

		public ObjectIdentifier Oid
		{
			get { return _oid; }
		}

		/// <summary>
		/// Gets the DER encoding of the parameters, or null if there are none.
		/// </summary>
		internal byte[] ParameterBytes
		{
			get { return _parameters == null ? null : gxcsx.jbwia(_parameters); }
		}

		/// <summary>
		/// Decodes the parameters into the given element.
		/// </summary>
		internal T DecodeParameters<T>(T element) where T : yxqtu
		{
			byte[] data = ParameterBytes;
			if (data == null)
				throw new CryptographicException("Algorithm parameters are missing.");
			draralor.mmqvf.dqtyf(element, data);
			return element;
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
					_oid = new ObjectIdentifier();
					return _oid;
				case 1:
					_parameters = new AsnAny();
					return _parameters;
				default:
					return null;
			}
		}

		void yxqtu.dgiwg(byte[] buffer, int offset, int count)
		{
		}

		void yxqtu.bzrvn()
		{
			if (_oid == null)
				throw new CryptographicException("Invalid AlgorithmIdentifier.");
		}

		void yxqtu.tofpd(gxcsx writer)
		{
			writer.gftyv(qliey.xhsvy, _parameters == null ? new yxqtu[] { _oid } : new yxqtu[] { _oid, _parameters });
		}
	}
}
