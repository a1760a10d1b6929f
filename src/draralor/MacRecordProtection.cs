/*
 * Keeps an 8-byte big-endian record sequence number and a MAC for its subclasses. ComputeMac puts
 * the counter in front of the data, and IncrementSequenceNumber advances it after each successful
 * record.
 */
namespace draralor
{
	using System;
	using Rebex.Net;
	using Rebex.Security.Cryptography;

	internal abstract class MacRecordProtection : RecordProtection
	{
		/// <summary>
		/// HMAC.
		/// </summary>
		private IHashTransform mac;

		/// <summary>
		/// TLS protocol version.
		/// </summary>
		private TlsProtocol version;

		// ***** hmac contributors
		private byte[] sequenceNumber =
			{
			0, 0, 0, 0, 0, 0, 0, 0 // record sequence
			};

		public MacRecordProtection (IHashTransform mac, TlsProtocol version)
		{
			this.mac = mac;
			this.version = version;
		}

		public TlsProtocol Protocol => version;
		public byte[] SequenceNumber => sequenceNumber;

		public void IncrementSequenceNumber ()
		{
			// increment sequence number
			for (var i = 7; i >= 0; i--)
			{
				// Carries like an odometer: 00..00 FF becomes 00..01 00, and all FF wraps to zero.
				if (sequenceNumber[i] < 255)
				{
					sequenceNumber[i]++;
					return;
				}
				else
				{
					sequenceNumber[i] = 0;
				}
			}

			Array.Clear (sequenceNumber, 0, 8);
		}

		public byte[] ComputeMac (byte[] buffer, int offset, int count)
		{
			mac.Reset ();

			// compute HMAC
			mac.Process (sequenceNumber, 0, 8);
			if (version >= TlsProtocol.TLS10)
				mac.Process (buffer, offset, count);
			else
			{
				// Before TLS 1.0, the two bytes after the first header byte are left out of the
				// MAC.
				mac.Process (buffer, offset, 1);
				mac.Process (buffer, offset + 3, count - 3);
			}

			return mac.GetHash ();
		}

		public override void Close ()
		{
			// dispose HMAC
			mac.Dispose ();
			base.Close ();
		}
	}
}
