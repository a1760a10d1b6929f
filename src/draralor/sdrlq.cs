/*
 * Processes a server CertificateVerify message on the client side of a TLS 1.3 handshake. rigfz
 * first calls ParseCertificate, which checks the signature algorithm and builds the server chain.
 * Inside that call, VerifyCertificate and then ValidateSignature run against the chain. rigfz then
 * pairs the chain with yoxkl's result, stores the chain through CacheCertificateChain, and builds
 * the next state with sdavh.bveum. CacheCertificateChain writes to both the inherited jqajb field
 * and the shared connectionInfo object.
 */
using System;
using System.Linq;

namespace draralor
{
	internal class sdrlq : qgtic
	{
		private const string SignatureAlgorithmNotOffered = "CertificateVerify signature uses signature algorithm which is not allowed by the ClientHello-SignatureAlgorithms extension.";
		private const string SignatureAlgorithmNotAllowed = "CertificateVerify signature uses signature algorithm which is not allowed by TLS 1.3 protocol.";
		private const string SignatureAlgorithmIncompatible = "CertificateVerify signature uses signature algorithm which is not compatible with the provided certificate's public key.";

		private const string CertificateValidationFailed = "Validation of Server Certificate failed with: {0}.";
		private const string BadSignature = "Bad Server CertificateVerify.Signature.";
		private const string CannotBuildChain = "Cannot build valid certificate chain.";

		private readonly amrjj certificateService;
		private readonly wopvz connectionInfo;

		/// <summary>
		/// Both services are required, and a null for either throws before any state is stored.
		/// </summary>
		public sdrlq(cnmoq handshakeConnectionStateFactory, qgtic previousState, lyixp handshakeSerializer, amrjj certificateService, wopvz tlsConnectionInfo)
			: base(handshakeConnectionStateFactory, handshakeSerializer, previousState, bgtxa.hlqoe)
		{
			if (certificateService == null) { throw new ArgumentNullException("certificateService"); }
			if (tlsConnectionInfo == null) { throw new ArgumentNullException("tlsConnectionInfo"); }

			this.certificateService = certificateService;
			connectionInfo = tlsConnectionInfo;
		}

		protected override mmylx<mptrx> rigfz(kjhkt p0)
		{
			// The chain that ParseCertificate returns travels with yoxkl's result. Its bzkjd part
			// is then cached, and the combined value is handed to sdavh.bveum to create the gcivp
			// state. The result is wrapped as mptrx from scoox.
			return rlphg.dcwxw(rlphg.dcwxw(rlphg.gfcao(rlphg.gfcao(ParseCertificate(p0), p3 => yoxkl(p0), (p1, p2) => new nhgep<Rebex.Security.Certificates.CertificateChain, sbnsj>(p1, p2)), p4 => CacheCertificateChain(p4.bzkjd), (p5, p6) => new mjskk<nhgep<Rebex.Security.Certificates.CertificateChain, sbnsj>, zhqce>(p5, p6)), p7 => new osypf<mjskk<nhgep<Rebex.Security.Certificates.CertificateChain, sbnsj>, zhqce>, nntla>(p7, sdavh.bveum(this, bgtxa.gcivp, yuyxq))), p8 => new mptrx(p8.scoox));
		}

		private mmylx<Rebex.Security.Certificates.CertificateChain> ParseCertificate(kjhkt p0)
		{
			var clientHello = this.bhihc<sdver>().rfcmq();
			var lastMessage = ubblp<usjzs>().Last();

			var certificateMessage = bhihc<iwhee>().rfcmq();

			var extensions = clientHello.solnt;
			var verificationContext = extensions.lommf;

			// The allowed algorithms come from the signature-algorithms extension of the last
			// usjzs message; Single throws if that extension is absent or repeated.
			var signatureAlgorithms = lastMessage.rixbd(hvxvq.kokob).Single().jyfjm<lzigc>();

			var signatureAlgorithm = p0.ajxyv;

			// These two algorithm checks run before any chain is built, so a rejected algorithm
			// fails without parsing certificates.
			if (!signatureAlgorithms.abqww.yrjuo(p1 => p1 == signatureAlgorithm))
			{
				return hcgfj.gefqx("ClientWaitForCertificateVerifyState/parseCertificate  - CertificateVerify signature uses signature algorithm which is not allowed by the ClientHello-SignatureAlgorithms extension.");
			}

			if (!certificateService.ewxwu(signatureAlgorithm))
			{
				return hcgfj.gefqx("ClientWaitForCertificateVerifyState/parseCertificate  - CertificateVerify signature uses signature algorithm which is not allowed by TLS 1.3 protocol.");
			}

			var chain = certificateService.ajnue(certificateMessage.hzvfx);

			if (chain.gdtyz)
			{
				return hcgfj.ntflv("ClientWaitForCertificateVerifyState/parseCertificate  - Cannot build valid certificate chain.");
			}

			// Disposal ends with this block, so the chain passed on is the one returned by cauwj()
			// rather than certificateChain itself.
			using (var certificateChain = chain.rfcmq())
			{
				if (certificateService.eecou(certificateChain, signatureAlgorithm) == false)
				{
					return hcgfj.gefqx("ClientWaitForCertificateVerifyState/parseCertificate  - CertificateVerify signature uses signature algorithm which is not compatible with the provided certificate's public key.");
				}

				// The certificate is verified first. Its result is paired with xxgqf from ybxtq,
				// and that value is the data ValidateSignature checks the signature against.
				// Finally the uuune part is returned.
				return rlphg.dcwxw(rlphg.dcwxw(rlphg.gfcao(rlphg.dcwxw(VerifyCertificate(certificateService, certificateChain, verificationContext), p10 => new iyoct<zhqce, kgypu>(p10, ybxtq.rfcmq().xxgqf)), p11 => ValidateSignature(certificateChain, p0, (dzieq<byte>)p11.rotxh), (p12, p13) => new fbuhx<iyoct<zhqce, kgypu>, zhqce>(p12, p13)), p14 => new sjdsn<fbuhx<iyoct<zhqce, kgypu>, zhqce>, Rebex.Security.Certificates.CertificateChain>(p14, certificateChain.cauwj())), p15 => p15.uuune);
			}
		}

		private mmylx<zhqce> CacheCertificateChain(Rebex.Security.Certificates.CertificateChain p0)
		{
			// The chain is stored twice, on the inherited jqajb and in connectionInfo, and each
			// store gets its own cauwj() result.
			jqajb = p0.cauwj();
			// Replaces hhtlh with a new vjhkd that keeps the jgcvp value taken from the previous
			// hhtlh and adds the new chain.
			connectionInfo.hhtlh = new vjhkd(dnatw.oafdh(dnatw.ymxeh(connectionInfo.hhtlh, p1 => p1.jgcvp)), p0.cauwj());

			return zhqce.lpeqd;
		}

		private mmylx<zhqce> VerifyCertificate(amrjj p0, Rebex.Security.Certificates.CertificateChain p1, rieji p2)
		{
			var leafCertificate = p1.LeafCertificate;

			// A chain may have no leaf certificate, in which case the log line omits the subject
			// name.
			if (leafCertificate != null)
			{
				xhboo.zrwmq(Rebex.LogLevel.Debug, "TLS", "Verifying server certificate ('{0}').", p1.LeafCertificate.GetSubjectName());
			}
			else
			{
				xhboo.dzmko(Rebex.LogLevel.Debug, "TLS", "Verifying server certificate.");
			}

			var acceptance = p0.gzhvf(p1, p2);

			xhboo.zrwmq(Rebex.LogLevel.Debug, "TLS", "Certificate verification result: {0}.", acceptance);

			// Any result other than Accept fails the handshake. The failure carries the acceptance
			// value mapped by lokxk.tyvdj and a verifier-built value for the "server" role.
			if (acceptance != Rebex.Net.TlsCertificateAcceptance.Accept)
			{
				var message = "ClientWaitForCertificateVerifyState/verifyCertificate - " + licmh.cubxy(CertificateValidationFailed, acceptance);
				return hcgfj.rbiwe(message, lokxk.tyvdj(acceptance), Rebex.Net.CertificateVerifier.gzadg(acceptance, "server", p1, p2.ydyig));
			}

			return zhqce.lpeqd;
		}

		private mmylx<zhqce> ValidateSignature(Rebex.Security.Certificates.CertificateChain p0, kjhkt p1, dzieq<byte> p2)
		{
			var debugEnabled = xhboo.mfqle(Rebex.LogLevel.Debug);

			// Checking the level first keeps lokxk.anqyz formatting from running when debug
			// logging is off.
			if (debugEnabled)
			{
				xhboo.zrwmq(Rebex.LogLevel.Debug, "TLS", "Verifying server identity (CertificateVerify message with {0} signature).", lokxk.anqyz(p1.ajxyv));
			}

			// The signature is checked against the leaf certificate only, using the algorithm the
			// message declared and the transcript-derived bytes passed as p2.
			var isValid = certificateService.iyigs(p0.LeafCertificate, p1.tmgpi, p1.ajxyv, p2, exokn.aixxt);

			if (!isValid)
			{
				return hcgfj.xfdif("ClientWaitForCertificateVerifyState/validateSignature - Bad Server CertificateVerify.Signature.");
			}

			return zhqce.lpeqd;
		}
	}
}
