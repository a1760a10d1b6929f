using System;
using System.Security.Cryptography.X509Certificates;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// An X.500 distinguished name.
	/// </summary>
	public class DistinguishedName
	{
		private readonly X500DistinguishedName name;

		public DistinguishedName(byte[] encoded)
		{
			if (encoded == null)
				throw new ArgumentNullException("encoded");
			name = new X500DistinguishedName(encoded);
		}

		public DistinguishedName(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			this.name = new X500DistinguishedName(name);
		}

		/// <summary>
		/// Gets the DER encoding of the name.
		/// </summary>
		public byte[] ToArray()
		{
			return name.RawData;
		}

		public override string ToString()
		{
			return name.Name;
		}

		public override bool Equals(object obj)
		{
			var other = obj as DistinguishedName;
			// the decoded names: the same name may be encoded as a UTF8String or a PrintableString
			return other != null && name.Name == other.name.Name;
		}

		public override int GetHashCode()
		{
			return name.Name.GetHashCode();
		}
	}
}
