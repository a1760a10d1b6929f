namespace draralor
{
	using System;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// The HKDF service of the TLS 1.3 engine, over aqpix and TlsKeySchedule.
	/// </summary>
	internal class jcckl : sqfbp
	{
		public mstdn qtbxn(phcfq parameters)
		{
			if (parameters == null)
			{
				throw new ArgumentNullException("parameters");
			}
			HashingAlgorithm algorithm = parameters.Algorithm;
			return aqpix.sekel(parameters.Salt, parameters.InputKeyMaterial, (int)parameters.HashSize, (key, data) => Hmac(algorithm.Algorithm, key, data));
		}

		public vidak upauo(utumy parameters)
		{
			return ljyzx(parameters);
		}

		public vidak ljyzx(utumy parameters)
		{
			if (parameters == null)
			{
				throw new ArgumentNullException("parameters");
			}
			using (var algorithm = new HashingAlgorithm(parameters.Algorithm.Algorithm))
			{
				return TlsKeySchedule.ExpandLabel(parameters.Secret, parameters.Label, parameters.Context, parameters.Length, algorithm);
			}
		}

		private static dzieq<byte> Hmac(HashingAlgorithmId id, dzieq<byte> key, dzieq<byte> data)
		{
			using (var hmac = new HashingAlgorithm(id))
			{
				hmac.KeyMode = HashingAlgorithmKeyMode.HMAC;
				hmac.SetKey(key.dxivr());
				return hmac.ComputeHash(data.dxivr());
			}
		}

		public void Dispose()
		{
		}
	}
}
