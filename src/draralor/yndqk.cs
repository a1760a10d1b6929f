using System;
using System.Text;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;


using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;


namespace draralor
{
	abstract class MessageBase
	{
		bool flag;

		public bool Flag
		{
			get { return flag; }
			set	{ flag = value; }
		}

		public virtual void WriteTo(idvtn writer)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// This converts/serializes the instance into its binary representation.
		/// </summary>
		/// <returns>Returns the binary representation of the instance.</returns>
		public byte[] ToBytes(System.Text.Encoding encoding)
		{
			// Subclasses must override WriteTo, since the base throws.
			idvtn hol = new idvtn(encoding);
			WriteTo(hol);
			return hol.ToArray();
		}

		public static void WriteByte(idvtn writer, byte value)
		{
			writer.WriteByte(value);
		}

		public static void WriteBoolean(idvtn writer, bool value)
		{
			writer.WriteByte(value ? (byte)1 : (byte)0);
		}

		/// <summary>
		/// Big-endian, most significant byte first.
		/// </summary>
		public static void WriteUInt32(idvtn writer, uint value)
		{
			writer.WriteByte((byte)((value & 0xFF000000) >> 24));
			writer.WriteByte((byte)((value & 0x00FF0000) >> 16));
			writer.WriteByte((byte)((value & 0x0000FF00) >> 8));
			writer.WriteByte((byte)(value & 0x000000FF));
		}

		public static void WriteInt64(idvtn writer, long value)
		{
			ulong ul = (ulong)value;
			WriteUInt32(writer, (uint)((ul & 0xFFFFFFFF00000000) >> 32));
			WriteUInt32(writer, (uint)(ul & 0x00000000FFFFFFFF));
		}
		
		/// <summary>
		/// An empty value or one with the top bit set gets an extra zero byte, so it reads back as
		/// non-negative. For example, {0x80} is written as 00 00 00 02 00 80.
		/// </summary>
		public static void WriteMPInt(idvtn writer, byte[] data)
		{
			int length = data.Length;

			if (length == 0 || data[0]>= 0x80)
			{
				WriteUInt32(writer, (uint)(length + 1));
				writer.WriteByte(0);
			}
			else
			{
				WriteUInt32(writer, (uint)length);
			}

			if (data != null)
			{
				writer.Write(data, 0, data.Length);
			}
		}

		/// <summary>
		/// When raw is true, no length prefix is written.
		/// </summary>
		public static void WriteBytes(idvtn writer, byte[] data, bool raw)
		{
			if (!raw)
			{
				WriteUInt32(writer, (uint)data.Length);
			}

			writer.Write(data, 0, data.Length);
		}

		public static void WriteBytes(idvtn writer, byte[] data, int offset, int count, bool raw)
		{
			if (offset < 0)
			{
				throw zjdis.cpbwk("offset", offset, licmh.cubxy("Negative offset ({0}).", new object[] { offset }));
			}

			if (count < 0)
			{
				throw zjdis.cpbwk("count", count, licmh.cubxy("Negative byte count ({0}).", new object[] { count }));
			}

			if (!raw)
			{
				WriteUInt32(writer, (uint)count);
			}

			writer.Write(data, offset, count);
		}

		public static void WriteNameList(idvtn writer, string[] names)
		{
			WriteString(writer, string.Join(",", names));
		}

		public static void WriteString(idvtn writer, string value)
		{
			byte[] buffer = writer.hgqjm.GetBytes(value);
			WriteBytes(writer, buffer, false);
		}

		/// <summary>
		/// Only uint and string elements are accepted; anything else, including null, throws. A
		/// null array writes nothing.
		/// </summary>
		public static void WriteValues(idvtn writer, object[] values)
		{
			if (values == null)
			{
				return;
			}

			int i;

			for (i = 0; i < values.Length; i++)
			{
				object o = values[i];

				if (o is uint)
				{
					WriteUInt32(writer, (uint)o);
					continue;
				}

				var s = o as string;
				if (s != null)
				{
					WriteString(writer, s);
					continue;
				}

				throw new System.NotSupportedException();
			}
		}

		/// <summary>
		/// For example, {0x00, 0x0A} gives "A", and all zero bytes give "0".
		/// </summary>
		public static string ToShortHex(byte[] hash)
		{
			// converts one hash value to a short form by removing leading
			// zeros.
			string s = System.BitConverter.ToString(hash).Replace("-", "").TrimStart('0');
			if (s.Length != 0)
			{
				return s;
			}
			else
			{
				return "0";
			}
		}
	}

	// watches the owner's socket on a background thread

	class SocketMonitor : System.IDisposable
	{
		readonly int threadId;
		readonly Worker worker;

		public SocketMonitor(axeuq owner, string name)
		{
			worker = new Worker(owner, name);
			// The thread already exists here, before Start, so ThreadId is known at once.
			threadId = worker.thread.ManagedThreadId;
		}

		public void Start()
		{
			worker.Start();
		}

		~SocketMonitor()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only signals the worker to stop; the socket and thread are left untouched.
		/// </summary>
		void Dispose(bool disposing)
		{
			Worker current = worker;

			if (current != null)
			{
				// we need to inform the worker thread about the connection state
				current.closing = true;
			}
		}

		public int ThreadId
		{
			get { return threadId; }
		}

		private class Worker
		{
			internal readonly Rebex.Net.ISocket socket;
			internal readonly System.WeakReference owner;
			internal readonly System.Threading.Thread thread;

			// indicates whether the owner is closing
			internal volatile bool closing;

			/// <summary>
			/// The background thread does not keep the process running, and the weak reference does
			/// not keep the owner alive.
			/// </summary>
			public Worker(axeuq owner, string name)
			{
				this.socket = owner.Socket;
				this.owner = new System.WeakReference(owner);
				thread = new System.Threading.Thread(Run);
				thread.Name = name;
				thread.IsBackground = true;
			}

			public void Start()
			{
				thread.Start();
			}

			/// <summary>
			/// Kept out of line so the strong reference to the owner exists only during this call,
			/// and Run holds only the weak one.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			bool NotifyOwner()
			{
				axeuq current = owner.Target as axeuq;

				if (current == null)
				{
					return false;
				}

				return current.lhkjo();
			}

			/// <summary>
			/// Poll waits up to 5,000,000 microseconds (5 seconds). Closing is only seen between
			/// polls, so Dispose can take that long to stop the loop. A throwing Poll still
			/// notifies the owner once, then the loop ends.
			/// </summary>
			void Run()
			{
				while (!closing)
				{
					bool error;

					try
					{
						error = socket.Poll(5000000, Rebex.Net.SocketSelectMode.SelectRead);
					}
					catch
					{
						error = true;
						closing = true;
					}

					if (error)
					{
						// The loop continues only while the owner is alive and lhkjo returns true.
						if (!NotifyOwner())
						{
							// the owner is gone
							break;
						}
					}
					else
					{
						if (!owner.IsAlive)
						{
							// the owner is gone
							break;
						}
					}
				}
			}
		}
	}

}
