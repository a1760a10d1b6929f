using System;
using System.Buffers.Binary;
using System.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// Poly1305 on 64-bit words: the accumulator and r are held in three limbs of 44, 44 and 42 bits.
	/// </summary>
	internal sealed class lmoqr : Poly1305Base
	{
		private const ulong Mask44 = 0xfffffffffff;
		private const ulong Mask42 = 0x3ffffffffff;

		private ulong r0, r1, r2;
		private ulong pad0, pad1;
		private ulong h0, h1, h2;
		private bool keySet;
		private readonly byte[] pending = new byte[BlockLength];
		private int pendingCount;

		public lmoqr(dzieq<byte> key)
		{
			HashSizeValue = TagSize * 8;
			SetKey(key);
		}

		public override bool IsReady
		{
			get { return keySet; }
		}

		protected override void SetKeyCore(dzieq<byte> key)
		{
			if (key.pgxxk != KeySize)
				throw new CryptographicException(InvalidKeyMessage);
			byte[] bytes = key.tqjbi();
			SetKeyCore(BinaryPrimitives.ReadUInt64LittleEndian(bytes.AsSpan(0)), BinaryPrimitives.ReadUInt64LittleEndian(bytes.AsSpan(8)));
			pad0 = BinaryPrimitives.ReadUInt64LittleEndian(bytes.AsSpan(16));
			pad1 = BinaryPrimitives.ReadUInt64LittleEndian(bytes.AsSpan(24));
			Array.Clear(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Sets r (clamped) from its two 64-bit halves; s is left as it is.
		/// </summary>
		protected override void SetKeyCore(ulong low, ulong high)
		{
			low &= ClampMaskLow;
			high &= ClampMaskHigh;
			r0 = low & Mask44;
			r1 = ((low >> 44) | (high << 20)) & Mask44;
			r2 = (high >> 24) & Mask42;
			keySet = true;
			Reset();
		}

		public override void Reset()
		{
			h0 = h1 = h2 = 0;
			pendingCount = 0;
		}

		public override void Initialize()
		{
			Reset();
		}

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			ProcessData(array, ibStart, cbSize, false);
		}

		protected override byte[] HashFinal()
		{
			return GetHash();
		}

		protected override void ProcessCore(byte[] buffer, int offset, int count, bool isFinal)
		{
			CheckDisposed();
			if (pendingCount > 0)
			{
				int take = Math.Min(BlockLength - pendingCount, count);
				Buffer.BlockCopy(buffer, offset, pending, pendingCount, take);
				pendingCount += take;
				offset += take;
				count -= take;
				if (pendingCount < BlockLength)
					return;
				ProcessBlock(pending, 0, 1UL << 40);
				pendingCount = 0;
			}
			for (; count >= BlockLength; offset += BlockLength, count -= BlockLength)
				ProcessBlock(buffer, offset, 1UL << 40);
			Buffer.BlockCopy(buffer, offset, pending, 0, count);
			pendingCount = count;
		}

		private void ProcessBlock(byte[] block, int offset, ulong hibit)
		{
			ulong t0 = BinaryPrimitives.ReadUInt64LittleEndian(block.AsSpan(offset));
			ulong t1 = BinaryPrimitives.ReadUInt64LittleEndian(block.AsSpan(offset + 8));
			ulong s1 = r1 * (5 << 2);
			ulong s2 = r2 * (5 << 2);

			h0 += t0 & Mask44;
			h1 += ((t0 >> 44) | (t1 << 20)) & Mask44;
			h2 += ((t1 >> 24) & Mask42) | hibit;

			UInt128 d0 = (UInt128)h0 * r0 + (UInt128)h1 * s2 + (UInt128)h2 * s1;
			UInt128 d1 = (UInt128)h0 * r1 + (UInt128)h1 * r0 + (UInt128)h2 * s2;
			UInt128 d2 = (UInt128)h0 * r2 + (UInt128)h1 * r1 + (UInt128)h2 * r0;

			ulong c = (ulong)(d0 >> 44);
			h0 = (ulong)d0 & Mask44;
			d1 += c;
			c = (ulong)(d1 >> 44);
			h1 = (ulong)d1 & Mask44;
			d2 += c;
			c = (ulong)(d2 >> 42);
			h2 = (ulong)d2 & Mask42;
			h0 += c * 5;
			c = h0 >> 44;
			h0 &= Mask44;
			h1 += c;
		}

		protected override void FinishCore(dzieq<byte> state)
		{
			CheckDisposed();
			if (pendingCount > 0)
			{
				pending[pendingCount] = 1;
				Array.Clear(pending, pendingCount + 1, BlockLength - pendingCount - 1);
				ProcessBlock(pending, 0, 0);
				pendingCount = 0;
			}

			ulong c = h1 >> 44; h1 &= Mask44;
			h2 += c; c = h2 >> 42; h2 &= Mask42;
			h0 += c * 5; c = h0 >> 44; h0 &= Mask44;
			h1 += c; c = h1 >> 44; h1 &= Mask44;
			h2 += c; c = h2 >> 42; h2 &= Mask42;
			h0 += c * 5; c = h0 >> 44; h0 &= Mask44;
			h1 += c;

			// h - p, chosen in constant time when h >= p
			ulong g0 = h0 + 5; c = g0 >> 44; g0 &= Mask44;
			ulong g1 = h1 + c; c = g1 >> 44; g1 &= Mask44;
			ulong g2 = h2 + c - (1UL << 42);
			c = (g2 >> 63) - 1;
			g0 &= c; g1 &= c; g2 &= c;
			c = ~c;
			ulong f0 = (h0 & c) | g0, f1 = (h1 & c) | g1, f2 = (h2 & c) | g2;

			// + s
			f0 += pad0 & Mask44; c = f0 >> 44; f0 &= Mask44;
			f1 += (((pad0 >> 44) | (pad1 << 20)) & Mask44) + c; c = f1 >> 44; f1 &= Mask44;
			f2 += ((pad1 >> 24) & Mask42) + c; f2 &= Mask42;

			var tag = new byte[TagSize];
			BinaryPrimitives.WriteUInt64LittleEndian(tag.AsSpan(0), f0 | (f1 << 44));
			BinaryPrimitives.WriteUInt64LittleEndian(tag.AsSpan(8), (f1 >> 20) | (f2 << 24));
			((dzieq<byte>)tag).nfxdp(state);
			Reset();
		}

		public override byte[] GetHash()
		{
			var tag = new byte[TagSize];
			Finish(tag);
			return tag;
		}
	}
}
