using System;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	///   <para>Incremental hash or MAC computation.</para>
	/// </summary>
	internal interface IHashTransform : IDisposable
	{
		int HashSize { get; }

		void Reset();

		void Process(byte[] buffer, int offset, int count);

		byte[] GetHash();
	}
}
