/*
 * Write-only stream that base64-encodes written bytes into the inner stream as CRLF-terminated
 * lines. Input is cut into 57-byte chunks, each of which encodes to exactly 76 characters, the
 * MIME line limit. Write encodes full chunks straight from the caller's array and holds any
 * remainder in the buffer. Flush only flushes the inner stream, so a partial chunk is written only
 * when rzymi runs, as a shorter final line, before the inner stream is closed.
 */
using System;

using System.IO;



namespace draralor

{

	internal class Base64EncodingStream : azqtu

	{

		/// <summary>

		/// Maximum length of encoded chunk of data required by MIME standard. CRLF is not included in this value.

		/// </summary>

		const int MaxLineLength = 76;

		public static readonly byte[] LineTerminator;



		readonly Stream inner;

		readonly byte[] buffer;

		int bufferedCount;



		public Base64EncodingStream(Stream inner)

		{

			if (inner == null)

				throw new ArgumentNullException("inner");



			this.inner = inner;

			buffer = new byte[57];

		}



		#region Properties



		public override bool CanRead

		{

			get { return false; }

		}



		public override bool CanSeek

		{

			get { return false; }

		}



		public override bool CanWrite

		{

			get { return inner.CanWrite; }

		}



		public override long Length

		{

			get { return inner.Length; }

		}



		public override long Position

		{

			get { throw new NotSupportedException(); }

			set { throw new NotSupportedException(); }

		}



		#endregion Properties



		#region Read Support



		protected override void rzymi()

		{

			if (bufferedCount > 0)

				FlushBuffer();



			inner.Close();

		}



		public override void Flush()

		{

			inner.Flush();

		}



		public override int Read(byte[] buffer, int offset, int count)

		{

			throw new NotSupportedException();

		}



		public override long Seek(long offset, SeekOrigin origin)

		{

			throw new NotSupportedException();

		}



		#endregion Read Support



		#region Write Support



		public override void SetLength(long v)

		{

			throw new NotSupportedException();

		}



		public override void Write(byte[] buffer, int offset, int count)

		{

			// Tops up a partly filled chunk first. For example, with 50 bytes buffered and 100
			// written, 7 bytes complete the chunk and flush it; of the 93 left, one chunk of 57 is
			// encoded directly and 36 are buffered.
			if (bufferedCount > 0)

			{

				int currentLength = this.buffer.Length - bufferedCount;

				if (count < currentLength)

					currentLength = count;



				Array.Copy(buffer, offset, this.buffer, bufferedCount, currentLength);



				bufferedCount += currentLength;

				offset += currentLength;

				count -= currentLength;



				// If the incoming bytes could not fill the chunk, all of them are now buffered and
				// nothing is left to do.
				if (bufferedCount == this.buffer.Length)

					FlushBuffer();

				else

					return;

			}



			while (count >= this.buffer.Length)

			{

				WriteEncoded(buffer, offset, this.buffer.Length);

				offset += this.buffer.Length;

				count -= this.buffer.Length;

			}



			if (count <= 0)

				return;



			Array.Copy(buffer, offset, this.buffer, 0, count);

			bufferedCount = count;

		}



		void FlushBuffer()

		{

			int count = bufferedCount;

			bufferedCount = 0;



			WriteEncoded(buffer, 0, count);

		}



		void WriteEncoded(byte[] buffer, int offset, int count)

		{

			// ToBase64String inserts no line breaks, so each call yields a single line, which the
			// terminator written below ends.
			string line = System.Convert.ToBase64String(buffer, offset, count);



			var lineBuffer =

				Rebex.EncodingTools.ASCII.GetBytes(line);



			inner.Write(lineBuffer, 0, lineBuffer.Length);



			inner.Write(LineTerminator, 0, LineTerminator.Length);

		}



		static Base64EncodingStream()

		{

			byte[] terminateBytes = new byte[2];

			terminateBytes[0] = (byte)'\r';

			terminateBytes[1] = (byte)'\n';



			LineTerminator = terminateBytes;

		}



		#endregion Write Support

	}

}
