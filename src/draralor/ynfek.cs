namespace draralor
{
	using System;
	using System.Linq;

	/// <summary>
	/// The psk_key_exchange_modes extension (RFC 8446 4.2.9).
	/// </summary>
	internal struct ynfek : IEquatable<ynfek>
	{
		private readonly dzieq<uuxsf> modes;

		public ynfek(dzieq<uuxsf> modes)
		{
			this.modes = modes;
		}

		public dzieq<uuxsf> nebuh => modes;

		/// <summary>
		/// True when psk_dhe_ke is offered.
		/// </summary>
		public bool egyua()
		{
			return modes.dxivr().Contains(uuxsf.txlhj);
		}

		/// <summary>
		/// True when psk_ke is offered.
		/// </summary>
		public bool elrfl()
		{
			return modes.dxivr().Contains(uuxsf.ceudq);
		}

		/// <summary>
		/// Reads the extension.
		/// </summary>
		public static Func<vdxbb, ynfek> omrdy => FromExtension;

		private static ynfek FromExtension(vdxbb extension)
		{
			if (extension.fhyzd != hvxvq.aocdu)
			{
				throw new InvalidCastException();
			}
			byte[] data = extension.cnvrn.dxivr();
			if (data.Length < 1 || data[0] != data.Length - 1)
			{
				throw new vzywm("Invalid psk_key_exchange_modes extension.");
			}
			return new ynfek(data.Skip(1).Select(mode => (uuxsf)mode).ToArray());
		}

		/// <summary>
		/// The extension to send.
		/// </summary>
		public static implicit operator vdxbb(ynfek extension)
		{
			byte[] data = extension.modes.dxivr().Select(mode => (byte)mode).ToArray();
			return new hntcv<ynfek>(hvxvq.aocdu, extension, writer => { writer.inwhm((byte)data.Length); writer.bisix(data, 0, data.Length); }, (ushort)(1 + data.Length));
		}

		public bool Equals(ynfek other)
		{
			return modes.Equals(other.modes);
		}

		public override bool Equals(object obj)
		{
			return obj is ynfek && Equals((ynfek)obj);
		}

		public override int GetHashCode()
		{
			return modes.GetHashCode();
		}
	}
}
