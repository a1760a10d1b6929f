/*
 * Specializes the base algorithm kwqjb. It narrows which inputs it accepts and runs rsaxt before
 * each of its two data operations.
 */
using Rebex.Security.Certificates;

namespace draralor {
[System.Security.SecuritySafeCritical]
internal class ndtuo : kwqjb, fiuvg {
	public ndtuo(kwwqv algorithmDescriptor)
		: base(algorithmDescriptor)
	{
	}

	/// <summary>
	/// This returns true only for fviou input whose zsldd is not MD5SHA1, or for yzwug input whose
	/// zsldd equals cgmmk, which then goes through the same MD5SHA1 check.
	/// </summary>
	public override bool zewda(cyshb information) {
		switch (information.owuht)
		{
			case tqgby.yzwug:
				if (information.zsldd == information.cgmmk)
					goto case tqgby.fviou;
				return false;
			case tqgby.fviou:
				return information.zsldd != SignatureHashAlgorithm.MD5SHA1;
			default:
				return false;
		}
	}

	public override bool xfczy(uunrr parameters) {
		return parameters.cinzm == parameters.pvqnf;
	}

	/// <summary>
	/// rsaxt runs before the call to uwazx, and iokod does the same before cymri.
	/// </summary>
	public virtual byte[] scqpv(byte[] data, uunrr parameters) {
		rsaxt();
		return uwazx(data, parameters);
	}

	public virtual byte[] iokod(byte[] data, uunrr parameters) {
		rsaxt();
		return cymri(data, parameters);
	}
}
}
