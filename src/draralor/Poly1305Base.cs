namespace draralor {
	using System;
	using System.Runtime.CompilerServices;
	using System.Security.Cryptography;
	using Rebex;
	using Rebex.Security.Cryptography;
	
	/// <summary>
	/// Base for the keyed tag computation: the key is 32 bytes and the tag is 16 bytes. Input is
	/// fed in 16-byte blocks, and derived classes supply the core steps. Create picks the concrete
	/// type.
	/// </summary>
	internal abstract class Poly1305Base : KeyedHashAlgorithm, IHashTransform, IDisposable {
		/// <summary>
		/// Size of the key in bytes.
		/// </summary>
		public const int KeySize = 32;
		
		/// <summary>
		/// Size of the generated authentication tag in bytes.
		/// </summary>
		public const int TagSize = 16;
		
		/// <summary>
		/// Size of a processed block in bytes (the last one will usually be shorter).
		/// </summary>
		public const int BlockLength = 16;
		
		/// <summary>
		/// Number of blocks in one processing chunk.
		/// </summary>
		public const int ChunkBlockCount = 15;
		
		/// <summary>
		/// Size of the r part of the key in bytes.
		/// </summary>
		public const int RKeySize = 16;
		
		public const int ParallelThreshold = 2;
		
		/// <summary>
		/// Mask value (... fb).
		/// </summary>
		public const ulong LowLimbMask = 18446744073709551611UL;
		
		/// <summary>
		/// Mask value with all bits set.
		/// </summary>
		public const ulong AllOnesMask = 18446744073709551615UL;
		
		/// <summary>
		/// Mask value for the two top bits.
		/// </summary>
		public const ulong TopBitsMask = 3;
		
		/// <summary>
		/// Clamp mask for the low half of the r key.
		/// </summary>
		public const ulong ClampMaskLow = 1152921487695413247UL;
		
		/// <summary>
		/// Clamp mask for the high half of the r key.
		/// </summary>
		public const ulong ClampMaskHigh = 1152921487695413244UL;
		
		/// <summary>
		/// Message when invalid key was set.
		/// </summary>
		public const string InvalidKeyMessage = "Key must have 32 bytes";
		
		/// <summary>
		/// Determines whether the object was disposed.
		/// </summary>
		private bool disposed = false;
		
		/// <summary>
		/// Determines whether instance is in valid state to process data.
		/// </summary>
		public abstract bool IsReady {
			get;
		}
		
		/// <summary>
		/// Gets the hash.
		/// </summary>
		public abstract byte[] GetHash();
		
		/// <summary>
		/// Resets the instance necessary to calculate a new authentication code.
		/// Any used key remains set.
		/// </summary>
		public abstract void Reset();
		
		/// <summary>
		/// Assigns a new key to the algorithm.
		/// </summary>
		/// <param name="key">
		/// Key.
		/// </param>
		protected abstract void SetKeyCore(dzieq<byte> key);
		
		/// <summary>
		/// Assigns a new key to the algorithm.
		/// </summary>
		protected abstract void SetKeyCore(ulong low, ulong high);
		
		/// <summary>
		/// Feeds the hash algorithm with data.
		/// </summary>
		/// <param name="buffer">
		/// Byte buffer with the data to be added to the hash.
		/// </param>
		/// <param name="offset">
		/// Offset into the byte buffer at which to begin adding bytes.
		/// </param>
		/// <param name="count">
		/// Number of bytes to be included in the hash.
		/// </param>
		/// <param name="isFinal">
		/// This is the final fragment.
		/// </param>
		protected abstract void ProcessCore(byte[] buffer, int offset, int count, bool isFinal);
		
		/// <summary>
		/// Complete computation by finishing the calculation, and attach final
		/// state to 'state' buffer.
		/// </summary>
		/// <param name="state">
		/// Final state place holder.
		/// </param>
		protected abstract void FinishCore(dzieq<byte> state);
		
		/// <summary>
		/// Creates new empty instance of the class.
		/// </summary>
		protected Poly1305Base() {
			disposed = false;
		}
		
		/// <summary>
		/// Feeds the hash algorithm with data.
		/// </summary>
		/// <param name="buffer">
		/// Byte buffer with the data to be added to the hash.
		/// </param>
		/// <param name="offset">
		/// Offset into the byte buffer at which to begin adding bytes.
		/// </param>
		/// <param name="count">
		/// Number of bytes to be included in the hash.
		/// </param>
		public void Process(byte[] buffer, int offset, int count) {
			// Every fragment passed here is marked as not final. Only ProcessData lets a caller
			// pass true for the last fragment.
			ProcessData(buffer, offset, count, false);
		}
		
		/// <summary>
		/// Assigns a new key to the algorithm.
		/// </summary>
		public void SetKey(ulong low, ulong high) {
			// Sets the key from two 64-bit halves and leaves all handling of them to the derived
			// class.
			SetKeyCore(low, high);
		}
		
		/// <summary>
		/// Feeds the hash algorithm with data.
		/// </summary>
		/// <param name="buffer">
		/// Byte buffer with the data to be added to the hash.
		/// </param>
		/// <param name="offset">
		/// Offset into the byte buffer at which to begin adding bytes.
		/// </param>
		/// <param name="count">
		/// Number of bytes to be included in the hash.
		/// </param>
		/// <param name="isFinal">
		/// This is the final fragment.
		/// </param>
		public void ProcessData(byte[] buffer, int offset, int count, bool isFinal) {
			// The range check on buffer, offset and count runs before ProcessCore, so the core
			// only ever sees a range that has already gone through it.
			vcxwq.tsqes(buffer, offset, count);
			ProcessCore(buffer, offset, count, isFinal);
		}
		
		/// <summary>
		/// Completes the computation and stores the final state.
		/// </summary>
		/// <param name="state">
		/// Final state place holder.
		/// </param>
		public virtual void Finish(dzieq<byte> state) {
			// This is virtual so a derived class can add steps around the finishing work. Either
			// way it ends in FinishCore writing into the supplied state.
			FinishCore(state);
		}
		
		/// <summary>
		/// Assigns a new key to the algorithm.
		/// </summary>
		/// <param name="key">
		/// Key.
		/// </param>
		public void SetKey(dzieq<byte> key) {
			// Sets the key from a byte view; the length rule of 32 bytes is enforced by the
			// derived class, not here.
			SetKeyCore(key);
		}
		
		/// <summary>
		/// Gets the size of an input block, in bytes.
		/// </summary>
		public override int InputBlockSize {
			// Reports the 16-byte block; the last block of a message may be shorter than this.
			get { return BlockLength; }
		}
		
		/// <summary>
		/// Creates an instance of the proper optimized class derived from <see cref="Poly1305Base"/>.
		/// </summary>
		/// <param name="key">
		/// Key.
		/// </param>
		public static Poly1305Base Create(dzieq<byte> key) {
			// This always returns the same derived type, so every caller gets that implementation.
			// The key goes straight to its constructor.
			return new lmoqr(key);
		}
		
		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="Poly1305Base"/> class and
		/// optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// <b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only
		/// unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing) {
			// The flag is set before the base call, so the instance counts as disposed even if
			// base disposal throws.
			disposed = true;
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Checks whether the instance was disposed and throws an exception if so.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		protected void CheckDisposed() {
			// Because of the Conditional attribute, calls to this method are removed in builds
			// without DEBUG, so disposal is checked only in debug builds.
			if (!disposed) {
				return;
			}
			// The type name passed here appears as the object name in the exception message.
			throw new ObjectDisposedException("Poly1305Base");
		}
	}
}
