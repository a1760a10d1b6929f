namespace draralor
{
	using System;
	using System.Threading;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// One result of the TLS 1.3 key schedule: the role, the stage, the secrets, the record
	/// protection (an encryptor and a decryptor, each either active or pending) and the record
	/// sequence numbers. Results are shared by reference: gjlgb adds a reference, Dispose
	/// releases one.
	/// </summary>
	internal abstract class tterw : IDisposable
	{
		private int references = 1;

		public abstract exokn zxpbo { get; }

		public abstract iooty awxtc { get; }

		public abstract deqwe<fzxeg> mkbkc { get; }

		public abstract deqwe<glagu> bqzwd { get; }

		public abstract deqwe<fzxeg> rftoe { get; }

		public abstract deqwe<glagu> xgtjx { get; }

		public abstract lhsom imypp { get; }

		public abstract HashingAlgorithmId eqxhc { get; }

		public abstract mnahm vwcaq { get; }

		public abstract deqwe<tterw> ijmwc { get; }

		public abstract euqhz bgziy { get; }

		/// <summary>
		/// True once every reference has been released.
		/// </summary>
		public bool vhamz
		{
			get { return Volatile.Read(ref references) <= 0; }
		}

		/// <summary>
		/// Adds a reference and returns this result.
		/// </summary>
		public tterw gjlgb()
		{
			Interlocked.Increment(ref references);
			return this;
		}

		/// <summary>
		/// Returns this result once it is complete.
		/// </summary>
		public tterw tgmjr()
		{
			return this;
		}

		/// <summary>
		/// Releases the encrypting half, which a newer result has replaced.
		/// </summary>
		public void iuyos()
		{
		}

		/// <summary>
		/// Releases the decrypting half, which a newer result has replaced.
		/// </summary>
		public void xkmvh()
		{
		}

		public void Dispose()
		{
			Interlocked.Decrement(ref references);
		}
	}
}
