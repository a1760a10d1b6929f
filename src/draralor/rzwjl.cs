using System;
using System.Collections.Generic;
using System.Linq;
using Rebex;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace draralor
{
    internal static class rzwjl
    {
        public const string emptyCertificateRequestContextMessage = "Certificate request context should have zero length.";
        public const string nonEmptyCertificateRequestContextMessage = "Certificate request context cannot be empty.";
        private const string requiredOneSignatureAlgorithmsMessage = "Required one SignatureAlgorithms extension.";
        private const string noCertificateSelectedMessage = "No certificate can be selected.";
        private const string invalidCertificateAuthoritiesCountMessage = "CertificateAuthorities extension - invalid number of extensions (expected 0 or 1).";

        public static mmylx<zhqce> rgtng(osdku request)
        {
            var certAuthExtensions = request.rixbd(hvxvq.frzke);
            // Zero or one CertificateAuthorities extension is accepted, and more than one is a
            // decode error.
            if (certAuthExtensions.Count() > 1)
                return hcgfj.hydti("AuthMessagesCommonLogic/checkCertificateAuthorities - " + invalidCertificateAuthoritiesCountMessage);
            return zhqce.lpeqd;
        }

        public static mmylx<zhqce> fpuda(osdku request)
        {
            var signatureAlgsExtensions = request.rixbd(hvxvq.kokob);
            if (signatureAlgsExtensions.Count() != 1)
                return hcgfj.hydti("AuthMessagesCommonLogic/checkSignatureAlgorithmsExtension - " + requiredOneSignatureAlgorithmsMessage);

            return zhqce.lpeqd;
        }

        public static mmylx<zhqce> zshul(osdku request)
        {
            // Used where the request context must be empty, and a non-empty context is a decode
            // error.
            if (request.hnnpq.pgxxk > 0)
                return hcgfj.hydti("AuthMessagesCommonLogic/CheckIsEmptyCertificateRequestContext - " + emptyCertificateRequestContextMessage);

            return zhqce.lpeqd;
        }

        public static mmylx<zhqce> yeisi(osdku request)
        {
            // Used where the request context must be non-empty, and an empty context is a decode
            // error.
            if (request.hnnpq.pgxxk == 0)
                return hcgfj.hydti("AuthMessagesCommonLogic/CheckIsNonEmptyCertificateRequestContext - " + nonEmptyCertificateRequestContextMessage);

            return zhqce.lpeqd;
        }

        /// <summary>
        /// Selects the certificate, queues the Certificate message and, when a certificate is available, the CertificateVerify message.
        /// </summary>
        public static mmylx<deqwe<CertificateChain>> mtjdt(
            deqwe<osdku> request,
            dzieq<CertificateChain> certificateChains,
            tterw epoch,
            bool postHandshake,
            List<wuquk> messages,
            amrjj certificateProvider,
            fgycu transcript,
            qgtic context,
            dzieq<allxv> signatureAlgorithms,
            dzieq<allxv> certificateSignatureAlgorithms,
            vujbm logger)
        {
            var role = context.jwnpc;
            // A client sends a certificate only when one was requested; without a request it sends
            // nothing and returns None with no messages queued.
            if (role == exokn.aixxt)
            {
                if (!request.xtkrj)
                    return deqwe<CertificateChain>.pmvke;
                logger.dzmko(LogLevel.Debug, "TLS", "Client certificate authentication was requested.");
            }

            var selected = SelectCertificate(certificateProvider, certificateChains, request, role, signatureAlgorithms, certificateSignatureAlgorithms);
            // A client with no suitable certificate still sends an empty Certificate message,
            // whereas a server without a certificate fails the handshake.
            if (role == exokn.aixxt)
            {
                selected
                    .wduzs(chain => chain.LeafCertificate != null)
                    .mgrpv(
                        chain => logger.zrwmq(LogLevel.Debug, "TLS", "Suitable client certificate is available ('{0}').", chain.LeafCertificate.GetSubject()),
                        () => logger.dzmko(LogLevel.Debug, "TLS", "No suitable client certificate is available."));
            }
            else if (!selected.xtkrj)
            {
                return hcgfj.geurp(noCertificateSelectedMessage);
            }

            var entries = selected.odmne(chain => certificateProvider.jioix(chain), () => dzieq<lskat>.pklaw);
            // The Certificate message echoes the request context of the CertificateRequest, or an
            // empty context when no request exists.
            var certificate = new iwhee(request.odmne(r => r.hnnpq, () => dzieq<byte>.pklaw), entries);
            messages.Add(new wuquk(certificate, epoch, false, postHandshake));

            request.mgrpv(
                r =>
                {
                    if (r.orrch())
                    {
                        // For a post-handshake request the transcript starts from the
                        // CertificateRequest and then this Certificate, so the order of these two
                        // updates must match the order the messages were exchanged; during the
                        // main handshake nothing is added here.
                        transcript.krdwf(r.mczsf);
                        transcript.krdwf(context.llfvn.wssff(certificate));
                    }
                },
                () => { });

            // The Certificate is sent and flushed before CertificateVerify is built, and the first
            // failure stops the chain with its error.
            return from sent in context.bxunk(certificate)
                   from flushed in context.yoxkl(sent)
                   from sentMessages in CertificateVerifyToSend(messages, postHandshake, request, certificateProvider, selected, epoch, transcript, context, logger)
                   select selected;
        }

        /// <summary>
        /// Selects certificate that will be used for authentication.
        /// </summary>
        public static deqwe<CertificateChain> SelectCertificate(
            amrjj certificateProvider,
            dzieq<CertificateChain> certificateChains,
            deqwe<osdku> request,
            exokn role,
            dzieq<allxv> signatureAlgorithms,
            dzieq<allxv> certificateSignatureAlgorithms)
        {
            // Server selection depends on the signature schemes, while client selection depends
            // only on the certificate authorities named in the request.
            if (role != exokn.aixxt)
                return certificateProvider.jtfiw(certificateChains, signatureAlgorithms, certificateSignatureAlgorithms);

            // SingleOrDefault throws when more than one CertificateAuthorities extension is
            // present, which CheckCertificateAuthorities rejects beforehand; when none is present
            // the list of authorities is empty.
            var extension = request.odmne<vdxbb>(
                r => r.rixbd(hvxvq.frzke).SingleOrDefault(),
                () => null);
            var authorities = extension == null
                ? dzieq<DistinguishedName>.pklaw
                : ((yjmqx)extension).Authorities;

            return certificateProvider.jvubl(authorities);
        }

        public static mmylx<List<wuquk>> xftwj(
            List<wuquk> messages,
            bool postHandshake,
            Func<vidak, kgypu, HashingAlgorithmId, dzieq<byte>> computeVerifyData,
            tterw epoch,
            bool lastMessage,
            fgycu transcript,
            qgtic context)
        {
            // The Finished message is queued only after a successful send and flush, and
            // lastMessage marks whether it ends the outgoing flight.
            return from finished in CreateFinished(epoch.imypp, computeVerifyData, transcript, context)
                   let message = AddFinished(finished, epoch, messages, postHandshake, lastMessage)
                   select messages;
        }

        private static mmylx<List<wuquk>> CertificateVerifyToSend(
            List<wuquk> messages,
            bool postHandshake,
            deqwe<osdku> request,
            amrjj certificateProvider,
            deqwe<CertificateChain> certificate,
            deqwe<tterw> epoch,
            fgycu transcript,
            qgtic context,
            vujbm logger)
        {
            // With no certificate selected, an empty Certificate has already been queued and no
            // CertificateVerify is produced.
            if (!certificate.xtkrj)
                return messages;

            // With a request present, the signature algorithms come from its SignatureAlgorithms
            // extension; without one, this side is the server and they come from the most recent
            // ClientHello. Single throws unless exactly one such extension exists, which
            // CheckSignatureAlgorithmsExtension enforces for requests.
            var signatureAlgsExtension = (lzigc)request
                .odmne(
                    r => r.rixbd(hvxvq.kokob),
                    () => context.ubblp<usjzs>().Last().rixbd(hvxvq.kokob))
                .Single();
            var settings = context.fexot;
            var offeredAlgorithms = signatureAlgsExtension.abqww;
            var supportedAlgorithms = settings.vvdgo;
            // Only schemes both offered by the peer and enabled in settings are passed to Sign, so
            // the chosen scheme is always one the peer accepted.
            var commonAlgorithms = offeredAlgorithms.Intersect(supportedAlgorithms);

            if (context.jwnpc == exokn.aixxt)
                logger.dzmko(LogLevel.Info, "TLS", "Performing client certificate authentication.");

            // The signature covers the transcript hash as it stands now, which already includes
            // the Certificate message, so this must run after the Certificate step above.
            var signed = certificateProvider.ksrrl(certificate.rfcmq().LeafCertificate, commonAlgorithms, transcript.xxgqf.qnuwc, context.jwnpc);

            if (logger.mfqle(LogLevel.Debug))
            {
                logger.zrwmq(LogLevel.Debug, "TLS",
                    "Generated CertificateVerify message with {0} signature.", lokxk.anqyz(signed.dcske));
            }

            var certificateVerify = new kjhkt(signed.dcske, signed.vrkng);
            messages.Add(new wuquk(certificateVerify, epoch, false, postHandshake));

            return from sent in context.bxunk(certificateVerify)
                   from flushed in context.yoxkl(sent)
                   from updated in UpdateTranscript(transcript, request, certificateVerify)
                   select messages;
        }

        private static mmylx<zhqce> UpdateTranscript(fgycu transcript, deqwe<osdku> request, kjhkt certificateVerify)
        {
            request.mgrpv(
                r =>
                {
                    if (r.orrch())
                        transcript.krdwf(certificateVerify.mczsf);
                },
                () => { });

            return zhqce.lpeqd;
        }

        private static mmylx<dlknq> CreateFinished(
            lhsom secrets,
            Func<vidak, kgypu, HashingAlgorithmId, dzieq<byte>> computeVerifyData,
            fgycu transcript,
            qgtic context)
        {
            // Each side computes Finished from its own traffic secret, so the client uses the
            // client secret and the server uses the server secret.
            var secret = context.jwnpc == exokn.aixxt ? new vidak(secrets.iwmko.gzvht) : new vidak(secrets.hwoxy.Value);
            var transcriptHash = transcript.xxgqf;
            var verifyData = computeVerifyData(secret, transcriptHash, transcript.vwtnv);

            var finished = new dlknq(verifyData);
            return from sent in context.bxunk(finished)
                   from flushed in context.yoxkl(finished)
                   select finished;
        }

        private static wuquk AddFinished(dlknq finished, tterw epoch, ICollection<wuquk> messages, bool postHandshake, bool lastMessage)
        {
            var message = new wuquk(finished, epoch, lastMessage, postHandshake);
            messages.Add(message);
            return message;
        }
    }
}
