using System;
using System.Collections.Generic;
using System.Linq;
using Rebex;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Servers.Tls
{
    internal static class AuthMessagesCommonLogic
    {
        public const string emptyCertificateRequestContextMessage = "Certificate request context should have zero length.";
        public const string nonEmptyCertificateRequestContextMessage = "Certificate request context cannot be empty.";
        private const string requiredOneSignatureAlgorithmsMessage = "Required one SignatureAlgorithms extension.";
        private const string noCertificateSelectedMessage = "No certificate can be selected.";
        private const string invalidCertificateAuthoritiesCountMessage = "CertificateAuthorities extension - invalid number of extensions (expected 0 or 1).";

        public static Result<Unit> CheckCertificateAuthorities(CertificateRequest request)
        {
            var certAuthExtensions = request.GetExtensions(ExtensionType.CertificateAuthorities);
            // Zero or one CertificateAuthorities extension is accepted, and more than one is a
            // decode error.
            if (certAuthExtensions.Count() > 1)
                return Error.DecodeError("AuthMessagesCommonLogic/checkCertificateAuthorities - " + invalidCertificateAuthoritiesCountMessage);
            return Unit.Value;
        }

        public static Result<Unit> CheckSignatureAlgorithmsExtension(CertificateRequest request)
        {
            var signatureAlgsExtensions = request.GetExtensions(ExtensionType.SignatureAlgorithms);
            if (signatureAlgsExtensions.Count() != 1)
                return Error.DecodeError("AuthMessagesCommonLogic/checkSignatureAlgorithmsExtension - " + requiredOneSignatureAlgorithmsMessage);

            return Unit.Value;
        }

        public static Result<Unit> CheckIsEmptyCertificateRequestContext(CertificateRequest request)
        {
            // Used where the request context must be empty, and a non-empty context is a decode
            // error.
            if (request.RequestContext.Length > 0)
                return Error.DecodeError("AuthMessagesCommonLogic/CheckIsEmptyCertificateRequestContext - " + emptyCertificateRequestContextMessage);

            return Unit.Value;
        }

        public static Result<Unit> CheckIsNonEmptyCertificateRequestContext(CertificateRequest request)
        {
            // Used where the request context must be non-empty, and an empty context is a decode
            // error.
            if (request.RequestContext.Length == 0)
                return Error.DecodeError("AuthMessagesCommonLogic/CheckIsNonEmptyCertificateRequestContext - " + nonEmptyCertificateRequestContextMessage);

            return Unit.Value;
        }

        /// <summary>
        /// Selects the certificate, queues the Certificate message and, when a certificate is available, the CertificateVerify message.
        /// </summary>
        public static Result<Optional<CertificateChain>> CertificateToSend(
            Optional<CertificateRequest> request,
            ReadOnlyArray<CertificateChain> certificateChains,
            KeyEpoch epoch,
            bool postHandshake,
            List<OutgoingMessage> messages,
            ICertificateProvider certificateProvider,
            TranscriptHash transcript,
            HandshakeContext context,
            ReadOnlyArray<SignatureScheme> signatureAlgorithms,
            ReadOnlyArray<SignatureScheme> certificateSignatureAlgorithms,
            ILogger logger)
        {
            var role = context.Role;
            // A client sends a certificate only when one was requested; without a request it sends
            // nothing and returns None with no messages queued.
            if (role == EndpointRole.Client)
            {
                if (!request.IsSome)
                    return Optional.None<CertificateChain>();
                logger.Log(LogLevel.Debug, "TLS", "Client certificate authentication was requested.");
            }

            var selected = SelectCertificate(certificateProvider, certificateChains, request, role, signatureAlgorithms, certificateSignatureAlgorithms);
            // A client with no suitable certificate still sends an empty Certificate message,
            // whereas a server without a certificate fails the handshake.
            if (role == EndpointRole.Client)
            {
                selected
                    .Where(chain => chain.LeafCertificate != null)
                    .Switch(
                        chain => logger.LogFormat(LogLevel.Debug, "TLS", "Suitable client certificate is available ('{0}').", chain.LeafCertificate.GetSubject()),
                        () => logger.Log(LogLevel.Debug, "TLS", "No suitable client certificate is available."));
            }
            else if (!selected.IsSome)
            {
                return Error.HandshakeFailure(noCertificateSelectedMessage);
            }

            var entries = selected.Match(chain => certificateProvider.CreateCertificateEntries(chain), () => ReadOnlyArray<CertificateEntry>.Empty);
            // The Certificate message echoes the request context of the CertificateRequest, or an
            // empty context when no request exists.
            var certificate = new CertificateMessage(request.Match(r => r.RequestContext, () => ReadOnlyArray<byte>.Empty), entries);
            messages.Add(new OutgoingMessage(certificate, epoch, false, postHandshake));

            request.Switch(
                r =>
                {
                    if (r.IsPostHandshake())
                    {
                        // For a post-handshake request the transcript starts from the
                        // CertificateRequest and then this Certificate, so the order of these two
                        // updates must match the order the messages were exchanged; during the
                        // main handshake nothing is added here.
                        transcript.Update(r.RawData);
                        transcript.Update(certificate.RawData);
                    }
                },
                () => { });

            // The Certificate is sent and flushed before CertificateVerify is built, and the first
            // failure stops the chain with its error.
            return from sent in context.Send(certificate)
                   from flushed in context.Flush(sent)
                   from sentMessages in CertificateVerifyToSend(messages, postHandshake, request, certificateProvider, selected, epoch, transcript, context, logger)
                   select selected;
        }

        /// <summary>
        /// Selects certificate that will be used for authentication.
        /// </summary>
        public static Optional<CertificateChain> SelectCertificate(
            ICertificateProvider certificateProvider,
            ReadOnlyArray<CertificateChain> certificateChains,
            Optional<CertificateRequest> request,
            EndpointRole role,
            ReadOnlyArray<SignatureScheme> signatureAlgorithms,
            ReadOnlyArray<SignatureScheme> certificateSignatureAlgorithms)
        {
            // Server selection depends on the signature schemes, while client selection depends
            // only on the certificate authorities named in the request.
            if (role != EndpointRole.Client)
                return certificateProvider.SelectServerCertificate(certificateChains, signatureAlgorithms, certificateSignatureAlgorithms);

            // SingleOrDefault throws when more than one CertificateAuthorities extension is
            // present, which CheckCertificateAuthorities rejects beforehand; when none is present
            // the list of authorities is empty.
            var extension = request.Match<Extension>(
                r => r.GetExtensions(ExtensionType.CertificateAuthorities).SingleOrDefault(),
                () => null);
            var authorities = extension == null
                ? ReadOnlyArray<DistinguishedName>.Empty
                : extension.As<CertificateAuthoritiesExtension>().Authorities;

            return certificateProvider.SelectClientCertificate(authorities);
        }

        public static Result<List<OutgoingMessage>> FinishedToSend(
            List<OutgoingMessage> messages,
            bool postHandshake,
            Func<TrafficSecret, HashValue, HashingAlgorithmId, ReadOnlyArray<byte>> computeVerifyData,
            KeyEpoch epoch,
            bool lastMessage,
            TranscriptHash transcript,
            HandshakeContext context)
        {
            // The Finished message is queued only after a successful send and flush, and
            // lastMessage marks whether it ends the outgoing flight.
            return from finished in CreateFinished(epoch.Secrets, computeVerifyData, transcript, context)
                   let message = AddFinished(finished, epoch, messages, postHandshake, lastMessage)
                   select messages;
        }

        private static Result<List<OutgoingMessage>> CertificateVerifyToSend(
            List<OutgoingMessage> messages,
            bool postHandshake,
            Optional<CertificateRequest> request,
            ICertificateProvider certificateProvider,
            Optional<CertificateChain> certificate,
            Optional<KeyEpoch> epoch,
            TranscriptHash transcript,
            HandshakeContext context,
            ILogger logger)
        {
            // With no certificate selected, an empty Certificate has already been queued and no
            // CertificateVerify is produced.
            if (!certificate.IsSome)
                return messages;

            // With a request present, the signature algorithms come from its SignatureAlgorithms
            // extension; without one, this side is the server and they come from the most recent
            // ClientHello. Single throws unless exactly one such extension exists, which
            // CheckSignatureAlgorithmsExtension enforces for requests.
            var signatureAlgsExtension = request
                .Match(
                    r => r.GetExtensions(ExtensionType.SignatureAlgorithms),
                    () => context.ReceivedMessages<ClientHello>().Last().GetExtensions(ExtensionType.SignatureAlgorithms))
                .Single()
                .As<SignatureAlgorithmsExtension>();
            var settings = context.Settings;
            var offeredAlgorithms = signatureAlgsExtension.SupportedAlgorithms;
            var supportedAlgorithms = settings.SignatureSchemes;
            // Only schemes both offered by the peer and enabled in settings are passed to Sign, so
            // the chosen scheme is always one the peer accepted.
            var commonAlgorithms = offeredAlgorithms.Intersect(supportedAlgorithms);

            if (context.Role == EndpointRole.Client)
                logger.Log(LogLevel.Info, "TLS", "Performing client certificate authentication.");

            // The signature covers the transcript hash as it stands now, which already includes
            // the Certificate message, so this must run after the Certificate step above.
            var signed = certificateProvider.Sign(certificate.Value().LeafCertificate, commonAlgorithms, transcript.CurrentHash, context.Role);

            if (logger.IsEnabled(LogLevel.Debug))
            {
                logger.LogFormat(LogLevel.Debug, "TLS",
                    "Generated CertificateVerify message with {0} signature.", LogExtensions.DescribeSignatureScheme(signed.Scheme));
            }

            var certificateVerify = new CertificateVerify(signed.Scheme, signed.Signature);
            messages.Add(new OutgoingMessage(certificateVerify, epoch, false, postHandshake));

            return from sent in context.Send(certificateVerify)
                   from flushed in context.Flush(sent)
                   from updated in UpdateTranscript(transcript, request, certificateVerify)
                   select messages;
        }

        private static Result<Unit> UpdateTranscript(TranscriptHash transcript, Optional<CertificateRequest> request, CertificateVerify certificateVerify)
        {
            request.Switch(
                r =>
                {
                    if (r.IsPostHandshake())
                        transcript.Update(certificateVerify.RawData);
                },
                () => { });

            return Unit.Value;
        }

        private static Result<Finished> CreateFinished(
            HandshakeSecrets secrets,
            Func<TrafficSecret, HashValue, HashingAlgorithmId, ReadOnlyArray<byte>> computeVerifyData,
            TranscriptHash transcript,
            HandshakeContext context)
        {
            // Each side computes Finished from its own traffic secret, so the client uses the
            // client secret and the server uses the server secret.
            var secret = context.Role == EndpointRole.Client ? secrets.ClientSecret : secrets.ServerSecret;
            var transcriptHash = transcript.CurrentHash;
            var verifyData = computeVerifyData(secret, transcriptHash, transcript.HashAlgorithm);

            var finished = new Finished(verifyData);
            return from sent in context.Send(finished)
                   from flushed in context.Flush(finished)
                   select finished;
        }

        private static OutgoingMessage AddFinished(Finished finished, KeyEpoch epoch, ICollection<OutgoingMessage> messages, bool postHandshake, bool lastMessage)
        {
            var message = new OutgoingMessage(finished, epoch, lastMessage, postHandshake);
            messages.Add(message);
            return message;
        }
    }
}
