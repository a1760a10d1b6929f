using Rebex.Security.Certificates;

namespace draralor
{
	/// <summary>
	/// An X.500 Name element, kept as read.
	/// </summary>
	internal class zpctn : qraoa
	{
		DistinguishedName distinguishedName;
		public zpctn() {}
		public zpctn(DistinguishedName dn) : base(dn.ToArray()) { distinguishedName = dn; }
		public DistinguishedName cilgl					{ get { return distinguishedName; } }
		/// <summary>
		/// After the base check, the name is rebuilt from the raw bytes, so cilgl reflects what was
		/// read rather than any earlier value.
		/// </summary>
		public override void bzrvn()						{ base.bzrvn(); distinguishedName = new DistinguishedName(nyaba); }
	}
}
