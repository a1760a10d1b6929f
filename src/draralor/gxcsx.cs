using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace draralor
{
	/// <summary>
	/// DER writer for <see cref="yxqtu"/> elements. Each element writes its whole encoding;
	/// btenx/ovuek open and close a SEQUENCE around what is written between them.
	/// </summary>
	internal class gxcsx
	{
		private readonly Stream output;
		private readonly Stack<MemoryStream> open = new Stack<MemoryStream>();

		public gxcsx(Stream output)
		{
			if (output == null)
				throw new ArgumentNullException("output");
			this.output = output;
		}

		private Stream Current
		{
			get { return open.Count > 0 ? open.Peek() : output; }
		}

		/// <summary>
		/// Returns the DER encoding of the element.
		/// </summary>
		public static byte[] jbwia(yxqtu element)
		{
			var stream = new MemoryStream();
			new gxcsx(stream).kmhcy(element);
			return stream.ToArray();
		}

		/// <summary>
		/// Begins a SEQUENCE.
		/// </summary>
		public void btenx()
		{
			open.Push(new MemoryStream());
		}

		/// <summary>
		/// Ends the SEQUENCE begun by btenx.
		/// </summary>
		public void ovuek()
		{
			MemoryStream content = open.Pop();
			WriteHeader(0x30, (int)content.Length);
			content.WriteTo(Current);
		}

		/// <summary>
		/// Flushes the output.
		/// </summary>
		public void rylhc()
		{
			output.Flush();
		}

		/// <summary>
		/// Writes a SEQUENCE of the elements; null ones (absent optional fields) are left out.
		/// </summary>
		public void bfwbq(params yxqtu[] elements)
		{
			btenx();
			foreach (yxqtu element in elements)
			{
				if (element != null)
					kmhcy(element);
			}
			ovuek();
		}

		public void kmhcy(yxqtu element)
		{
			element.tofpd(this);
		}

		/// <summary>
		/// Writes an already encoded element.
		/// </summary>
		public void hmbps(byte[] encoded)
		{
			Current.Write(encoded, 0, encoded.Length);
		}

		/// <summary>
		/// Writes a constructed element with the given universal tag around the elements.
		/// </summary>
		public void gftyv(qliey tag, IEnumerable elements)
		{
			open.Push(new MemoryStream());
			foreach (yxqtu element in elements)
				kmhcy(element);
			MemoryStream content = open.Pop();
			WriteHeader(0x20 | (int)tag, (int)content.Length);
			content.WriteTo(Current);
		}

		/// <summary>
		/// Writes a primitive element.
		/// </summary>
		public void vxdwq(qliey tag, byte[] content)
		{
			WriteHeader((int)tag, content.Length);
			Current.Write(content, 0, content.Length);
		}

		/// <summary>
		/// Writes the element with its tag replaced by the context-specific tag [number] (IMPLICIT).
		/// </summary>
		public void cmqwl(int number, yxqtu element)
		{
			byte[] encoded = jbwia(element);
			encoded[0] = (byte)((encoded[0] & 0x20) | 0x80 | number);
			hmbps(encoded);
		}

		/// <summary>
		/// Writes the element inside the context-specific tag [number] (EXPLICIT).
		/// </summary>
		public void xywui(int number, yxqtu element)
		{
			byte[] encoded = jbwia(element);
			WriteHeader(0xA0 | number, encoded.Length);
			hmbps(encoded);
		}

		private void WriteHeader(int identifier, int length)
		{
			Stream stream = Current;
			stream.WriteByte((byte)identifier);
			if (length < 0x80)
			{
				stream.WriteByte((byte)length);
				return;
			}
			int count = length > 0xFFFFFF ? 4 : length > 0xFFFF ? 3 : length > 0xFF ? 2 : 1;
			stream.WriteByte((byte)(0x80 | count));
			for (int i = count - 1; i >= 0; i--)
				stream.WriteByte((byte)(length >> (8 * i)));
		}
	}
}
