using System;
using System.Linq;
using Rebex.Security.Certificates;

namespace draralor
{
	/// <summary>
	/// The server waiting for the client's CertificateVerify (bgtxa.cdvjy), the twin of TlsSharp's
	/// ServerWaitForCertificateVerifyState (RFC 8446 4.4.3): the scheme must be one the
	/// CertificateRequest offered, the chain from the last Certificate must build and be accepted,
	/// and the signature must verify against the transcript before this message; only then does
	/// the message enter the transcript, the chain get stored (each holder its own copy) and
	/// Finished become awaited (nlsjb).
	/// </summary>
	internal class ikrfm : qgtic
	{
		private const string SignatureAlgorithmNotAllowedByRequestSignatureAlgorithmsExtension =
			"Client certificate signature uses signature algorithm which is not allowed by the CertificateRequest-SignatureAlgorithms extension.";

		private const string ClientCertificateVerificationFailedFormat = "Validation of Client Certificate failed with: {0}.";

		private const string BadClientCertificateVerifySignature = "Bad Client CertificateVerify.Signature.";

		private const string CannotBuildValidCertificateChain = "Cannot build valid certificate chain.";

		private readonly dxcxy certificateService;

		private readonly wopvz connectionInfo;

		public ikrfm(cnmoq handshakeConnectionStateFactory, lyixp messageSerializer, qgtic previousState, dxcxy certificateService, wopvz tlsConnectionInfo)
			: base(handshakeConnectionStateFactory, messageSerializer, previousState, bgtxa.cdvjy)
		{
			if (certificateService == null)
			{
				throw new ArgumentNullException("certificateService");
			}
			if (tlsConnectionInfo == null)
			{
				throw new ArgumentNullException("tlsConnectionInfo");
			}
			this.certificateService = certificateService;
			this.connectionInfo = tlsConnectionInfo;
		}

		protected override mmylx<mptrx> rigfz(kjhkt message)
		{
			return from valid in ValidateMessage(message)
				   from chain in ParseCertificate(message)
				   from recorded in this.yoxkl(message)
				   from stored in StoreClientCertificate(chain)
				   select new mptrx(sdavh.bveum(this, bgtxa.nlsjb, yuyxq));
		}

		private mmylx<zhqce> StoreClientCertificate(CertificateChain chain)
		{
			// The client's chain takes the client's place (ffrqa, the first of the pair, as akysg
			// and the client states keep it); the server's chain stays.
			ffrqa = chain.cauwj();
			connectionInfo.hhtlh = new vjhkd(chain.cauwj(), dnatw.oafdh(dnatw.ymxeh(connectionInfo.hhtlh, info => info.wvlrq)));
			return zhqce.lpeqd;
		}

		private mmylx<CertificateChain> ParseCertificate(kjhkt message)
		{
			iwhee certificateMessage = ubblp<iwhee>().Last();
			deqwe<CertificateChain> built = certificateService.ajnue(certificateMessage.hzvfx);
			if (!built.xtkrj)
			{
				return hcgfj.FromAlert("ikrfm/parseCertificate - " + CannotBuildValidCertificateChain, jlldc.svyje);
			}
			using (CertificateChain chain = built.rfcmq())
			{
				return from verified in VerifyCertificate(chain)
					   from signatureValid in ValidateSignature(chain, message)
					   select chain.cauwj();
			}
		}

		private mmylx<zhqce> VerifyCertificate(CertificateChain chain)
		{
			if (chain.LeafCertificate == null)
			{
				xhboo.dzmko(Rebex.LogLevel.Debug, "TLS", "Verifying client certificate.");
			}
			else
			{
				xhboo.zrwmq(Rebex.LogLevel.Debug, "TLS", "Verifying client certificate ('{0}').", chain.LeafCertificate.GetSubjectName());
			}
			Rebex.Net.TlsCertificateAcceptance acceptance = certificateService.gzhvf(chain, default(rieji));
			xhboo.zrwmq(Rebex.LogLevel.Debug, "TLS", "Certificate verification result: {0}.", acceptance);
			if (acceptance != Rebex.Net.TlsCertificateAcceptance.Accept)
			{
				string text = "ikrfm/verifyCertificate - " + licmh.cubxy(ClientCertificateVerificationFailedFormat, acceptance);
				return hcgfj.rbiwe(text, lokxk.tyvdj(acceptance), Rebex.Net.CertificateVerifier.gzadg(acceptance, "client", chain, null));
			}
			return zhqce.lpeqd;
		}

		private mmylx<zhqce> ValidateSignature(CertificateChain chain, kjhkt message)
		{
			if (xhboo.mfqle(Rebex.LogLevel.Debug))
			{
				xhboo.zrwmq(Rebex.LogLevel.Debug, "TLS", "Verifying client identity (CertificateVerify message with {0} signature).", lokxk.anqyz(message.ajxyv));
			}
			// The transcript does not hold this CertificateVerify yet.
			bool valid = certificateService.iyigs(chain.LeafCertificate, message.tmgpi, message.ajxyv, ybxtq.rfcmq().xxgqf.qnuwc, exokn.rtjkj);
			if (!valid)
			{
				// 51 decrypt_error.
				return hcgfj.FromAlert("ikrfm/validateSignature - " + BadClientCertificateVerifySignature, jlldc.itvir);
			}
			return zhqce.lpeqd;
		}

		private mmylx<kjhkt> ValidateMessage(kjhkt message)
		{
			osdku request = bhihc<osdku>().rfcmq();
			vdxbb extension = request.rixbd(hvxvq.kokob).FirstOrDefault();
			dzieq<allxv> offered = extension == null ? dzieq<allxv>.pklaw : lzigc.qvrbm(extension).abqww;
			if (!offered.Any(scheme => scheme == message.ajxyv))
			{
				return hcgfj.FromAlert("ikrfm/validateMessage - " + SignatureAlgorithmNotAllowedByRequestSignatureAlgorithmsExtension, jlldc.gbkxe);
			}
			return message;
		}
	}
}
