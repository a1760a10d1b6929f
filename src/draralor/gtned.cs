/*
 * Holds an opaque byte string and converts it to and from the generic extension value vdxbb of
 * type hvxvq.oueed. Parse reads an outer length, then a cookie length and that many bytes, and the
 * trailing check through xawuw.lbnql must pass. ToExtension writes the same layout back through a
 * stream callback that runs later. Both conversion operators route through these two methods, and
 * equality and hashing depend only on the initialized flag and the byte value.
 */
using System;

namespace draralor
{
	/// <summary>
	/// Extension Cookie - RFC 8446 4.2.3
	/// </summary>
	/// <see href="https://tools.ietf.org/html/rfc8446#section-4.2.3"/>
	internal struct gtned : IEquatable<gtned>
	{
		public const int MinLength = 1;
		public const int MaxLength = 0xffff;

		[Rebex.Utils.ReadOnlyField]
		private readonly dzieq<byte> value;
		[Rebex.Utils.ReadOnlyField]
		private readonly bool isInitialized;
		[Rebex.Utils.ReadOnlyField]
		private static readonly Func<vdxbb, gtned> fromExtension = Parse;

		public gtned(dzieq<byte> value)
		{
			if (value.hgfpu) { throw new ArgumentNullException("value"); }

			this.value = value;
			// Only this constructor sets the flag, so default(gtned) stays uninitialized and fails
			// the IsInitialized check in ToExtension.
			this.isInitialized = true;
		}

		public bool IsInitialized => this.isInitialized;
		public dzieq<byte> Value => this.value;

		public static Func<vdxbb, gtned> ypfdl => fromExtension;

		public static implicit operator vdxbb(gtned cookieExtension)
			=> cookieExtension.ToExtension();

		public static explicit operator gtned(vdxbb extension) => Parse(extension);

		private static gtned Parse(vdxbb parentExt)
		{
			// An extension of any other type cannot be reinterpreted as a cookie, so this throws a
			// cast exception instead of a data error.
			if (parentExt.fhyzd != hvxvq.oueed) { throw new InvalidCastException(); }

			using (var stream = uduht.uonkx.zgjxp(parentExt.cnvrn))
			{
				var length = stream.wiroe();
				if (length < 4) { throw new iqeyd("Invalid raw (byte[]) data for extension."); }

				var cookielength = stream.wiroe();
				if (cookielength < MinLength || cookielength > MaxLength) { throw new iqeyd("Invalid raw (byte[]) data for extension."); }

				var cookieBytes = stream.kztuj(cookielength);

				if (!xawuw.lbnql(stream)) { throw new iqeyd("Invalid raw (byte[]) data for extension."); }

				return new gtned(cookieBytes);
			}
		}

		/// <summary>
		/// Gets the extension.
		/// </summary>
		/// <returns>The extension.</returns>
		public vdxbb ToExtension()
		{
			// check parameters:
			if (!this.IsInitialized) { ywjvt.yavjm<gtned>(); }

			var cookie = this.Value;
			// The outer length counts the two-byte cookie length plus the cookie: a 5-byte cookie
			// gives 7, and the callback writes 7, then 5, then the 5 bytes.
			var length = (ushort)(cookie.pgxxk + 2);

			return new hntcv<gtned>(hvxvq.oueed,
				this,
				stream =>
				{
					var cookieLength = cookie.pgxxk;
					stream.wmfah(length);
					stream.wmfah((ushort)cookieLength);
					fmuzo.nuitk(stream, cookie);
				},
				length);
		}

		#region GetHashCode, Equals, ToString

		public bool Equals(gtned other)
		{
			return this.IsInitialized == other.IsInitialized
				&& (((dzieq<byte>?)this.Value) ?? default).Equals(other.Value);
		}

		public override bool Equals(object obj)
		{
			return ReferenceEquals(null, obj) == false && obj is gtned && this.Equals((gtned)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return this.IsInitialized.GetHashCode() * 397 ^ (((dzieq<byte>?)this.Value) ?? default).GetHashCode();
			}
		}
		#endregion
	}

}
