/*
 * Models the certificate authorities extension as a list of distinguished names. Parse checks an
 * outer length and a list length, then reads each name as a two-byte length followed by raw bytes
 * that are handed to DistinguishedName. ToExtension reverses this by taking each name's bytes and
 * writing the lengths it computes from them. Equality, hashing and ToString all go through
 * GetAuthoritiesString, so two values are equal exactly when their names print the same, whatever
 * the isInitialized flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace draralor
{
	using Rebex.Security.Certificates;

	/// <summary>
	/// Extension Authorities - RFC 8446 4.2.4
	/// </summary>
	/// <see href="https://tools.ietf.org/html/rfc8446#section-4.2.4"/>
	internal struct yjmqx : IEquatable<yjmqx>
	{
		/// <summary>
		/// Smallest outer length accepted by Parse; shorter data throws before the list is read.
		/// </summary>
		public const int MinLength = 4 + 1;
		public const int DnMaxLength = 0xffff;
		/// <summary>
		/// Smallest list length accepted by Parse: a two-byte name length plus at least one name
		/// byte.
		/// </summary>
		public const int MinDistinguishedNameLength = 2 + 1;
		public const int DnEachMaxLength = 0xffff;
		public const int DnMinLength = 1;
		public const int DnEachMaxMaxLength = 0xffff;

		[Rebex.Utils.ReadOnlyField]
		private readonly dzieq<DistinguishedName> authorities;
		[Rebex.Utils.ReadOnlyField]
		private readonly bool isInitialized;
		/// <summary>
		/// Cached delegate to ReadDistinguishedName, passed to xawuw.xrbcd for each list read.
		/// </summary>
		[Rebex.Utils.ReadOnlyField]
		private static readonly Func<hywmj, DistinguishedName> distinguishedNameReader = ReadDistinguishedName;
		[Rebex.Utils.ReadOnlyField]
		private static readonly Func<vdxbb, yjmqx> fromExtension = Parse;

		public yjmqx(dzieq<DistinguishedName> authorities)
		{
			if (authorities.hgfpu) { throw new ArgumentException("authorities"); }

			this.authorities = authorities;
			this.isInitialized = true;
		}

		public bool IsInitialized => this.isInitialized;
		public dzieq<DistinguishedName> Authorities => this.authorities;

		public static Func<vdxbb, yjmqx> yldxt => fromExtension;

		#region GetHashCode, Equals, ToString

		public bool Equals(yjmqx other)
		{
			// Compares the joined name strings, so names whose ToString output matches count as
			// equal even if their raw bytes differ.
			return this.GetAuthoritiesString().Equals(other.GetAuthoritiesString());
		}

		public override string ToString()
		{
			return this.GetAuthoritiesString();
		}

		public override bool Equals(object obj)
		{
			return ReferenceEquals(null, obj) == false && obj is yjmqx && this.Equals((yjmqx)obj);
		}

		public override int GetHashCode()
		{
			return this.GetAuthoritiesString().GetHashCode();
		}
		#endregion

		public static implicit operator vdxbb(yjmqx authoritiesExtension)
			=> authoritiesExtension.ToExtension();

		public static explicit operator yjmqx(vdxbb extension) => Parse(extension);

		private static yjmqx Parse(vdxbb parentExt)
		{
			if (parentExt.fhyzd != hvxvq.frzke) { throw new InvalidCastException(); }

			using (var stream = uduht.uonkx.zgjxp(parentExt.cnvrn))
			{
				var length = stream.wiroe();
				if (length < MinLength || length > 0xffff) { throw new iqeyd("Invalid raw (byte[]) data for extension."); }

				var dnlen = stream.wiroe();
				if (dnlen < MinDistinguishedNameLength || length > 0xffff) { throw new iqeyd("Invalid raw (byte[]) data for extension."); }

				// Reads names from the next dnlen bytes through ReadDistinguishedName; after that,
				// the trailing check on the stream must pass.
				var distinguishedNames = xawuw.xrbcd<DistinguishedName>(stream, distinguishedNameReader, dnlen);

				if (!xawuw.lbnql(stream)) { throw new iqeyd("Invalid raw (byte[]) data for extension."); }

				return new yjmqx(distinguishedNames);
			}
		}

		/// <summary>
		/// Gets the extension.
		/// </summary>
		/// <returns>The extension.</returns>
		public vdxbb ToExtension()
		{
			// check parameters:
			if (!this.IsInitialized) { ywjvt.yavjm<yjmqx>(); }

			// split distinguished names to byte bufs
			byte[][] distNameBufs = ((IEnumerable<DistinguishedName>)this.Authorities).Select(name => name.ToArray()).ToArray();

			// sum of all the distinguished name lengths + their lengthHeaders
			var distinctNameTotalLength = (ushort)distNameBufs.Aggregate(0, (aggregate, nameBuf) => aggregate + nameBuf.Length + 2);

			// totalLength += length of totalLength 
			var totalLength = (ushort)(distinctNameTotalLength + 2);

			// For two names of 10 and 20 bytes, the list length is 12 + 22 = 34 and totalLength is
			// 36, and the callback writes 36, 34, 10, the first name, 20, then the second name.
			return new hntcv<yjmqx>(hvxvq.frzke,
				this,
				stream =>
				{
					stream.wmfah(totalLength);
					// length of all the distinguished names
					stream.wmfah(distinctNameTotalLength);

					foreach (var distNameBuf in distNameBufs)
					{
						stream.wmfah((ushort)distNameBuf.Length);
						stream.rhmls(distNameBuf);
					}
				},
				totalLength);
		}

		private static DistinguishedName ReadDistinguishedName(hywmj reader)
		{
			var nameLen = reader.wiroe();
			// Each name must have 1 to 65535 bytes; a zero length throws instead of building an
			// empty name.
			if (nameLen < DnMinLength || nameLen > DnEachMaxLength) { throw new iqeyd("Invalid raw (byte[]) data for extension."); }

			var dn = reader.apvlw(nameLen);
			return new DistinguishedName(dn);
		}

		/// <summary>
		/// Gets the distinguished names separated by ';'.
		/// </summary>
		/// <returns>The string representing the distinguished names.</returns>
		private string GetAuthoritiesString() => this.Authorities.dalss(string.Empty, (s, name) => s == string.Empty ? name.ToString() : s + ';' + name);
	}

}
