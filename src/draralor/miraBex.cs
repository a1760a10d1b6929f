/*
 * Wraps an octet-string value kept in a qvkqb content buffer, and supplies unmanaged-memory
 * helpers for SSPI calls. During decoding, qprjn resets the content, dgiwg appends each chunk, and
 * tofpd hands the whole buffer to a writer. NativeBuffer owns an HGlobal block with offset-based
 * typed reads and writes. The two handle classes release their credentials or context before that
 * block is freed. SspiBufferList lays out a header and its entry array in one block, and it keeps
 * each entry's data buffer referenced from its _buffers array.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Authentication.ExtendedProtection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Rebex.Security.Authentication;

namespace draralor
{
	/// <summary>
	/// Holds the octet-string content as a qvkqb buffer that grows by appended writes rather than
	/// as a fixed array.
	/// </summary>
	internal class AsnOctetString : pltqx, yxqtu
	{
		private qvkqb _content;

		/// <summary>
		/// An empty array gives a valid, zero-length content.
		/// </summary>
		public AsnOctetString() : this(new byte[0])
		{
		}

		public AsnOctetString(byte[] data) : base(qliey.vyujs)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			_content = new qvkqb();
			_content.Write(data, 0, data.Length);
		}

		/// <summary>
		/// Uses the given buffer as the content directly; ShareContent relies on this to build a
		/// second instance over the same _content.
		/// </summary>
		public AsnOctetString(qvkqb content) : base(qliey.vyujs)
		{
			_content = content;
		}

		/// <summary>
		/// The incoming tag is passed to mmqvf.sbzcg with the expected tag first; the content is
		/// then replaced with a fresh buffer so bytes from an earlier decode are not kept.
		/// </summary>
		public override void qprjn(qliey tag, bool isConstructed, int length)
		{
			mmqvf.sbzcg(qliey.vyujs, tag, isConstructed);
			_content = new qvkqb();
			base.qprjn(tag, isConstructed, length);
		}

		/// <summary>
		/// Chunks are appended in arrival order, so the content is their concatenation.
		/// </summary>
		public override void dgiwg(byte[] buffer, int offset, int count)
		{
			_content.Write(buffer, offset, count);
		}

		public override void bzrvn()
		{
		}

		public override int fjtgc
		{
			get
			{
				return (int)_content.Length;
			}
		}

		public override void tofpd(gxcsx writer)
		{
			writer.vxdwq(this.ueegf, _content);
		}

		public byte[] ToArray()
		{
			return _content.xwfys();
		}

		public void WriteTo(Stream output)
		{
			_content.wxrfq(output);
		}

		internal AsnOctetString ShareContent()
		{
			return new AsnOctetString(_content);
		}

		internal void ForEachChunk(Action<byte[], int> action)
		{
			_content.mbeeh(action);
		}

		internal rlkso<byte> GetContent()
		{
			return _content;
		}

		/// <summary>
		/// Empty content gets a read-only zero-length MemoryStream instead of a zero-length range
		/// from the buffer.
		/// </summary>
		internal Stream OpenRead()
		{
			if (_content.Length == 0)
			{
				return new MemoryStream(new byte[0], false);
			}
			return _content.evsnw(0L, _content.Length);
		}

		public void Save(sstcd storage, string path)
		{
			_content.tzerc(storage, path);
		}

		/// <summary>
		/// Counterpart of Save: rebuilds the buffer from the same storage and path and wraps it.
		/// </summary>
		public static AsnOctetString Load(sstcd storage, string path)
		{
			qvkqb content = qvkqb.qxvsq(storage, path);
			return new AsnOctetString(content);
		}
	}

	/// <summary>
	/// Sequential Unicode layout, so the strings marshal as wide-character pointers. Each length is
	/// a character count (string.Length) and is 0 for a null string. Flags is set to 2.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct SspiAuthIdentity
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		internal string UserName;

		internal int UserNameLength;

		[MarshalAs(UnmanagedType.LPWStr)]
		internal string Domain;

		internal int DomainLength;

		[MarshalAs(UnmanagedType.LPWStr)]
		internal string Password;

		internal int PasswordLength;

		internal int Flags;

		internal SspiAuthIdentity(string userName, string password, string domain)
		{
			UserName = userName;
			UserNameLength = (userName != null) ? userName.Length : 0;
			Password = password;
			PasswordLength = (password != null) ? password.Length : 0;
			Domain = domain;
			DomainLength = (domain != null) ? domain.Length : 0;
			Flags = 2;
		}
	}

	/// <summary>
	/// Every accessor passes its offset straight to Marshal with no bounds check. Only GetBytes
	/// validates its range. The shown constructor always sets _ownsMemory, so Dispose frees the
	/// block.
	/// </summary>
	internal class NativeBuffer : IDisposable
	{
		private int _length;

		private IntPtr _handle;

		private bool _ownsMemory;

		public int Length
		{
			get
			{
				return _length;
			}
		}

		[SecuritySafeCritical]
		public NativeBuffer(int length)
		{
			_ownsMemory = true;
			_length = length;
			_handle = Marshal.AllocHGlobal(length);
		}

		[SecuritySafeCritical]
		public IntPtr GetHandle()
		{
			return _handle;
		}

		[SecuritySafeCritical]
		public void WriteByte(int offset, byte value)
		{
			Marshal.WriteByte(_handle, offset, value);
		}

		[SecuritySafeCritical]
		public byte ReadByte(int offset)
		{
			return Marshal.ReadByte(_handle, offset);
		}

		[SecuritySafeCritical]
		internal static void WriteInt64At(IntPtr address, int offset, long value)
		{
			Marshal.WriteInt64(address, offset, value);
		}

		[SecuritySafeCritical]
		internal static long ReadInt64At(IntPtr address, int offset)
		{
			return Marshal.ReadInt64(address, offset);
		}

		[SecuritySafeCritical]
		public void WriteInt64(int offset, long value)
		{
			Marshal.WriteInt64(_handle, offset, value);
		}

		[SecuritySafeCritical]
		public long ReadInt64(int offset)
		{
			return Marshal.ReadInt64(_handle, offset);
		}

		[SecuritySafeCritical]
		public void WriteInt32(int offset, int value)
		{
			Marshal.WriteInt32(_handle, offset, value);
		}

		[SecuritySafeCritical]
		public int ReadInt32(int offset)
		{
			return Marshal.ReadInt32(_handle, offset);
		}

		[SecuritySafeCritical]
		public void WriteInt16(int offset, short value)
		{
			Marshal.WriteInt16(_handle, offset, value);
		}

		[SecuritySafeCritical]
		public short ReadInt16(int offset)
		{
			return Marshal.ReadInt16(_handle, offset);
		}

		[SecuritySafeCritical]
		internal static void WriteIntPtrAt(IntPtr address, int offset, IntPtr value)
		{
			Marshal.WriteIntPtr(address, offset, value);
		}

		[SecuritySafeCritical]
		internal static IntPtr ReadIntPtrAt(IntPtr address, int offset)
		{
			return Marshal.ReadIntPtr(address, offset);
		}

		[SecuritySafeCritical]
		public void WriteIntPtr(int offset, IntPtr value)
		{
			Marshal.WriteIntPtr(_handle, offset, value);
		}

		[SecuritySafeCritical]
		public IntPtr ReadIntPtr(int offset)
		{
			return Marshal.ReadIntPtr(_handle, offset);
		}

		/// <summary>
		/// Reads an int32 length at offset, then a pointer IntPtr.Size bytes later. For example, on
		/// a 64-bit process with offset 16, the length is at 16 and the pointer at 24. A zero
		/// length returns an empty array without reading the pointer.
		/// </summary>
		[SecuritySafeCritical]
		internal byte[] ReadBlob(int offset)
		{
			int num = Marshal.ReadInt32(_handle, offset);
			byte[] result = new byte[num];
			if (num > 0)
			{
				IntPtr source = ReadIntPtr(offset + IntPtr.Size);
				Marshal.Copy(source, result, 0, num);
			}
			return result;
		}

		[SecuritySafeCritical]
		public static string ReadAnsiString(IntPtr address)
		{
			return Marshal.PtrToStringAnsi(address);
		}

		[SecuritySafeCritical]
		public static string ReadAnsiString(IntPtr address, int length)
		{
			return Marshal.PtrToStringAnsi(address, length);
		}

		/// <summary>
		/// The destination address is computed as handle plus offset using Int64 arithmetic.
		/// </summary>
		[SecuritySafeCritical]
		internal void CopyFrom(byte[] source, int sourceOffset, int count, int offset)
		{
			IntPtr destination = new IntPtr(_handle.ToInt64() + offset);
			Marshal.Copy(source, sourceOffset, destination, count);
		}

		[SecuritySafeCritical]
		internal void CopyTo(int offset, int count, byte[] destination, int destinationOffset)
		{
			IntPtr source = new IntPtr(_handle.ToInt64() + offset);
			Marshal.Copy(source, destination, destinationOffset, count);
		}

		public static NativeBuffer FromBytes(byte[] data)
		{
			NativeBuffer buffer = new NativeBuffer(data.Length);
			buffer.CopyFrom(data, 0, data.Length, 0);
			return buffer;
		}

		/// <summary>
		/// Adds a two-byte zero terminator after the UTF-16 bytes. For example, "ab" gives 4 bytes,
		/// a 6-byte buffer, and a zero Int16 written at offset 4.
		/// </summary>
		public static NativeBuffer FromUnicodeString(string value)
		{
			byte[] bytes = Encoding.Unicode.GetBytes(value);
			NativeBuffer buffer = new NativeBuffer(bytes.Length + 2);
			buffer.CopyFrom(bytes, 0, bytes.Length, 0);
			buffer.WriteInt16(bytes.Length, 0);
			return buffer;
		}

		[SecuritySafeCritical]
		public byte[] ToArray()
		{
			byte[] array = new byte[_length];
			Marshal.Copy(_handle, array, 0, _length);
			return array;
		}

		/// <summary>
		/// offset must lie in [0, _length) and offset+length must not pass _length. With _length
		/// 10, offset 8 and length 2 succeed, but length 3 throws for "len".
		/// </summary>
		public byte[] GetBytes(int offset, int length)
		{
			if (offset < 0 || offset >= _length)
			{
				throw new ArgumentOutOfRangeException("offset");
			}
			if (offset + length > _length)
			{
				throw new ArgumentOutOfRangeException("len");
			}
			byte[] array = new byte[length];
			CopyTo(offset, length, array, 0);
			return array;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Zeroing _handle makes a second Dispose call or the finalizer a no-op.
		/// </summary>
		[SecuritySafeCritical]
		protected virtual void Dispose(bool disposing)
		{
			if (_handle != IntPtr.Zero)
			{
				if (_ownsMemory)
				{
					Marshal.FreeHGlobal(_handle);
				}
				_handle = IntPtr.Zero;
			}
		}

		~NativeBuffer()
		{
			Dispose(false);
		}
	}

	/// <summary>
	/// Two pointer-sized slots (16 bytes on 64-bit), zeroed at construction. The handle counts as
	/// empty only while both slots are zero.
	/// </summary>
	internal abstract class SspiHandle : NativeBuffer
	{
		public SspiHandle() : base(IntPtr.Size * 2)
		{
			Clear();
		}

		public bool IsEmpty
		{
			get
			{
				IntPtr lower = ReadIntPtr(0);
				IntPtr upper = ReadIntPtr(IntPtr.Size);
				return lower == IntPtr.Zero && upper == IntPtr.Zero;
			}
		}

		public void Clear()
		{
			WriteIntPtr(0, IntPtr.Zero);
			WriteIntPtr(IntPtr.Size, IntPtr.Zero);
		}
	}

	internal class SspiCredentialsHandle : SspiHandle
	{
		/// <summary>
		/// The handle is released and cleared before base.Dispose runs. The base call zeroes the
		/// memory handle, and after that the handle slots could no longer be read.
		/// </summary>
		[SecuritySafeCritical]
		protected override void Dispose(bool disposing)
		{
			if (GetHandle() != IntPtr.Zero)
			{
				if (!IsEmpty)
				{
					SspiAuthentication.FreeCredentialsHandle(GetHandle());
					Clear();
				}
			}
			base.Dispose(disposing);
		}
	}

	internal class SspiContextHandle : SspiHandle
	{
		[SecuritySafeCritical]
		protected override void Dispose(bool disposing)
		{
			if (GetHandle() != IntPtr.Zero)
			{
				if (!IsEmpty)
				{
					SspiAuthentication.DeleteSecurityContext(GetHandle());
					Clear();
				}
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// Sequential layout: a version, a buffer count, then a pointer to the first entry.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct SecBufferDescriptor
	{
		private int _version;

		private int _count;

		private IntPtr _buffers;

		public SecBufferDescriptor(IntPtr buffer, int count)
		{
			_version = 0;
			_count = count;
			_buffers = buffer;
		}
	}

	/// <summary>
	/// One native block holds a header of _entrySize bytes: 0 at offset 0, count at 4, and at 8 a
	/// pointer to the first entry. It is followed by count entries, each with length at +0, type at
	/// +4 and data pointer at +8. On 64-bit, _entrySize is 16, so count 2 gives 48 bytes and entry
	/// 1 starts at 32.
	/// </summary>
	internal class SspiBufferList
	{
		private readonly NativeBuffer _memory;

		private readonly NativeBuffer[] _buffers;

		private int _entrySize;

		/// <summary>
		/// Has no native memory, so GetHandle returns zero. Because _buffers is empty, SetBuffer
		/// and GetBuffer always throw for any index.
		/// </summary>
		private SspiBufferList()
		{
			_memory = null;
			_buffers = new NativeBuffer[0];
		}

		public static SspiBufferList Empty
		{
			get
			{
				return new SspiBufferList();
			}
		}

		public SspiBufferList(int count)
		{
			if (count < 1)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			// Two int32 fields plus one pointer make up one entry or header.
			_entrySize = 8 + IntPtr.Size;
			_memory = new NativeBuffer(_entrySize + count * _entrySize);
			_memory.WriteInt32(0, 0);
			_memory.WriteInt32(4, count);
			NativeBuffer memory = _memory;
			int offset = 8;
			IntPtr handle = _memory.GetHandle();
			memory.WriteIntPtr(offset, new IntPtr(handle.ToInt64() + _entrySize));
			_buffers = new NativeBuffer[count];
			// Every entry starts with zero length, zero type and a null pointer.
			for (int i = 0; i < count; i++)
			{
				int num = _entrySize + _entrySize * i;
				_memory.WriteInt32(num, 0);
				_memory.WriteInt32(num + 4, 0);
				_memory.WriteIntPtr(num + 8, IntPtr.Zero);
			}
		}

		public IntPtr GetHandle()
		{
			if (_memory == null)
			{
				return IntPtr.Zero;
			}
			return _memory.GetHandle();
		}

		/// <summary>
		/// Copies data into a new NativeBuffer and stores it in _buffers so the memory the entry
		/// points at stays referenced. Null data records length 0 and a null pointer.
		/// </summary>
		public void SetBuffer(int index, int bufferType, byte[] data)
		{
			if (index < 0 || index >= _buffers.Length)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			int num;
			IntPtr pointer;
			if (data != null)
			{
				num = data.Length;
				NativeBuffer buffer = NativeBuffer.FromBytes(data);
				_buffers[index] = buffer;
				pointer = buffer.GetHandle();
			}
			else
			{
				num = 0;
				_buffers[index] = null;
				pointer = IntPtr.Zero;
			}
			int num2 = _entrySize + _entrySize * index;
			_memory.WriteInt32(num2, num);
			_memory.WriteInt32(num2 + 4, bufferType);
			_memory.WriteIntPtr(num2 + 8, pointer);
		}

		/// <summary>
		/// Reads the length and pointer currently in the entry, so the result reflects whatever
		/// native code wrote there, not necessarily what SetBuffer stored. A null pointer gives
		/// null.
		/// </summary>
		[SecuritySafeCritical]
		public byte[] GetBuffer(int index)
		{
			if (index < 0 || index >= _buffers.Length)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			int num = _entrySize + _entrySize * index;
			int num2 = _memory.ReadInt32(num);
			IntPtr intPtr = _memory.ReadIntPtr(num + 8);
			if (intPtr == IntPtr.Zero)
			{
				return null;
			}
			byte[] array = new byte[num2];
			Marshal.Copy(intPtr, array, 0, num2);
			return array;
		}
	}
}

namespace Rebex.Security.Authentication
{
	/// <summary>
	/// Carries the failing status as the ErrorCode inherited from ExternalException.
	/// </summary>
	public class SspiException : ExternalException
	{
		internal SspiException(string message, int errorCode) : base(message, errorCode)
		{
		}
	}
}
