namespace draralor
{
	using System;
	using System.Collections.Generic;
	using Rebex.Net;
	using Rebex.Security.Certificates;

	/// <summary>
	/// The certificate service of the TLS 1.3 engine (nvvkm): the Certificate and
	/// CertificateVerify messages, choosing and verifying certificate chains.
	/// </summary>
	internal interface amrjj : IDisposable
	{
		iwhee ecfjs(CertificateChain certificateChain, gbdld chainMode, exokn role, dzieq<byte> certificateRequestContext);

		dzieq<lskat> clmcb(CertificateChain chain, gbdld chainMode);

		dzieq<lskat> jioix(CertificateChain chain);

		whgou ksrrl(Certificate cert, IEnumerable<allxv> enumerable, dzieq<byte> transcriptHash, exokn role);

		deqwe<CertificateChain> ajnue(dzieq<lskat> certificateList);

		bool iyigs(Certificate cert, dzieq<byte> signature, allxv scheme, dzieq<byte> transcriptHash, exokn role);

		deqwe<CertificateChain> jvubl(dzieq<DistinguishedName> authorities);

		deqwe<CertificateChain> jtfiw(dzieq<CertificateChain> certificateAuthorities, dzieq<allxv> signatureSchemes, dzieq<allxv> certificateSchemes);

		TlsCertificateAcceptance gzhvf(CertificateChain chain, rieji serverName);

		dzieq<DistinguishedName> mvylm(rieji serverName);

		bool ewxwu(allxv scheme);

		bool eecou(CertificateChain chain, allxv scheme);
	}
}
