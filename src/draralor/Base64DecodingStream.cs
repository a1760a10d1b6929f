/*
 * Write-only stream that decodes base64 text into the inner stream. Write keeps only A–Z, a–z,
 * 0–9, '+' and '/', and queues them in a 1024-char buffer that FlushBuffer decodes each time it
 * fills. rzymi decodes the remaining tail, padding it itself, then closes the inner stream if
 * ownsInner is set and otherwise only flushes it.
 */
using System;

using System.IO;



namespace draralor

{

	internal class Base64DecodingStream : azqtu

	{

		readonly Stream inner;

		readonly bool ownsInner;

		/// <summary>
		/// Maps a FormatException from decoding to the exception that is actually thrown; when this
		/// is null, the original exception is rethrown.
		/// </summary>
		readonly Func<FormatException, Exception> createException;

		int bufferedCount;



		readonly char[] buffer =

			new char[1024];



		public Base64DecodingStream(Stream inner, bool ownsInner, Func<FormatException, Exception> createException)

		{

			if (inner == null)

				throw new ArgumentNullException("inner");



			this.inner = inner;

			this.ownsInner = ownsInner;

			this.createException = createException;

		}

		public override void Flush()

		{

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

			get { return true; }

		}



		public override long Length

		{

			get { throw new NotSupportedException(); }

		}



		public override long Position

		{

			get { throw new NotSupportedException(); }

			set { throw new NotSupportedException(); }

		}



		#endregion Properties



		#region Read Support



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



		protected override void rzymi()

		{

			FlushBuffer();

			if (ownsInner)

				inner.Close();

			else

				inner.Flush();

		}



		public override void SetLength(long v)

		{

			throw new NotSupportedException();

		}



		public override void Write(byte[] buffer, int offset, int count)

		{

			while (count > 0)

			{

				byte b = buffer[offset];

				offset++;

				count--;



				// Padding in the input is discarded, because FlushBuffer adds its own padding to
				// the final group.
				if (IsWhitespace(b) || b == '=')

					continue;



				if (!IsBase64Char(b))

					continue;



				this.buffer[bufferedCount] = (char)b;



				bufferedCount++;

				// 1024 is a multiple of 4, so flushes from here never pad; only the final flush
				// from rzymi does.
				if (bufferedCount < this.buffer.Length)

					continue;



				FlushBuffer();

			}

		}



		void FlushBuffer()

		{

			while (bufferedCount > 0)

			{

				// Pads the tail to whole 4-char groups: 6 chars leave remainder 2 and get '==', 7
				// get one '=', and 5 get 'M' plus '==' to reach 8. A tail of at most 1023 chars
				// still fits the 1024-char buffer.
				int paddingCount = 4 - bufferedCount % 4;



				if (paddingCount < 4)

				{

					if (paddingCount == 3)

					{

						// A single trailing character cannot form a byte; a filler character completes the group.

						buffer[bufferedCount] = 'M';

						bufferedCount++;

						paddingCount = 2;

					}



					for (int i = 0; i < paddingCount; i++)

						buffer[bufferedCount + i] = '=';



					bufferedCount += paddingCount;

				}



				byte[] bytes;

				try

				{

					bytes =

						System.Convert.FromBase64CharArray(buffer, 0, bufferedCount);

				}

				catch (FormatException ex)

				{

					Exception exception = createException != null ? createException(ex) : ex;

					throw exception;

				}



				inner.Write(bytes, 0, bytes.Length);



				// The loop body runs once, and the break leaves it after a single decode.
				break;

			}



			bufferedCount = 0;

		}



		static bool IsWhitespace(byte b)

		{

			switch (b)

			{

				case 9:  // \t

				case 10: // \n

				case 13: // \r

				case 32: // <space>

				case 33: // <!>

					return true;



				case 11:

				case 12:

					return false;



				default:

					return false;

			}

		}



		static bool IsBase64Char(byte b)

		{

			return (b >= 'a' && b <= 'z')

				|| (b >= 'A' && b <= 'Z')

				|| (b >= '0' && b <= '9')

				|| b == '+' || b == '/';

		}



		#endregion Write Support

	}

}
