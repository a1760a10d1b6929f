namespace draralor
{
	using System;
	using System.IO;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// The running hash of the handshake messages (the transcript hash, RFC 8446 4.4.1).
	/// </summary>
	internal sealed class fgycu : IDisposable
	{
		private readonly HashingAlgorithmId algorithm;
		private readonly MemoryStream messages = new MemoryStream();

		public fgycu(HashingAlgorithmId algorithm)
		{
			this.algorithm = algorithm;
		}

		/// <summary>
		/// The hash algorithm.
		/// </summary>
		public HashingAlgorithmId vwtnv
		{
			get { return algorithm; }
		}

		/// <summary>
		/// The hash size.
		/// </summary>
		public ykcia ookfi
		{
			get { return npjjf.zlbsm(algorithm); }
		}

		/// <summary>
		/// The hash of the messages so far.
		/// </summary>
		public kgypu xxgqf
		{
			get
			{
				lock (messages)
				{
					return Hash(messages.ToArray());
				}
			}
		}

		/// <summary>
		/// The hash of no messages.
		/// </summary>
		public kgypu tuhoy
		{
			get { return Hash(new byte[0]); }
		}

		/// <summary>
		/// Adds a message and returns the hash of the messages so far.
		/// </summary>
		public kgypu krdwf(dzieq<byte> message)
		{
			lock (messages)
			{
				byte[] data = message.dxivr();
				messages.Write(data, 0, data.Length);
				return Hash(messages.ToArray());
			}
		}

		/// <summary>
		/// A copy of the transcript as it is now, which later messages do not change (for
		/// checking a CertificateVerify or Finished against the messages before it).
		/// </summary>
		public fgycu wmfoc()
		{
			fgycu copy = new fgycu(algorithm);
			lock (messages)
			{
				messages.WriteTo(copy.messages);
			}
			return copy;
		}

		private kgypu Hash(byte[] data)
		{
			return new kgypu(HashingAlgorithm.ComputeHash(algorithm, data), algorithm);
		}

		public void Dispose()
		{
		}
	}
}
