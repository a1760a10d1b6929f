using System;
using System.Linq;
using Rebex.Utils;

namespace draralor
{
	/// <summary>
	/// Represents the list of PSK key exchange modes supported by the client.
	/// </summary>
	/// <remarks>This structure is immutable.</remarks>
	internal struct ynfek : IEquatable<ynfek>
	{
		[ReadOnlyField]
		private bool isInitialized;

		[ReadOnlyField]
		private dzieq<uuxsf> keModes;

		/// <summary>
		/// Initializes the structure with the given modes.
		/// </summary>
		public ynfek(dzieq<uuxsf> keModes)
			: this()
		{
			// Only the default vector is rejected. An empty list of modes is accepted.
			if (keModes.hgfpu)
				throw new ArgumentException("keModes");

			this.keModes = keModes;

			this.isInitialized = true;
		}

		/// <summary>
		/// Gets the key exchange modes.
		/// </summary>
		public dzieq<uuxsf> nebuh
		{
			get { return keModes; }
		}

		/// <summary>
		/// Gets a value indicating whether the current instance is initialized and its <see cref="nebuh"/> property can be used without error.
		/// </summary>
		public bool IsInitialized
		{
			get
			{
				return isInitialized;
			}
		}

		/// <summary>
		/// Gets a function that creates an instance from a generic extension.
		/// </summary>
		public static Func<vdxbb, ynfek> omrdy
		{
			get { return parser; }
		}

		/// <summary>
		/// Gets a value indicating whether the PSK-only key exchange mode is listed.
		/// </summary>
		public bool elrfl()
		{
			return Contains(uuxsf.ceudq);
		}

		/// <summary>
		/// Gets a value indicating whether the PSK with (EC)DHE key exchange mode is listed.
		/// </summary>
		public bool egyua()
		{
			return Contains(uuxsf.txlhj);
		}

		private bool Contains(uuxsf mode)
		{
			// This is a linear scan, which is fine for the handful of defined modes.
			return keModes.Any(m => m.Equals(mode));
		}

		public static explicit operator ynfek(vdxbb extension)
		{
			return FromExtension(extension);
		}

		private static ynfek FromExtension(vdxbb extension)
		{
			// Any other extension type fails the conversion rather than being parsed.
			if (extension.fhyzd != hvxvq.aocdu)
				throw new InvalidCastException();

			// The payload layout is a two-byte length, a one-byte count, then count one-byte
			// modes, with nothing after.
			hywmj reader = uduht.uonkx.zgjxp(extension.cnvrn);
			uuxsf[] modes;
			try
			{
				ushort length = reader.wiroe();
				// Only a zero length is rejected here. Bytes left over after the modes are caught
				// by IsFullyRead below.
				if (length < 1)
					throw new iqeyd("Invalid raw (byte[]) data for extension.");

				byte count = reader.kpspf();
				// If count is 0, this yields an empty array, which the constructor accepts.
				modes = new uuxsf[count];
				for (int i = 0; i < count; i++)
					modes[i] = ReadMode(reader);
				if (!reader.lbnql())
					throw new iqeyd("Invalid raw (byte[]) data for extension.");
			}
			finally
			{
				if (reader != null)
					reader.Dispose();
			}

			return new ynfek((dzieq<uuxsf>)modes);
		}

		private static uuxsf ReadMode(hywmj reader)
		{
			uuxsf mode = (uuxsf)reader.kpspf();
			// Mode bytes outside the defined enum values become a decode error, not an unknown
			// mode.
			if (!lokxk.IsPskModeDefined(mode))
				throw new iqeyd("Invalid raw (byte[]) data for extension.");
			return mode;
		}

		public static implicit operator vdxbb(ynfek keyShareHelloRetryRequest)
		{
			return keyShareHelloRetryRequest.ToExtension();
		}

		/// <summary>
		/// Converts the current instance to a serializable extension.
		/// </summary>
		public vdxbb ToExtension()
		{
			if (!IsInitialized)
				ywjvt.yavjm<ynfek>();

			dzieq<uuxsf> modes = nebuh;
			int count = modes.pgxxk;
			// The length counts the count byte plus one byte per mode. For example, two modes give
			// 3.
			ushort length = (ushort)(count + 1);

			return new hntcv<ynfek>(
				hvxvq.aocdu,
				this,
				stream =>
				{
					stream.wmfah(length);
					stream.inwhm((byte)count);
					modes.ftian(mode => stream.inwhm((byte)mode));
				},
				length);
		}

		public bool Equals(ynfek other)
		{
			return this.nebuh.Equals(other.nebuh);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			return obj is ynfek && Equals((ynfek)obj);
		}

		public override int GetHashCode()
		{
			return this.nebuh.GetHashCode();
		}

		[ReadOnlyField]
		private static Func<vdxbb, ynfek> parser = FromExtension;
	}
}
