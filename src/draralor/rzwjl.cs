using System;
using System.Collections.Generic;
using System.Linq;
using Rebex;
using Rebex.Security.Certificates;

namespace draralor
{
	/// <summary>
	/// The authentication messages of the TLS 1.3 engine (RFC 8446 4.3.2, 4.4): checks on a
	/// CertificateRequest, our Certificate and CertificateVerify (mtjdt) and our Finished (xftwj).
	/// Each message built is serialized, added to the transcript and queued in messages with the
	/// key schedule that protects it.
	/// </summary>
	internal static class rzwjl
	{
		/// <summary>A CertificateRequest after the handshake must carry a request context (RFC 8446 4.6.2).</summary>
		public static mmylx<zhqce> yeisi(osdku request)
		{
			if (!request.orrch())
			{
				return hcgfj.FromAlert("CertificateRequest after the handshake has an empty certificate_request_context.", jlldc.gbkxe);
			}
			return zhqce.lpeqd;
		}

		/// <summary>A CertificateRequest in the handshake must carry an empty request context (RFC 8446 4.3.2).</summary>
		public static mmylx<zhqce> zshul(osdku request)
		{
			if (request.orrch())
			{
				return hcgfj.FromAlert("CertificateRequest in the handshake has a certificate_request_context.", jlldc.gbkxe);
			}
			return zhqce.lpeqd;
		}

		/// <summary>A CertificateRequest must carry signature_algorithms (RFC 8446 4.3.2); 109 missing_extension otherwise.</summary>
		public static mmylx<zhqce> fpuda(osdku request)
		{
			if (!request.lhcvv(hvxvq.kokob))
			{
				return hcgfj.FromAlert("CertificateRequest lacks the signature_algorithms extension.", jlldc.hkmqw);
			}
			return zhqce.lpeqd;
		}

		/// <summary>No extension may appear twice in a CertificateRequest (RFC 8446 4.2).</summary>
		public static mmylx<zhqce> rgtng(osdku request)
		{
			HashSet<hvxvq> seen = new HashSet<hvxvq>();
			foreach (vdxbb extension in request.pypko.tqjbi())
			{
				if (!seen.Add(extension.fhyzd))
				{
					return hcgfj.FromAlert("CertificateRequest has an extension twice.", jlldc.gbkxe);
				}
			}
			return zhqce.lpeqd;
		}

		/// <summary>
		/// Our Certificate and CertificateVerify. A client sends them only when the server asked
		/// (request): the chain is the one the certificate service picks for the request's
		/// authorities, or none, and then the Certificate is empty and no CertificateVerify
		/// follows. A server sends the chain of ownChains that suits the client's schemes.
		/// The CertificateVerify signs the transcript up to the Certificate. Gives the chain sent.
		/// </summary>
		public static mmylx<deqwe<CertificateChain>> mtjdt(deqwe<osdku> request, dzieq<CertificateChain> ownChains, tterw keySchedule, bool holdBack,
			List<wuquk> messages, amrjj certificateService, fgycu transcript, qgtic state, dzieq<allxv> signatureSchemes, dzieq<allxv> certificateSchemes, vujbm log)
		{
			if (messages == null)
			{
				throw new ArgumentNullException("messages");
			}
			if (certificateService == null)
			{
				throw new ArgumentNullException("certificateService");
			}
			exokn role = state.jwnpc;
			if (role == exokn.aixxt && !request.xtkrj)
			{
				return deqwe<CertificateChain>.pmvke;
			}
			dzieq<byte> context = request.xtkrj ? request.rfcmq().hnnpq : dzieq<byte>.pklaw;
			deqwe<CertificateChain> chain;
			if (!ownChains.hgfpu)
			{
				chain = certificateService.jtfiw(ownChains, signatureSchemes, certificateSchemes);
				if (!chain.xtkrj)
				{
					return hcgfj.FromAlert("No certificate suits the peer's signature schemes.", jlldc.ebwqj);
				}
			}
			else
			{
				chain = certificateService.jvubl(Authorities(request));
			}
			if (log != null)
			{
				log.zrwmq(LogLevel.Debug, "TLS", "Sending certificate: {0}.", chain.xtkrj ? (object)chain.rfcmq().LeafCertificate : "(none)");
			}
			// Without a chain the Certificate is empty (RFC 8446 4.4.2).
			iwhee certificate = chain.xtkrj ? certificateService.ecfjs(chain.rfcmq(), gbdld.fjajx, role, context) : new iwhee(context, dzieq<lskat>.pklaw);
			Queue(certificate, keySchedule, messages, transcript, state);
			if (!chain.xtkrj)
			{
				return chain;
			}
			dzieq<allxv> offered = request.xtkrj ? SchemesOf(request.rfcmq(), signatureSchemes) : signatureSchemes;
			whgou signature = certificateService.ksrrl(chain.rfcmq().LeafCertificate, offered.tqjbi(), transcript.xxgqf.qnuwc, role);
			kjhkt verify = new kjhkt(signature.dcske, signature.vrkng);
			Queue(verify, keySchedule, messages, transcript, state);
			return chain;
		}

		/// <summary>
		/// Our Finished: HMAC of the transcript under the finished key of our traffic secret in
		/// keySchedule (RFC 8446 4.4.4), computed by verifyData. With addToTranscript the state's
		/// transcript takes it too (a client's Finished, which the resumption secret covers).
		/// Gives the messages queued so far.
		/// </summary>
		public static mmylx<List<wuquk>> xftwj(List<wuquk> messages, bool holdBack, Func<vidak, kgypu, Rebex.Security.Cryptography.HashingAlgorithmId, dzieq<byte>> verifyData,
			tterw keySchedule, bool addToTranscript, fgycu transcript, qgtic state)
		{
			if (messages == null)
			{
				throw new ArgumentNullException("messages");
			}
			if (verifyData == null)
			{
				throw new ArgumentNullException("verifyData");
			}
			lhsom secrets = keySchedule.imypp;
			vidak secret = state.jwnpc == exokn.aixxt ? new vidak(secrets.iwmko.gzvht) : new vidak(secrets.hwoxy.Value);
			dzieq<byte> data = verifyData(secret, transcript.xxgqf, transcript.vwtnv);
			dlknq finished = new dlknq(data);
			state.bxunk(finished);
			if (addToTranscript)
			{
				state.yoxkl(finished);
			}
			messages.Add(new wuquk(finished, keySchedule.gjlgb(), true, true));
			return messages;
		}

		private static void Queue(sbnsj message, tterw keySchedule, List<wuquk> messages, fgycu transcript, qgtic state)
		{
			state.bxunk(message);
			if (state.ybxtq.xtkrj && ReferenceEquals(state.ybxtq.rfcmq(), transcript))
			{
				state.yoxkl(message);
			}
			else
			{
				transcript.krdwf(message.mczsf);
			}
			messages.Add(new wuquk(message, keySchedule.gjlgb(), true, true));
		}

		private static dzieq<DistinguishedName> Authorities(deqwe<osdku> request)
		{
			if (!request.xtkrj)
			{
				return dzieq<DistinguishedName>.pklaw;
			}
			vdxbb extension = request.rfcmq().rixbd(hvxvq.frzke).FirstOrDefault();
			return extension == null ? dzieq<DistinguishedName>.pklaw : yjmqx.yldxt(extension).Authorities;
		}

		private static dzieq<allxv> SchemesOf(osdku request, dzieq<allxv> fallback)
		{
			vdxbb extension = request.rixbd(hvxvq.kokob).FirstOrDefault();
			if (extension == null)
			{
				return fallback;
			}
			return lzigc.qvrbm(extension).abqww;
		}
	}
}
