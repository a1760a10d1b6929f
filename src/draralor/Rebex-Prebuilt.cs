/*
 * Supplies TLS error text, reads and writes two-byte alerts, models the ChangeCipherSpec record
 * and decides when a handshake has finished. Alerts are parsed by uemvv.fpmee as a level byte
 * followed by a description byte, and vtfit.WriteAlert emits them in that same order.
 * HandshakeCompletion keeps up to two captured handshake messages. The delegates built by
 * HandshakeCompletionHandlers pass each incoming message to Process and check IsReady. Once
 * IsReady turns true they call Complete, which builds the result and clears the stored messages.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace draralor
{
	/// <summary>
	/// A holder for message text only; entries with {0}, {1} or {2} are format strings whose
	/// placeholders callers fill in.
	/// </summary>
	internal class TlsMessages
	{
		/// <summary>
		/// The private constructor keeps the class from being instantiated, so only its constants
		/// are used.
		/// </summary>
		private TlsMessages()
		{
		}

		public const string SocketParametersInUse = "Cannot change parameters that are being used for a socket at the moment.";

		/// <summary>
		/// {0} receives the suffix of the End method, e.g. "Receive" yields "EndReceive was already
		/// called for this operation.".
		/// </summary>
		public const string EndAlreadyCalled = "End{0} was already called for this operation.";

		public const string OnlyStreamSockets = "Only stream sockets are supported.";

		public const string NonBlockingNotSupported = "Non-blocking sockets are not supported.";

		public const string OnlyTcpSockets = "Only TCP sockets are supported.";

		public const string CannotListenOnSecuredSocket = "Unable to listen on a secured socket.";

		public const string AlreadySecured = "Socket is already secured.";

		public const string NotSecured = "Socket has not been secured yet.";

		public const string NoAcceptedAuthorities = "Certificate policy set to request client certificate, but no accepted certificate authorities were specified.";

		public const string SessionAlreadyCached = "This session was already added into session cache.";

		public const string SecureCommunicationError = "An exception in secure communication has occurred.";

		public const string ProtocolNotSpecified = "TLS/SSL protocol version not specified or not allowed.";

		public const string ServerVersionNotEnabled = "Server is trying to use a version of TLS/SSL protocol that is not enabled at the client.";

		public const string ServerVersionNotSupported = "Server is trying to use a version of TLS/SSL protocol that is not supported by the client.";

		public const string ServerProtocolNotEnabled = "Server is trying to use {0} protocol that is not enabled at the client.";

		public const string ServerVersionTooHigh = "Server is trying to use a higher version of the TLS/SSL protocol that requested by the client.";

		public const string ClientVersionNotEnabled = "Client is trying to use a version of TLS/SSL protocol that is not enabled at the server.";

		public const string ClientProtocolNotEnabled = "Client is trying to use {0} protocol that is not enabled at the server.";

		public const string UnsupportedProtocolVersion = "Unsupported TLS/SSL protocol version.";

		public const string UnsupportedCipherSuite = "Unsupported cipher suite.";

		public const string UnsupportedMacAlgorithm = "Unsupported MAC algorithm.";

		public const string UnsupportedAlgorithm = "Unsupported algorithm.";

		public const string UnexpectedAlgorithm = "Unexpected algorithm.";

		public const string UnsupportedEntity = "Unsupported entity.";

		public const string UnsupportedKey = "Unsupported key.";

		public const string UnexpectedInput = "Unexpected input.";

		public const string RenegotiationFailure = "Secure renegotiation failure.";

		public const string OnlyPkcs1Padding = "Only PKCS #1 padding scheme is supported for client certificate authentication in TLS 1.2.";

		public const string MissingChangeCipherSpec = "Received Finished, but the preceding ChangeCipherSpec was missing.";

		public const string UnknownHandshakeMessage = "Received unknown handshake message.";

		/// <summary>
		/// {0} is the name of the message that failed to parse.
		/// </summary>
		public const string InvalidMessage = "Invalid {0} message.";

		public const string InvalidSessionId = "Message with invalid SessionID.";

		public const string InvalidFinishedData = "Invalid Finished verify data.";

		public const string NoSupportedCipher = "Client provided no supported cipher.";

		public const string CipherSuitesDisabled = "All usable cipher suites have been disabled.";

		public const string CurvesDisabled = "All usable elliptic curves have been disabled.";

		public const string EllipticCurvePluginRequired = "TLS 1.3 requires elliptic curve cryptography, which needs a plugin on this platform. See https://www.rebex.net/kb/elliptic-curve-plugins/ for more information.";

		public const string SignatureAlgorithmsDisabled = "All usable signature algorithms have been disabled.";

		public const string ClientOnlySsl2 = "Client only supports the deprecated SSL 2.0 protocol";

		public const string UnexpectedMessage = "Received unexpected {0}.";

		public const string UnencryptedApplicationData = "Received unencrypted application data.";

		public const string Ssl2MessageReceived = "Received unsupported and deprecated SSL 2.0 message.";

		public const string ClosedByRemote = "Connection was closed by the remote connection end.";

		public const string SocketClosed = "Socket was closed.";

		public const string InvalidEndArgument = "Invalid argument for End{0} method.";

		public const string VerifierError = "An exception occurred in certificate verifier.";

		public const string CertificateRequestHandlerError = "An exception occurred in certificate request handler.";

		public const string CertificateBad = "{0} certificate was rejected by the verifier because it is bad (certificate is corrupt, contains signatures that do not verify correctly, etc.).";

		public const string CertificateInvalidKeyUsage = "{0} certificate was rejected by the verifier because of invalid key usage.";

		public const string CertificateUnsupported = "{0} certificate was rejected by the verifier because it is unsupported.";

		public const string CertificateRevoked = "{0} certificate was rejected by the verifier because it is revoked.";

		public const string CertificateExpired = "{0} certificate was rejected by the verifier because it has expired.";

		public const string CertificateUnknownAuthority = "{0} certificate was rejected by the verifier because of an unknown certificate authority.";

		/// <summary>
		/// Takes three arguments: {0} is the word placed before "certificate", {1} is the name
		/// found in the certificate and {2} is the host name it was compared with.
		/// </summary>
		public const string CertificateNameMismatch = "{0} certificate was rejected by the verifier because the certificate's common name '{1}' does not match the hostname '{2}'.";

		public const string CertificateOtherProblem = "{0} certificate was rejected by the verifier because of other problem.";

		public const string RevocationCheckFailed = "Unable to perform revocation check of the {0} certificate.";

		public const string SignatureAlgorithmNotSupported = "{0} certificate signature algorithm is not supported on this platform.";

		public const string HostNameUnknown = "Certificate's common name could not be verified because the target host name is unknown.";

		public const string ReceivedFromClient = "Received {0} from a client.";

		public const string ReceivedFromServer = "Received {0} from a server.";

		public const string ServerCertificateMissing = "Received ServerHelloDone, but the certificate was not received from the server.";

		public const string UnexpectedServerCertificate = "Received unexpected server certificate while negotiating anonymous cipher.";

		public const string UnsuitableServerCertificate = "Received unsuitable server certificate.";

		public const string HandshakeAlreadyPending = "Received ServerHelloDone, but another handshake is already pending.";

		public const string KeyExchangeSignatureInvalid = "Unable to verify ServerKeyExchange signature.";

		public const string KeyExchangeMissing = "ServerKeyExchange message was not sent by the server.";

		public const string InvalidExportableKeyLength = "Invalid key length for exportable cipher.";

		public const string SilentUnprotectNotPossible = "Silent unprotect is not possible at the moment, because sending or receiving is in progress.";

		public const string OperationTimedOut = "The operation was not completed within the specified time limit.";

		public const string TimeoutOutOfRange = "Timeout is out of range of valid values.";

		public const string ChainEmpty = "The chain is empty.";

		public const string ChainWithoutPrivateKey = "The first certificate in the chain does not have an associated private key.";

		public const string OperationNotSupported = "The operation is not supported on the underlying socket type.";

		public const string WeakDiffieHellmanPrime = "Ephemeral Diffie-Hellman prime received from the server is considered weak.";

		public const string UnsupportedCurve = "Unsupported curve.";

		public const string ServerCertificateWithoutPrivateKey = "Specified server certificate has no associated private key.";

		public const string ServerCertificateNotSpecified = "Server certificate was not specified.";

		public const string InvalidExtensionData = "Invalid extension data.";

		public const string InvalidServerNameExtension = "ClientHello.ServerName extension is invalid.";

		public const string InvalidClientAlpnExtension = "ClientHello.ApplicationLayerProtocolNegotiation extension is invalid.";

		public const string InvalidServerAlpnExtension = "ServerHello.ApplicationLayerProtocolNegotiation extension is invalid.";

		public const string ReceiveInProgress = "Another Receive operation is in progress.";

		public const string SendInProgress = "Another Send operation is in progress.";
	}

	internal class uemvv
	{
		/// <summary>
		/// The reader must report 2 in ztfdt; any other value, such as 3, throws iqeyd before
		/// anything is read. Two successive kpspf calls supply the level and then the description,
		/// each cast to its enum, and oumzd.pomin is passed through as the third constructor
		/// argument.
		/// </summary>
		public virtual khlec fpmee(hywmj bigEndianReader)
		{
			if (bigEndianReader == null)
			{
				throw new ArgumentNullException("bigEndianReader");
			}
			if (bigEndianReader.ztfdt != 2)
			{
				throw new iqeyd("Unexpected alert size.");
			}
			// The order of these two reads fixes the wire layout, so swapping them would exchange
			// level and description.
			tdwbk level = (tdwbk)bigEndianReader.kpspf();
			jlldc description = (jlldc)bigEndianReader.kpspf();
			return new khlec(level, description, oumzd.pomin);
		}

		public uemvv()
		{
		}
	}

	internal class vtfit
	{
		/// <summary>
		/// Both arguments are required, and each enum value is truncated to a single byte by the
		/// cast before inwhm appends it, so the packet grows by exactly two bytes.
		/// </summary>
		public virtual void WriteAlert(khlec alert, estfw rawPacket)
		{
			if (alert == null)
			{
				throw new ArgumentNullException("alert");
			}
			if (rawPacket == null)
			{
				throw new ArgumentNullException("rawPacket");
			}
			// The write order, level first and then description, mirrors what fpmee expects.
			rawPacket.inwhm((byte)alert.gjtxx);
			rawPacket.inwhm((byte)alert.xlloi);
		}

		public vtfit()
		{
		}
	}

	/// <summary>
	/// Data is built once here from Type, so assigning Type later leaves Data holding the original
	/// single byte 1.
	/// </summary>
	internal class ChangeCipherSpecMessage
	{
		public ChangeCipherSpecMessage()
		{
			this.Type = 1;
			this.data = new byte[]
			{
				this.Type
			};
		}

		public byte Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		public dzieq<byte> Data
		{
			get
			{
				return this.data;
			}
		}

		public const int ChangeCipherSpecType = 1;

		/// <summary>
		/// A shared instance whose Data is the one-byte array containing 1.
		/// </summary>
		public static readonly ChangeCipherSpecMessage Instance = new ChangeCipherSpecMessage();

		private readonly dzieq<byte> data;

		private byte type;
	}

	internal static partial class vcaqz
	{
		/// <summary>
		/// Wraps channel in a twkrl layer carrying data. Only for role rtjkj is ayjjy called on the
		/// layer before it is returned; every other role gets the layer exactly as constructed.
		/// </summary>
		public static eroju WithData(this eroju channel, dzieq<byte> data, exokn role)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			twkrl layer = new twkrl(channel, data);
			if (role == exokn.rtjkj)
			{
				layer.ayjjy();
			}
			return layer;
		}

		/// <summary>
		/// Only channel is checked for null; filter is handed to the ddkem wrapper as given.
		/// </summary>
		public static eroju jiuhb(this eroju channel, fvldy filter)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return new ddkem(channel, filter);
		}
	}

	internal static class ChangeCipherSpecHandlers
	{
		/// <summary>
		/// The returned delegate ignores its message argument. It writes one debug log entry and
		/// yields izmys.tyxkz applied to rlphg.trabs of dzieq&lt;byte&gt;.pklaw, so no payload is
		/// passed on.
		/// </summary>
		public static Func<mmylx<hutcq>, Task<mmylx<dzieq<byte>>>> CreateReceivedHandler(vujbm log)
		{
			if (log == null)
			{
				throw new ArgumentNullException("log");
			}
			return message =>
			{
				log.dzmko(Rebex.LogLevel.Debug, "TLS", "CipherSpec:ChangeCipherSpec was received.");
				return izmys.tyxkz<mmylx<dzieq<byte>>>(rlphg.trabs<dzieq<byte>>(dzieq<byte>.pklaw));
			};
		}

		/// <summary>
		/// Three checks run in order: a message with qmtpb set is rejected at once, then
		/// otyfh.jtlyg must equal drsad.bpqja, and finally dtqqu must equal wjbac.qmlmg. The
		/// context parameter is not read.
		/// </summary>
		public static bool IsChangeCipherSpec(mmylx<hutcq> message, eyypu context)
		{
			if (message.qmtpb)
			{
				return false;
			}
			if (message.otyfh.jtlyg != drsad.bpqja)
			{
				return false;
			}
			return message.otyfh.dtqqu == wjbac.qmlmg;
		}
	}

	/// <summary>
	/// Subclasses decide which message types fill the primary and secondary slots and how the peer
	/// certificate is derived from them. The base class tracks the role and the completed flag.
	/// </summary>
	internal abstract class HandshakeCompletion
	{
		public exokn EndPointRole
		{
			get
			{
				return this.endPointRole;
			}
			private set
			{
				this.endPointRole = value;
			}
		}

		/// <summary>
		/// Becomes false for good once Complete has run, even if the slots are filled again later.
		/// </summary>
		public bool IsReady
		{
			get
			{
				return !this.IsCompleted && this.PeerCertificate.xtkrj;
			}
		}

		public bool IsCompleted
		{
			get
			{
				return this.isCompleted;
			}
			private set
			{
				this.isCompleted = value;
			}
		}

		/// <summary>
		/// Clears only the two message slots and leaves IsCompleted untouched.
		/// </summary>
		public void Reset()
		{
			this.PrimaryMessage = deqwe<sbnsj>.pmvke;
			this.SecondaryMessage = deqwe<sbnsj>.pmvke;
		}

		/// <summary>
		/// CreateResult must run before Reset because it reads both slots. Reversing the order
		/// would leave it reading the cleared slots.
		/// </summary>
		public hcgfj Complete(reliu context)
		{
			hcgfj result = this.CreateResult(context);
			this.IsCompleted = true;
			this.Reset();
			return result;
		}

		/// <summary>
		/// Role aixxt gets the two-message variant and every other role gets
		/// SingleMessageCompletion, whose role is always rtjkj whatever was passed here.
		/// </summary>
		public static HandshakeCompletion Create(exokn role)
		{
			if (role == exokn.aixxt)
			{
				return new TwoMessageCompletion();
			}
			return new SingleMessageCompletion();
		}

		public abstract deqwe<fwocq> PeerCertificate { get; }

		public abstract void Process(sbnsj message);

		protected abstract hcgfj CreateResult(reliu context);

		/// <summary>
		/// A role value of 0 is rejected. The call to Reset gives both slots their starting value
		/// of pmvke.
		/// </summary>
		protected HandshakeCompletion(exokn endPointRole)
		{
			if (endPointRole == 0)
			{
				throw new ArgumentException("endPointRole");
			}
			this.EndPointRole = endPointRole;
			this.Reset();
		}

		public deqwe<sbnsj> PrimaryMessage
		{
			get
			{
				return this.primaryMessage;
			}
			set
			{
				this.primaryMessage = value;
			}
		}

		public deqwe<sbnsj> SecondaryMessage
		{
			get
			{
				return this.secondaryMessage;
			}
			set
			{
				this.secondaryMessage = value;
			}
		}

		private exokn endPointRole;

		private deqwe<sbnsj> primaryMessage;

		private deqwe<sbnsj> secondaryMessage;

		private bool isCompleted;
	}

	/// <summary>
	/// The primary slot holds the eprpw message and the secondary slot holds the jcxyg message. The
	/// peer certificate is taken from the secondary slot.
	/// </summary>
	internal class TwoMessageCompletion : HandshakeCompletion
	{
		public TwoMessageCompletion() : base(exokn.aixxt)
		{
		}

		public override deqwe<fwocq> PeerCertificate
		{
			get
			{
				if (!this.SecondaryMessage.xtkrj)
				{
					return deqwe<fwocq>.pmvke;
				}
				return this.SecondaryMessage.rfcmq().dtema();
			}
		}

		/// <summary>
		/// A message whose type byte equals 20 first clears both slots. For example, if an eprpw
		/// message was captured and a type-20 message then arrives, both slots revert to pmvke
		/// before that message is examined.
		/// </summary>
		public override void Process(sbnsj message)
		{
			wiesh messageType = message.wqnfw.oaakm;
			int finishedType = 20;
			if ((byte)messageType == finishedType)
			{
				this.Reset();
			}
			// The primary slot is filled only while gdtyz holds, so the first eprpw message since
			// the last reset is kept and later ones are ignored.
			if (message.wqnfw.oaakm == wiesh.eprpw)
			{
				if (this.PrimaryMessage.gdtyz)
				{
					this.PrimaryMessage = (deqwe<sbnsj>)message;
				}
				return;
			}
			if (message.wqnfw.oaakm != wiesh.jcxyg)
			{
				return;
			}
			// Likewise only the first jcxyg message is stored; once xtkrj holds, further ones are
			// dropped.
			if (!this.SecondaryMessage.xtkrj)
			{
				this.SecondaryMessage = (deqwe<sbnsj>)message;
			}
		}

		/// <summary>
		/// Enumerable.Last throws InvalidOperationException when context.mumey is empty. The last
		/// element's ikklv and oelkm are copied into a fresh array through qyepl.eknah and tqjbi.
		/// </summary>
		protected override hcgfj CreateResult(reliu context)
		{
			hutcq last = System.Linq.Enumerable.Last<hutcq>(context.mumey);
			byte[] bytes = qyepl.eknah<byte>(last.ikklv, last.oelkm).tqjbi();
			sbnsj message = this.SecondaryMessage.rfcmq();
			dzieq<byte> naguw = this.PrimaryMessage.rfcmq().naguw;
			// The result combines the role, the unwrapped peer certificate, naguw from the primary
			// message and the copied bytes, together with an alert value of pmvke and true.
			hcgfj result = new hcgfj(deqwe<khlec>.pmvke, new fngsc(this.EndPointRole, this.PeerCertificate.rfcmq(), naguw, bytes), true);
			// Only the secondary message is disposed here, and only after the result has been
			// built from it.
			message.Dispose();
			return result;
		}
	}

	/// <summary>
	/// Only the primary slot is used. The peer certificate is derived from its dtema value and
	/// mapped through dnatw.ymxeh with lmmig.gfzfc.
	/// </summary>
	internal class SingleMessageCompletion : HandshakeCompletion
	{
		public SingleMessageCompletion() : base(exokn.rtjkj)
		{
		}

		public override deqwe<fwocq> PeerCertificate
		{
			get
			{
				if (!this.PrimaryMessage.xtkrj)
				{
					return deqwe<fwocq>.pmvke;
				}
				deqwe<fwocq> certificate = this.PrimaryMessage.rfcmq().dtema();
				return dnatw.ymxeh<fwocq, fwocq>(certificate, lmmig.gfzfc);
			}
		}

		/// <summary>
		/// Shares the type-20 reset with the two-message variant. After that, only eprpw messages
		/// are considered, and the first one since the last reset is kept.
		/// </summary>
		public override void Process(sbnsj message)
		{
			wiesh messageType = message.wqnfw.oaakm;
			int finishedType = 20;
			if ((byte)messageType == finishedType)
			{
				this.Reset();
			}
			if (message.wqnfw.oaakm != wiesh.eprpw)
			{
				return;
			}
			if (this.PrimaryMessage.gdtyz)
			{
				this.PrimaryMessage = (deqwe<sbnsj>)message;
			}
		}

		/// <summary>
		/// Builds the same shape of result as the two-message variant, but naguw and the
		/// certificate both come from the primary message. That message is disposed after the
		/// result exists.
		/// </summary>
		protected override hcgfj CreateResult(reliu context)
		{
			hutcq last = System.Linq.Enumerable.Last<hutcq>(context.mumey);
			dzieq<byte> naguw = this.PrimaryMessage.rfcmq().naguw;
			byte[] bytes = qyepl.eknah<byte>(last.ikklv, last.oelkm).tqjbi();
			hcgfj result = new hcgfj(deqwe<khlec>.pmvke, new fngsc(this.EndPointRole, this.PeerCertificate.rfcmq(), naguw, bytes), true);
			this.PrimaryMessage.rfcmq().Dispose();
			return result;
		}
	}

	internal static class HandshakeCompletionHandlers
	{
		/// <summary>
		/// When the state is not ready, the original message is returned unchanged. When it becomes
		/// ready, the completion result replaces it. Both paths report zhqce.lpeqd, and the
		/// incoming status argument is ignored.
		/// </summary>
		public static Func<mmylx<sbnsj>, zhqce, eyypu, idwis<zhqce, mmylx<sbnsj>>> CreateMessageHandler(HandshakeCompletion state)
		{
			if (state == null)
			{
				throw new ArgumentNullException("state");
			}
			return (message, status, context) =>
			{
				if (!HandshakeCompletionHandlers.ProcessMessage(message.otyfh, state))
				{
					return ltdpr.ixvpb<mmylx<sbnsj>, zhqce>(zhqce.lpeqd, message);
				}
				return HandshakeCompletionHandlers.Complete<sbnsj>(state, context);
			};
		}

		/// <summary>
		/// Entries whose xjckx has wqhss set are skipped. Processing stops at the first message
		/// that makes the state ready. For example, in a batch of three where the second message
		/// completes the handshake, the third never reaches Process.
		/// </summary>
		public static Func<mmylx<mptrx>, zhqce, eyypu, idwis<zhqce, mmylx<mptrx>>> CreateBatchHandler(HandshakeCompletion state)
		{
			if (state == null)
			{
				throw new ArgumentNullException("state");
			}
			return (batch, status, context) =>
			{
				// The using block disposes the enumerator even when the loop returns early with
				// the completion result.
				using (dzieq<wuquk>.bim enumerator = batch.otyfh.xerdv.dmxzf())
				{
					while (enumerator.MoveNext())
					{
						wuquk current = enumerator.Current;
						sbnsj message = current.xjckx;
						if (message.wqhss)
						{
							continue;
						}
						if (HandshakeCompletionHandlers.ProcessMessage(message, state))
						{
							return HandshakeCompletionHandlers.Complete<mptrx>(state, context);
						}
					}
				}
				return ltdpr.ixvpb<mmylx<mptrx>, zhqce>(zhqce.lpeqd, batch);
			};
		}

		/// <summary>
		/// Once the state is completed, Process is no longer called, so messages arriving
		/// afterwards cannot refill the slots. Otherwise the message is processed and the state's
		/// readiness decides whether to complete.
		/// </summary>
		private static bool ProcessMessage(sbnsj message, HandshakeCompletion state)
		{
			if (state.IsCompleted)
			{
				return false;
			}
			state.Process(message);
			return state.IsReady;
		}

		private static idwis<zhqce, mmylx<TR>> Complete<TR>(HandshakeCompletion state, eyypu context)
		{
			// flsyr must be a reliu. If it is not, the as cast yields null and CreateResult throws
			// when it reads mumey.
			reliu handshakeContext = context.flsyr as reliu;
			hcgfj result = state.Complete(handshakeContext);
			mmylx<TR> output = rlphg.jhbhy<TR>(result);
			return ltdpr.ixvpb<mmylx<TR>, zhqce>(zhqce.lpeqd, output);
		}
	}
}
