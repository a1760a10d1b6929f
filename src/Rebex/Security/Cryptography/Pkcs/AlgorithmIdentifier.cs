using System.Security.Cryptography;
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
