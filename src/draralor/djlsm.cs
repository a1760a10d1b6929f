/*
 * Implements the ChaCha 20-round block function as a stream cipher over a sixteen-word state: four
 * words from jofwm, ylwlh, peofh and tvkmb, eight key words, a 32-bit block counter and three
 * nonce words. The constructor loads the state, then jzrge walks the input in 64-byte chunks,
 * calling GenerateBlock for each chunk. GenerateBlock permutes a copy of the state, serializes the
 * result little-endian into the shared keyStream buffer and advances the counter. kifgr.mtlzh then
 * combines each input chunk with keyStream into the output. idgch replaces only the counter and
 * nonce, and layrz wipes the buffer and every state word.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

namespace draralor
{
  internal class djlsm : cshiv
  {
    /// <summary>
    /// Holds only the most recent block: each GenerateBlock overwrites all 64 bytes through
    /// keyStreamHandle's pointer, and jzrge reads it straight afterwards.
    /// </summary>
    private byte[] keyStream;
    /// <summary>
    /// state0–3 come from constants, state4–11 from the key, state12 is the block counter and
    /// state13–15 come from the nonce.
    /// </summary>
    private uint state0;
    private uint state1;
    private uint state2;
    private uint state3;
    private uint state4;
    private uint state5;
    private uint state6;
    private uint state7;
    private uint state8;
    private uint state9;
    private uint state10;
    private uint state11;
    private uint state12;
    private uint state13;
    private uint state14;
    private uint state15;
    private xsylt keyStreamHandle;

    public djlsm(byte[] key, byte[] nonce, int counter)
    {
      iazhw(key, nonce);
      // Passing true makes InitializeState also allocate the keystream buffer and load the key
      // words.
      InitializeState(key, nonce, counter, true);
    }

    public virtual bool rkaei => true;

    public virtual bool vqnkj => true;

    public int xtbyu(byte[] p0, int p1, int p2, byte[] p3, int p4)
    {
      // Rejects partial blocks: a count of 100 leaves 36 and throws, while 128 passes.
      if (p2 % 64 > 0)
        throw new ArgumentException("inputCount must be divisible by " + (object) xuiwf);
      return jzrge(p0, p1, p2, p3, p4);
    }

    public byte[] iomnh(byte[] p0, int p1, int p2)
    {
      // Unlike xtbyu, this path has no divisibility check and returns an array of exactly p2
      // bytes.
      byte[] output = new byte[p2];
      jzrge(p0, p1, p2, output, 0);
      return output;
    }

    public override int jzrge(byte[] p0, int p1, int p2, byte[] p3, int p4)
    {
      ivjuv(p0, p1, p2, p3, p4);
      int end = p1 + p2;
      int offset = p1;
      // Input and output offsets advance together by 64. For p1=10 and p2=100, the chunks start at
      // 10 and 74, and end-offset gives 100 and then 36, so Math.Min caps the last chunk.
      for (int outputOffset = p4; offset < end; offset += 64)
      {
        // Every chunk draws a fresh block and bumps the counter, so later calls continue the
        // stream rather than restart it.
        GenerateBlock(dzieq<byte>.pklaw);
        int count = Math.Min(xuiwf, end - offset);
        kifgr.mtlzh(p0, offset, keyStream, 0, p3, outputOffset, count);
        outputOffset += 64;
      }
      return p2;
    }

    [SecuritySafeCritical]
    private void GenerateBlock(dzieq<byte> destination)
    {
      // The permutation works on copies so that the untouched state fields are still there for the
      // addition after the rounds.
      uint x0 = state0;
      uint x1 = state1;
      uint x2 = state2;
      uint x3 = state3;
      uint x4 = state4;
      uint x5 = state5;
      uint x6 = state6;
      uint x7 = state7;
      uint x8 = state8;
      uint x9 = state9;
      uint x10 = state10;
      uint x11 = state11;
      uint x12 = state12;
      uint x13 = state13;
      uint x14 = state14;
      uint x15 = state15;
      int round = 0;
      // Each pass runs four column quarter-rounds and then four diagonal quarter-rounds, so ten
      // passes give twenty rounds. Each quarter-round adds, XORs and rotates by 16, 12, 8 and 7
      // bits.
      while (round < 10)
      {
        x0 += x4;
        x12 ^= x0;
        // Shifting left and right by amounts that sum to 32 forms a 32-bit rotate; the same
        // pattern appears with 12/20, 8/24 and 7/25.
        x12 = x12 << 16 | x12 >> 16;
        x8 += x12;
        x4 ^= x8;
        x4 = x4 << 12 | x4 >> 20;
        x0 += x4;
        x12 ^= x0;
        x12 = x12 << 8 | x12 >> 24;
        x8 += x12;
        x4 ^= x8;
        x4 = x4 << 7 | x4 >> 25;
        x1 += x5;
        x13 ^= x1;
        x13 = x13 << 16 | x13 >> 16;
        x9 += x13;
        x5 ^= x9;
        x5 = x5 << 12 | x5 >> 20;
        x1 += x5;
        x13 ^= x1;
        x13 = x13 << 8 | x13 >> 24;
        x9 += x13;
        x5 ^= x9;
        x5 = x5 << 7 | x5 >> 25;
        x2 += x6;
        x14 ^= x2;
        x14 = x14 << 16 | x14 >> 16;
        x10 += x14;
        x6 ^= x10;
        x6 = x6 << 12 | x6 >> 20;
        x2 += x6;
        x14 ^= x2;
        x14 = x14 << 8 | x14 >> 24;
        x10 += x14;
        x6 ^= x10;
        x6 = x6 << 7 | x6 >> 25;
        x3 += x7;
        x15 ^= x3;
        x15 = x15 << 16 | x15 >> 16;
        x11 += x15;
        x7 ^= x11;
        x7 = x7 << 12 | x7 >> 20;
        x3 += x7;
        x15 ^= x3;
        x15 = x15 << 8 | x15 >> 24;
        x11 += x15;
        x7 ^= x11;
        x7 = x7 << 7 | x7 >> 25;
        // Diagonal round: the groups are (0,5,10,15), (1,6,11,12), (2,7,8,13) and (3,4,9,14).
        x0 += x5;
        x15 ^= x0;
        x15 = x15 << 16 | x15 >> 16;
        x10 += x15;
        x5 ^= x10;
        x5 = x5 << 12 | x5 >> 20;
        x0 += x5;
        x15 ^= x0;
        x15 = x15 << 8 | x15 >> 24;
        x10 += x15;
        x5 ^= x10;
        x5 = x5 << 7 | x5 >> 25;
        x1 += x6;
        x12 ^= x1;
        x12 = x12 << 16 | x12 >> 16;
        x11 += x12;
        x6 ^= x11;
        x6 = x6 << 12 | x6 >> 20;
        x1 += x6;
        x12 ^= x1;
        x12 = x12 << 8 | x12 >> 24;
        x11 += x12;
        x6 ^= x11;
        x6 = x6 << 7 | x6 >> 25;
        x2 += x7;
        x13 ^= x2;
        x13 = x13 << 16 | x13 >> 16;
        x8 += x13;
        x7 ^= x8;
        x7 = x7 << 12 | x7 >> 20;
        x2 += x7;
        x13 ^= x2;
        x13 = x13 << 8 | x13 >> 24;
        x8 += x13;
        x7 ^= x8;
        x7 = x7 << 7 | x7 >> 25;
        x3 += x4;
        x14 ^= x3;
        x14 = x14 << 16 | x14 >> 16;
        x9 += x14;
        x4 ^= x9;
        x4 = x4 << 12 | x4 >> 20;
        x3 += x4;
        x14 ^= x3;
        x14 = x14 << 8 | x14 >> 24;
        x9 += x14;
        x4 ^= x9;
        x4 = x4 << 7 | x4 >> 25;
        ++round;
      }
      // Adds the starting state back word by word, so the block is not just the invertible
      // permutation of the state.
      uint word0 = x0 + state0;
      uint word1 = x1 + state1;
      uint word2 = x2 + state2;
      uint word3 = x3 + state3;
      uint word4 = x4 + state4;
      uint word5 = x5 + state5;
      uint word6 = x6 + state6;
      uint word7 = x7 + state7;
      uint word8 = x8 + state8;
      uint word9 = x9 + state9;
      uint word10 = x10 + state10;
      uint word11 = x11 + state11;
      uint word12 = x12 + state12;
      uint word13 = x13 + state13;
      uint word14 = x14 + state14;
      uint word15 = x15 + state15;
      djlsm.KeyStreamBlock block = new djlsm.KeyStreamBlock(word0, word1, word2, word3, word4, word5, word6, word7, word8, word9, word10, word11, word12, word13, word14, word15);
      // Copies the 64-byte struct, already in little-endian byte order, into keyStream; false
      // means no old contents are freed at the target.
      Marshal.StructureToPtr((object) block, this.keyStreamHandle.eazgd(), false);
      // checked makes the counter throw OverflowException at 0xFFFFFFFF instead of wrapping to 0.
      // The block has already been written by then.
      checked { this.state12 += 1U; }
      // When hgfpu is set nothing is copied. Otherwise the first 32 bytes of keyStream, taken
      // through supcr.fekfo, are handed to nfxdp together with destination.
      if (destination.hgfpu)
        return;
      dzieq<byte> keyBytes = supcr.fekfo<byte>(this.keyStream, 0, 32);
      keyBytes.nfxdp(destination);
    }

    /// <summary>
    /// The null key is never read because initializeKey is false, so the key words stay and only
    /// the counter and nonce change.
    /// </summary>
    protected override void idgch(byte[] p0, int p1) => this.InitializeState((byte[]) null, p0, p1, false);

    protected override void xtaat(dzieq<byte> p0) => this.GenerateBlock(p0);

    protected override void layrz(bool p0)
    {
      if (p0)
      {
        // keyStream stays null if the key setup never ran, so the handle and buffer steps are
        // skipped in that case.
        if (this.keyStream != null)
        {
          // The handle is released before the buffer is zeroed and passed to vurjf.
          this.keyStreamHandle.uvgbj();
          Array.Clear((Array) this.keyStream, 0, this.keyStream.Length);
          asurg<byte>.otxvx.vurjf(this.keyStream);
        }
        this.state0 = 0U;
        this.state1 = 0U;
        this.state2 = 0U;
        this.state3 = 0U;
        this.state4 = 0U;
        this.state5 = 0U;
        this.state6 = 0U;
        this.state7 = 0U;
        this.state8 = 0U;
        this.state9 = 0U;
        this.state10 = 0U;
        this.state11 = 0U;
        this.state12 = 0U;
        this.state13 = 0U;
        this.state14 = 0U;
        this.state15 = 0U;
      }
      // The base cleanup runs whether p0 is true or false.
      base.layrz(p0);
    }

    private void InitializeState(byte[] key, byte[] nonce, int counter, bool initializeKey)
    {
      if (initializeKey)
      {
        // The key needs at least 32 bytes; reading index 7 touches bytes 28–31, and a shorter
        // array throws IndexOutOfRangeException.
        djlsm.UInt32Reader keyReader = new djlsm.UInt32Reader(key);
        this.keyStream = asurg<byte>.otxvx.iqays(64);
        this.keyStreamHandle = new xsylt(this.keyStream);
        this.state0 = jofwm;
        this.state1 = ylwlh;
        this.state2 = peofh;
        this.state3 = tvkmb;
        this.state4 = keyReader[0];
        this.state5 = keyReader[1];
        this.state6 = keyReader[2];
        this.state7 = keyReader[3];
        this.state8 = keyReader[4];
        this.state9 = keyReader[5];
        this.state10 = keyReader[6];
        this.state11 = keyReader[7];
      }
      // The nonce needs at least 12 bytes, read as three little-endian words.
      djlsm.UInt32Reader nonceReader = new djlsm.UInt32Reader(nonce);
      // The cast keeps the bit pattern: a counter of -1 becomes 4294967295, so the first block
      // works and the checked increment after it throws.
      this.state12 = (uint) counter;
      this.state13 = nonceReader[0];
      this.state14 = nonceReader[1];
      this.state15 = nonceReader[2];
    }

    /// <summary>
    /// Explicit offsets pack the sixteen words back to back into exactly 64 bytes, which is the
    /// size StructureToPtr writes into keyStream.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 64)]
    private struct KeyStreamBlock
    {
      [FieldOffset(0)]
      public djlsm.LittleEndianUInt32 word0;
      [FieldOffset(4)]
      public djlsm.LittleEndianUInt32 word1;
      [FieldOffset(8)]
      public djlsm.LittleEndianUInt32 word2;
      [FieldOffset(12)]
      public djlsm.LittleEndianUInt32 word3;
      [FieldOffset(16)]
      public djlsm.LittleEndianUInt32 word4;
      [FieldOffset(20)]
      public djlsm.LittleEndianUInt32 word5;
      [FieldOffset(24)]
      public djlsm.LittleEndianUInt32 word6;
      [FieldOffset(28)]
      public djlsm.LittleEndianUInt32 word7;
      [FieldOffset(32)]
      public djlsm.LittleEndianUInt32 word8;
      [FieldOffset(36)]
      public djlsm.LittleEndianUInt32 word9;
      [FieldOffset(40)]
      public djlsm.LittleEndianUInt32 word10;
      [FieldOffset(44)]
      public djlsm.LittleEndianUInt32 word11;
      [FieldOffset(48)]
      public djlsm.LittleEndianUInt32 word12;
      [FieldOffset(52)]
      public djlsm.LittleEndianUInt32 word13;
      [FieldOffset(56)]
      public djlsm.LittleEndianUInt32 word14;
      [FieldOffset(60)]
      public djlsm.LittleEndianUInt32 word15;

      public KeyStreamBlock(
        uint state0,
        uint state1,
        uint state2,
        uint state3,
        uint state4,
        uint state5,
        uint state6,
        uint state7,
        uint state8,
        uint state9,
        uint state10,
        uint state11,
        uint state12,
        uint state13,
        uint state14,
        uint state15)
      {
        // Zeroing this first satisfies definite assignment, so the instance method SetValue may be
        // called inside the constructor.
        this = default(djlsm.KeyStreamBlock);
        this.word0.SetValue(state0);
        this.word1.SetValue(state1);
        this.word2.SetValue(state2);
        this.word3.SetValue(state3);
        this.word4.SetValue(state4);
        this.word5.SetValue(state5);
        this.word6.SetValue(state6);
        this.word7.SetValue(state7);
        this.word8.SetValue(state8);
        this.word9.SetValue(state9);
        this.word10.SetValue(state10);
        this.word11.SetValue(state11);
        this.word12.SetValue(state12);
        this.word13.SetValue(state13);
        this.word14.SetValue(state14);
        this.word15.SetValue(state15);
      }
    }

    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 4)]
    private struct LittleEndianUInt32
    {
      [FieldOffset(0)]
      public byte byte0;
      [FieldOffset(1)]
      public byte byte1;
      [FieldOffset(2)]
      public byte byte2;
      [FieldOffset(3)]
      public byte byte3;
      /// <summary>
      /// value overlays the same four bytes as byte0–byte3, so writing value sets them and the
      /// reverse.
      /// </summary>
      [FieldOffset(0)]
      public uint value;

      public LittleEndianUInt32(byte byte0, byte byte1, byte byte2, byte byte3)
      {
        this = default(djlsm.LittleEndianUInt32);
        this.byte0 = byte0;
        this.byte1 = byte1;
        this.byte2 = byte2;
        this.byte3 = byte3;
      }

      public LittleEndianUInt32(uint uintValue)
      {
        this = default(djlsm.LittleEndianUInt32);
        this.SetValue(uintValue);
      }

      /// <summary>
      /// On big-endian hosts the bytes are reversed so memory always holds little-endian order. For
      /// 0x11223344, the masked halves 0x11003300 and 0x00220044 rotate to 0x00330011 and
      /// 0x44002200, and OR-ing them gives 0x44332211.
      /// </summary>
      public void SetValue(uint newValue) => this.value = BitConverter.IsLittleEndian ? newValue : RotateLeft8(newValue & 4278255360U) | RotateRight8(newValue & 16711935U);

      private static uint RotateRight8(uint input) => input >> 8 | input << 24;

      private static uint RotateLeft8(uint input) => input << 8 | input >> 24;

      public static implicit operator djlsm.LittleEndianUInt32(uint value) => new djlsm.LittleEndianUInt32(value);

      /// <summary>
      /// Returns the raw overlaid value, without reversing the byte order back.
      /// </summary>
      public static implicit operator uint(djlsm.LittleEndianUInt32 value) => value.value;
    }

    private struct UInt32Reader
    {
      private byte[] source;

      public UInt32Reader(byte[] srcArray) => this.source = srcArray;

      public uint this[int index]
      {
        get
        {
          int position = index * 4;
          // Builds the word from shifts, so the result does not depend on host byte order: bytes
          // 01 02 03 04 at index 0 give 0x04030201.
          return (uint) ((int) this.source[position++] | (int) this.source[position++] << 8) | (uint) this.source[position++] << 16 | (uint) this.source[position] << 24;
        }
      }
    }
  }
}
