namespace Rebex.Security.Certificates {
using draralor;
using Asn1 = draralor.yxqtu;

/// <summary>
/// CrlDistributionPoint v rámci certifikátu označuje adresu, na které lze nalézt
/// seznamy certifikátů revokovaných vydavatelem certifikátu.
/// </summary>
public class CrlDistributionPoint : Asn1
{
	/// <summary>
	/// Stays null when parsed input lacks it; Url and rxvqw then return null.
	/// </summary>
	ileho distributionPointName;
	qraoa reasons;
	qraoa crlIssuer;

	#region Properties

	/// <summary>
	/// Text of GeneralName that represents URI. The URI points to the Certificate Revocation List.
	/// </summary>
	public string Url { get { if (this.distributionPointName == null) { return null; } return this.distributionPointName.xzsfj; } }

	internal DistinguishedName rxvqw { get { if (this.distributionPointName == null) { return null; } return this.distributionPointName.garwd; } }

	#endregion

	internal CrlDistributionPoint() { }

	/// <summary>
	/// Creates a new instance with specified <paramref name="url"/>.
	/// </summary>
	public CrlDistributionPoint(string url) {
		this.distributionPointName = new ileho();
		this.distributionPointName.xzsfj = url;
	}

	void Asn1.qprjn(qliey tag, bool isConstructed, int length) { mmqvf.sbzcg(qliey.xhsvy, tag, isConstructed); }

	/// <summary>
	/// Each matched child gets a new holder wrapped with tag 0, 1 or 2, so a repeated child
	/// replaces the earlier value. Any other index returns null.
	/// </summary>
	Asn1 Asn1.rxaer(qliey tag, bool isConstructed, int index) {
		switch (index) {
			case 65536: this.distributionPointName = new ileho(); return new yidjr(this.distributionPointName, 0);
			case 65537: this.reasons = new qraoa(); return new yidjr(this.reasons, 1);
			case 65538: this.crlIssuer = new qraoa(); return new yidjr(this.crlIssuer, 2);
		}
		return null;
	}

	void Asn1.dgiwg(byte[] buffer, int offset, int count) { }

	void Asn1.bzrvn() { }

	/// <summary>
	/// Only the distribution point name is encoded, under tag 0; reasons and crlIssuer are not
	/// written.
	/// </summary>
	void Asn1.tofpd(gxcsx writer) { writer.bfwbq(new Asn1[] { new yidjr(this.distributionPointName, 0) }); }
}

}
