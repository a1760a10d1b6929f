using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// What TlsSocket's classic core (bivtk) and task-based core (chuoh) share: the TLS 1.2, 1.1
	/// and 1.0 client (RFC 5246, 4346, 2246) over the transport. The record layer protects
	/// records with the first commit's record protection classes (MacCipherEncryptor/Decryptor for
	/// CBC + HMAC, ExplicitNonceAead* for AES-GCM, ImplicitNonceAead* for ChaCha20-Poly1305); the
	/// handshake runs on the bouqe messages: ECDHE, DHE or RSA key transport, the extended master
	/// secret (RFC 7627), session-id resumption through TlsSession, a client certificate when
	/// asked, secure renegotiation (RFC 5746) and close_notify.
	/// </summary>
	internal abstract partial class Tls12Core : hrrfj
	{
		private const int MaxFragment = 16384;

		private eroju channel;
		private TlsProtocol recordVersion = TlsProtocol.TLS10;
		private RecordProtection readProtection = RecordProtection.None;
		private RecordProtection writeProtection = RecordProtection.None;
		private RecordProtection pendingRead;
		private RecordProtection pendingWrite;
		private readonly MemoryStream handshakeData = new MemoryStream();
		private readonly Queue<byte[]> received = new Queue<byte[]>();
		private byte[] current;
		private int currentOffset;
		private bool changeCipherSpecReceived;
		private bool closeReceived;
		private bool secure;
		private bool remoteAlert;
		private bool closeSent;
		private byte[] finishedHash;

		private MemoryStream transcript;
		private TlsCipher cipher;
		private TlsSession session;
		private CertificateChain serverChain;
		private CertificateChain clientChain;
		private byte[] clientRandom;
		private byte[] serverRandom;
		private byte[] clientVerifyData;
		private byte[] serverVerifyData;
		private bool secureRenegotiation;

		protected Tls12Core(ISocket socket)
			: base(socket)
		{
		}

		/// <summary>
		/// The TlsSocket this core works for, handed to the certificate verifier and request handler.
		/// </summary>
		protected abstract TlsSocket Owner { get; }

		/// <summary>
		/// The channel the records go through: the transport, or a layer over it that first
		/// gives back bytes received already (the fallback from the TLS 1.3 core).
		/// </summary>
		protected eroju Channel
		{
			get { return channel ?? Transport; }
			set { channel = value; }
		}

		#region Protocol steps

		public override void wefdm()
		{
			izmys.rsvfq(WithLimit(knnvp()));
		}

		public override Task knnvp()
		{
			return NegotiateAsync(null);
		}

		public override void pjvam()
		{
			if (!secure)
				throw new InvalidOperationException("The connection is not secured.");
			if (!secureRenegotiation)
				throw new TlsException(qgcxo.HandshakeFailure, "The server does not support secure renegotiation.");
			izmys.rsvfq(WithLimit(NegotiateAsync(null)));
		}

		/// <summary>
		/// Sends close_notify and waits for the server's, unless SilentUnprotect is set; then the
		/// connection goes on unprotected.
		/// </summary>
		public override void pxohr()
		{
			if (!secure)
				return;

			if ((cymqm.Options & TlsOptions.SilentUnprotect) == 0)
			{
				izmys.rsvfq(WithLimit(UnprotectAsync()));
			}

			secure = false;
			readProtection = RecordProtection.None;
			writeProtection = RecordProtection.None;
		}

		private async Task<bool> UnprotectAsync()
		{
			await SendAlertAsync(cdlnx.Warning, qgcxo.CloseNotify).ConfigureAwait(false);
			var buffer = new byte[MaxFragment];
			while (!closeReceived)
			{
				if (await qupvo(new ArraySegment<byte>(buffer)).ConfigureAwait(false) == 0 && !closeReceived)
					throw new TlsException("The connection was closed by the server.");
			}
			return true;
		}

		private Task<T> WithLimit<T>(Task<T> task)
		{
			return augnb > 0 ? izmys.ihyjk(task, augnb) : task;
		}

		private Task<bool> WithLimit(Task task)
		{
			return WithLimit(task.ContinueWith(t => { t.GetAwaiter().GetResult(); return true; }, TaskContinuationOptions.ExecuteSynchronously));
		}

		#endregion

		#region State of the connection

		public override TlsSession mgtvg
		{
			get { return session; }
		}

		public override TlsCipher kdcsy
		{
			get { return secure ? cipher : null; }
		}

		public override CertificateChain aoymt
		{
			get { return serverChain; }
		}

		public override CertificateChain sxnxn
		{
			get { return clientChain; }
		}

		public override bool whwil
		{
			get { return secure; }
		}

		public override int Available
		{
			get
			{
				int available = current == null ? 0 : current.Length - currentOffset;
				foreach (byte[] data in received)
					available += data.Length;
				return available;
			}
		}

		/// <summary>
		/// "ReadStateCipher" and "WriteStateCipher" give the cipher transform of the record
		/// protection (none with AEAD suites).
		/// </summary>
		public override object smgmd(object arg)
		{
			switch (arg as string)
			{
				case "ReadStateCipher": return readProtection.Cipher;
				case "WriteStateCipher": return writeProtection.Cipher;
				default: return null;
			}
		}

		public override bool Poll(int microSeconds, SocketSelectMode mode)
		{
			if (mode == SocketSelectMode.SelectRead && Available > 0)
				return true;
			return base.Poll(microSeconds, mode);
		}

		#endregion

		#region Handshake

		/// <summary>
		/// Runs the client handshake: a first one, or a renegotiation when secured. A ClientHello
		/// sent already (the fallback from the TLS 1.3 core) is given as sentHello.
		/// </summary>
		protected async Task NegotiateAsync(byte[] sentHello)
		{
			TlsParameters parameters = cymqm;
			try
			{
				if (IsServer)
					await ServerHandshakeAsync(parameters, sentHello).ConfigureAwait(false);
				else
					await HandshakeAsync(parameters, sentHello).ConfigureAwait(false);
			}
			catch (TlsException error)
			{
				if (error.abwfo != null && !remoteAlert)
				{
					try
					{
						await SendAlertAsync(cdlnx.Fatal, (qgcxo)error.abwfo.Value.Description).ConfigureAwait(false);
					}
					catch (Exception)
					{
					}
				}
				throw;
			}
		}

		private async Task HandshakeAsync(TlsParameters parameters, byte[] sentHello)
		{
			transcript = new MemoryStream();
			bool renegotiating = secure;
			string serverName = zckgt ?? parameters.CommonName;
			TlsSession offered = renegotiating ? null : parameters.Session;
			byte[] offeredId = offered != null && offered.ID != null && offered.ID.Length > 0 && offered.MasterSecret != null ? offered.ID : null;

			wwhha hello;
			if (sentHello != null)
			{
				// Sent already: the channel after a fallback takes the first write as sent.
				hello = new wwhha(sentHello, 0, sentHello.Length);
				transcript.Write(sentHello, 0, sentHello.Length);
				await WriteRecordAsync(22, sentHello, 0, sentHello.Length).ConfigureAwait(false);
				offeredId = null;
			}
			else
			{
				hello = vtlna.ljkhd(parameters, true, offeredId, serverName, renegotiating, clientVerifyData);
				await SendHandshakeAsync(hello).ConfigureAwait(false);
			}
			clientRandom = hello.toobk;

			var serverHello = (oupss)await ReadMessageAsync(yfivb.plalh).ConfigureAwait(false);
			TlsProtocol protocol = serverHello.Protocol;
			if (protocol < TlsProtocol.TLS10 || protocol > vtlna.GetNewestVersion(parameters) || !parameters.IsEnabled((fwocq)protocol, protocol))
				throw new TlsException(qgcxo.ProtocolVersion, licmh.cubxy("Server is trying to use {0} protocol that is not enabled at the client.", TlsCipher.ulzxg(protocol)));

			TlsCipherSuite suite = TlsCipher.GetSuite(serverHello.SuiteId);
			if (suite == TlsCipherSuite.None || (parameters.AllowedSuites & suite) == 0)
				throw new TlsException(qgcxo.IllegalParameter, "The server chose a cipher suite that was not offered.");

			TlsCipher newCipher = TlsCipher.Create(suite, protocol);
			recordVersion = protocol;
			serverRandom = serverHello.Random;
			bool extendedMasterSecret = serverHello.tgkej(xfgef.ExtendedMasterSecret, true).pgxxk > 0;
			CheckRenegotiationInfo(serverHello, renegotiating);

			byte[] sessionId = serverHello.SessionId;
			bool resumed = offeredId != null && sessionId.Length > 0 && Equal(sessionId, offeredId);
			byte[] newMasterSecret;
			CertificateChain newServerChain;
			CertificateChain newClientChain = null;

			if (resumed)
			{
				newMasterSecret = offered.MasterSecret;
				newServerChain = offered.ServerCertificateChain;
				newClientChain = offered.ClientCertificateChain;
				SetPendingKeys(newCipher, newMasterSecret);
				await ReadFinishedAsync(newCipher, newMasterSecret).ConfigureAwait(false);
				await SendFinishedAsync(newCipher, newMasterSecret).ConfigureAwait(false);
			}
			else
			{
				newServerChain = ((srffc)await ReadMessageAsync(yfivb.zowzy).ConfigureAwait(false)).qaltj();
				VerifyServerChain(parameters, serverName, newServerChain, newCipher);

				pzmfv keyExchange = null;
				if (newCipher.KeyExchange != TlsKeyExchangeAlgorithm.RSA)
				{
					keyExchange = (pzmfv)await ReadMessageAsync(yfivb.onibj, newCipher).ConfigureAwait(false);
					VerifyKeyExchange(keyExchange, newServerChain, protocol);
				}

				bouqe message = await ReadMessageAsync(null).ConfigureAwait(false);
				jkpzi request = message as jkpzi;
				if (request != null)
					message = await ReadMessageAsync(null).ConfigureAwait(false);
				if (!(message is ohwqd))
					throw new TlsException(qgcxo.UnexpectedMessage, "Unexpected handshake message.");

				if (request != null)
				{
					newClientChain = parameters.CertificateRequestHandler.Request(Owner, request.CertificateAuthorities);
					if (newClientChain != null && newClientChain.LeafCertificate == null)
						newClientChain = null;
					await SendHandshakeAsync(new srffc(newClientChain, parameters)).ConfigureAwait(false);
				}

				byte[] preMasterSecret;
				await SendHandshakeAsync(CreateKeyExchange(newCipher, newServerChain, keyExchange, hello, out preMasterSecret)).ConfigureAwait(false);

				if (extendedMasterSecret)
				{
					newMasterSecret = unlza.rkxdf(newCipher.PrfHash, preMasterSecret, "extended master secret", TranscriptHash(newCipher), 48);
				}
				else
				{
					using (var deriver = new PreMasterSecretDeriver(preMasterSecret))
						newMasterSecret = deriver.DeriveMasterSecret(protocol, newCipher.PrfHash, Concat(clientRandom, serverRandom));
				}

				if (newClientChain != null && newClientChain.LeafCertificate.HasPrivateKey())
					await SendHandshakeAsync(CreateCertificateVerify(newClientChain.LeafCertificate, request, protocol)).ConfigureAwait(false);

				SetPendingKeys(newCipher, newMasterSecret);
				await SendFinishedAsync(newCipher, newMasterSecret).ConfigureAwait(false);
				await ReadFinishedAsync(newCipher, newMasterSecret).ConfigureAwait(false);
			}

			cipher = newCipher;
			serverChain = newServerChain;
			clientChain = newClientChain;
			if (resumed)
			{
				session = offered;
			}
			else
			{
				session = new TlsSession(sessionId, newMasterSecret, newServerChain, newClientChain);
				if (sessionId.Length > 0 && (parameters.Options & TlsOptions.DoNotCacheSessions) == 0)
					CacheSession(session);
			}
			secure = true;
			transcript = null;
		}

		/// <summary>
		/// RFC 5746: the server's renegotiation_info is empty at first and holds both verify
		/// data when renegotiating.
		/// </summary>
		private void CheckRenegotiationInfo(oupss serverHello, bool renegotiating)
		{
			dzieq<byte> info = serverHello.tgkej(xfgef.nkpsj, true);
			if (!renegotiating)
			{
				secureRenegotiation = info.pgxxk > 0;
				if (secureRenegotiation && (info.pgxxk != 3 || info[2] != 0))
					throw new TlsException(qgcxo.HandshakeFailure, "Invalid renegotiation info.");
				return;
			}

			byte[] expected = Concat(new byte[] { 0, (byte)(clientVerifyData.Length + serverVerifyData.Length + 1), (byte)(clientVerifyData.Length + serverVerifyData.Length) }, Concat(clientVerifyData, serverVerifyData));
			if (!Equal(info.dxivr(), expected))
				throw new TlsException(qgcxo.HandshakeFailure, "Invalid renegotiation info.");
		}

		private void VerifyServerChain(TlsParameters parameters, string serverName, CertificateChain chain, TlsCipher newCipher)
		{
			if (chain == null)
				throw new TlsException(qgcxo.HandshakeFailure, "The server sent no certificate.");
			if (chain.LeafCertificate.KeyAlgorithm != newCipher.Authentication)
				throw new TlsException(qgcxo.HandshakeFailure, "The server's certificate does not fit the cipher suite.");

			VerifyChain(parameters, serverName, chain, "Server");
		}

		/// <summary>
		/// Asks the certificate verifier about the peer's chain; a verdict other than Accept fails
		/// with its alert.
		/// </summary>
		private void VerifyChain(TlsParameters parameters, string serverName, CertificateChain chain, string peer)
		{
			TlsCertificateAcceptance acceptance = parameters.CertificateVerifier.Verify(Owner, serverName, chain);
			if (acceptance == TlsCertificateAcceptance.Accept)
				return;

			string message;
			switch (acceptance)
			{
				case TlsCertificateAcceptance.Bad: message = TlsMessages.CertificateBad; break;
				case TlsCertificateAcceptance.Revoked: message = TlsMessages.CertificateRevoked; break;
				case TlsCertificateAcceptance.Expired: message = TlsMessages.CertificateExpired; break;
				case TlsCertificateAcceptance.UnknownAuthority: message = TlsMessages.CertificateUnknownAuthority; break;
				case TlsCertificateAcceptance.Unsupported:
				case TlsCertificateAcceptance.UnsupportedSignatureAlgorithm: message = TlsMessages.CertificateUnsupported; break;
				default: message = TlsMessages.CertificateOtherProblem; break;
			}
			throw new TlsException((qgcxo)acceptance.tyvdj(), licmh.cubxy(message, peer));
		}

		/// <summary>
		/// Checks the server's signature over both randoms and the key exchange parameters.
		/// </summary>
		private void VerifyKeyExchange(pzmfv keyExchange, CertificateChain chain, TlsProtocol protocol)
		{
			byte[] signed = Concat(Concat(clientRandom, serverRandom), keyExchange.Parameters);
			Certificate leaf = chain.LeafCertificate;
			bool valid;
			if (protocol >= TlsProtocol.TLS12)
			{
				SignatureParameters signature = keyExchange.SignatureParameters ?? new SignatureParameters { HashAlgorithm = armpb.lcngy(keyExchange.HashAlgorithm.Value.ToString()) };
				valid = keyExchange.KeyAlgorithm == leaf.KeyAlgorithm && leaf.VerifyMessage(signed, keyExchange.Signature, signature);
			}
			else if (leaf.KeyAlgorithm == KeyAlgorithm.RSA)
			{
				// RSA signs the MD5 and SHA-1 hashes together, with PKCS #1 type 1 padding and
				// no DigestInfo.
				using (RSA rsa = leaf.X509.GetRSAPublicKey())
				{
					var engine = new Org.BouncyCastle.Crypto.Encodings.Pkcs1Encoding(new Org.BouncyCastle.Crypto.Engines.RsaEngine());
					engine.Init(false, Org.BouncyCastle.Security.DotNetUtilities.GetRsaPublicKey(rsa));
					try
					{
						valid = Equal(engine.ProcessBlock(keyExchange.Signature, 0, keyExchange.Signature.Length), Md5Sha1(signed));
					}
					catch (Org.BouncyCastle.Crypto.InvalidCipherTextException)
					{
						valid = false;
					}
				}
			}
			else
			{
				valid = leaf.VerifyMessage(signed, keyExchange.Signature, new SignatureParameters { HashAlgorithm = HashingAlgorithmId.SHA1 });
			}

			if (!valid)
				throw new TlsException(qgcxo.DecryptError, "The server's key exchange signature is not valid.");
		}

		/// <summary>
		/// Creates the ClientKeyExchange and the pre-master secret: an ECDH point or a DH value
		/// agreed with the server's, or a random secret encrypted with the server's RSA key.
		/// </summary>
		private jotyx CreateKeyExchange(TlsCipher newCipher, CertificateChain chain, pzmfv keyExchange, wwhha hello, out byte[] preMasterSecret)
		{
			if (newCipher.KeyExchange == TlsKeyExchangeAlgorithm.RSA)
			{
				preMasterSecret = new byte[48];
				gksxd.pxdob(preMasterSecret, 2, 46);
				preMasterSecret[0] = (byte)(hello.ProtocolVersion >> 8);
				preMasterSecret[1] = (byte)hello.ProtocolVersion;
				using (RSA rsa = chain.LeafCertificate.X509.GetRSAPublicKey())
					return new jotyx(rsa.Encrypt(preMasterSecret, RSAEncryptionPadding.Pkcs1), 2);
			}

			using (var key = new AsymmetricKeyAlgorithm())
			{
				if (newCipher.KeyExchange == TlsKeyExchangeAlgorithm.ECDHE)
				{
					string curve;
					switch ((hyeyu)keyExchange.NamedCurve)
					{
						case hyeyu.owcaa: curve = "nistp256"; break;
						case hyeyu.dhpqj: curve = "nistp384"; break;
						case hyeyu.lkeoh: curve = "nistp521"; break;
						case hyeyu.ceivw: curve = "curve25519"; break;
						default: throw new TlsException(qgcxo.IllegalParameter, "The server chose a curve that was not offered.");
					}
					key.ojqvp(AsymmetricKeyAlgorithmId.ECDH, curve, 0);
				}
				else
				{
					key.ImportKey(new DiffieHellmanParameters { P = keyExchange.Prime, G = keyExchange.Generator });
				}

				try
				{
					preMasterSecret = key.zkwhf(keyExchange.PublicValue);
				}
				catch (CryptographicException error)
				{
					throw new TlsException(qgcxo.IllegalParameter, error);
				}
				return new jotyx(key.pupwm(), newCipher.KeyExchange == TlsKeyExchangeAlgorithm.ECDHE ? 1 : 2);
			}
		}

		/// <summary>
		/// Signs the handshake messages with the client certificate's key (TLS 1.2: with a hash
		/// the server asked for).
		/// </summary>
		private onyqc CreateCertificateVerify(Certificate leaf, jkpzi request, TlsProtocol protocol)
		{
			byte[] messages = transcript.ToArray();
			KeyAlgorithm keyAlgorithm = leaf.KeyAlgorithm;
			if (protocol < TlsProtocol.TLS12)
			{
				if (keyAlgorithm == KeyAlgorithm.RSA)
				{
					// MD5 and SHA-1 together, PKCS #1 type 1 padding, no DigestInfo
					using (RSA rsa = leaf.X509.GetRSAPrivateKey())
					{
						var engine = new Org.BouncyCastle.Crypto.Encodings.Pkcs1Encoding(new Org.BouncyCastle.Crypto.Engines.RsaBlindedEngine());
						engine.Init(true, Org.BouncyCastle.Security.DotNetUtilities.GetRsaKeyPair(rsa).Private);
						byte[] digest = Md5Sha1(messages);
						return new onyqc(SignatureHashAlgorithm.MD5SHA1, keyAlgorithm, engine.ProcessBlock(digest, 0, digest.Length), protocol);
					}
				}
				return new onyqc(SignatureHashAlgorithm.SHA1, keyAlgorithm, leaf.SignMessage(messages, new SignatureParameters { HashAlgorithm = HashingAlgorithmId.SHA1 }), protocol);
			}

			SignatureHashAlgorithm hash = bouqe.ylqqa(request.SignatureAlgorithms, keyAlgorithm, (SignatureHashAlgorithm)(-1));
			if (hash == SignatureHashAlgorithm.Unsupported)
				throw new TlsException(qgcxo.HandshakeFailure, "The server accepts no signature algorithm of the client certificate.");
			return new onyqc(hash, keyAlgorithm, leaf.SignMessage(messages, new SignatureParameters { HashAlgorithm = armpb.lcngy(hash.ToString()) }), protocol);
		}

		/// <summary>
		/// Derives the keys (RFC 5246 6.3) and creates the record protection that
		/// ChangeCipherSpec turns on.
		/// </summary>
		private void SetPendingKeys(TlsCipher newCipher, byte[] secret)
		{
			int macKeySize = newCipher.MacSize;
			int keySize = newCipher.KeySize / 8;
			int ivSize = newCipher.IvSize;
			byte[] block = unlza.rkxdf(newCipher.PrfHash, secret, "key expansion", Concat(serverRandom, clientRandom), 2 * (macKeySize + keySize + ivSize));
			byte[] clientMac = Slice(block, 0, macKeySize);
			byte[] serverMac = Slice(block, macKeySize, macKeySize);
			byte[] clientKey = Slice(block, 2 * macKeySize, keySize);
			byte[] serverKey = Slice(block, 2 * macKeySize + keySize, keySize);
			byte[] clientIv = Slice(block, 2 * (macKeySize + keySize), ivSize);
			byte[] serverIv = Slice(block, 2 * (macKeySize + keySize) + ivSize, ivSize);

			pendingWrite = IsServer ? CreateProtection(newCipher, serverMac, serverKey, serverIv, true) : CreateProtection(newCipher, clientMac, clientKey, clientIv, true);
			pendingRead = IsServer ? CreateProtection(newCipher, clientMac, clientKey, clientIv, false) : CreateProtection(newCipher, serverMac, serverKey, serverIv, false);
		}

		private static RecordProtection CreateProtection(TlsCipher newCipher, byte[] macKey, byte[] key, byte[] iv, bool encrypt)
		{
			if (newCipher.CipherMode == TlsBulkCipherMode.AEAD)
			{
				if (newCipher.Cipher == TlsBulkCipherAlgorithm.Chacha20Poly1305)
				{
					var chacha = new lmjgk(key);
					return encrypt ? (RecordProtection)new ImplicitNonceAeadEncryptor(chacha, iv) : new ImplicitNonceAeadDecryptor(chacha, iv);
				}
				return encrypt ? (RecordProtection)new ExplicitNonceAeadEncryptor(ajcbg.ggrra(key, 16, 16), iv) : new ExplicitNonceAeadDecryptor(ajcbg.nfdxe(key, 16, 16), iv);
			}

			SymmetricAlgorithm algorithm = newCipher.Cipher == TlsBulkCipherAlgorithm.TripleDES ? (SymmetricAlgorithm)TripleDES.Create() : Aes.Create();
			algorithm.Mode = CipherMode.CBC;
			algorithm.Padding = PaddingMode.None;
			algorithm.Key = key;
			algorithm.IV = iv.Length > 0 ? iv : new byte[algorithm.BlockSize / 8];
			ICryptoTransform transform = encrypt ? algorithm.CreateEncryptor() : algorithm.CreateDecryptor();

			var hmac = new HashingAlgorithm(newCipher.Mac == TlsMacAlgorithm.SHA1 ? HashingAlgorithmId.SHA1 : newCipher.Mac == TlsMacAlgorithm.SHA256 ? HashingAlgorithmId.SHA256 : HashingAlgorithmId.SHA384);
			hmac.KeyMode = HashingAlgorithmKeyMode.HMAC;
			hmac.SetKey(macKey);
			return encrypt
				? (RecordProtection)new MacCipherEncryptor(hmac.CreateTransform(), transform, true, newCipher.Protocol)
				: new MacCipherDecryptor(hmac.CreateTransform(), transform, true, newCipher.Protocol);
		}

		private async Task SendFinishedAsync(TlsCipher newCipher, byte[] secret)
		{
			await WriteRecordAsync(20, new byte[] { 1 }, 0, 1).ConfigureAwait(false);
			writeProtection = pendingWrite;
			byte[] verifyData = unlza.rkxdf(newCipher.PrfHash, secret, IsServer ? "server finished" : "client finished", TranscriptHash(newCipher), 12);
			await SendHandshakeAsync(new hzbxl(verifyData)).ConfigureAwait(false);
			if (IsServer)
				serverVerifyData = verifyData;
			else
				clientVerifyData = verifyData;
		}

		private async Task ReadFinishedAsync(TlsCipher newCipher, byte[] secret)
		{
			var finished = (hzbxl)await ReadMessageAsync(yfivb.djwse, newCipher).ConfigureAwait(false);
			byte[] expected = unlza.rkxdf(newCipher.PrfHash, secret, IsServer ? "client finished" : "server finished", finishedHash, 12);
			if (!changeCipherSpecReceived || !Equal(finished.VerifyData, expected))
				throw new TlsException(qgcxo.DecryptError, "The peer's Finished message is not valid.");
			changeCipherSpecReceived = false;
			if (IsServer)
				clientVerifyData = expected;
			else
				serverVerifyData = expected;
		}

		/// <summary>
		/// The hash of the handshake messages so far: the PRF hash from TLS 1.2 on, MD5 and
		/// SHA-1 together before.
		/// </summary>
		private byte[] TranscriptHash(TlsCipher newCipher)
		{
			byte[] messages = transcript.ToArray();
			if (newCipher.Protocol < TlsProtocol.TLS12)
				return Md5Sha1(messages);
			return HashingAlgorithm.ComputeHash(armpb.lcngy(newCipher.PrfHash.ToString()), messages);
		}

		private async Task SendHandshakeAsync(bouqe message)
		{
			byte[] data = message.pchgr();
			transcript.Write(data, 0, data.Length);
			await WriteRecordAsync(22, data, 0, data.Length).ConfigureAwait(false);
		}

		/// <summary>
		/// Reads the next handshake message, of the expected type unless null; a HelloRequest
		/// while renegotiating is skipped.
		/// </summary>
		private async Task<bouqe> ReadMessageAsync(yfivb? expected, TlsCipher newCipher = null)
		{
			while (true)
			{
				byte[] pending = handshakeData.ToArray();
				if (pending.Length >= 4)
				{
					int length = 4 + ((pending[1] << 16) | (pending[2] << 8) | pending[3]);
					if (pending.Length >= length)
					{
						handshakeData.SetLength(0);
						handshakeData.Write(pending, length, pending.Length - length);
						if ((yfivb)pending[0] == yfivb.ywlyw)
							continue;

						if (expected.HasValue && (yfivb)pending[0] != expected.Value)
							throw new TlsException(qgcxo.UnexpectedMessage, licmh.cubxy("Unexpected handshake message {0}.", pending[0]));

						// The server's Finished is checked against the messages before it.
						if ((yfivb)pending[0] == yfivb.djwse)
							finishedHash = TranscriptHash(newCipher);
						bouqe message = bouqe.trnhh(pending, 0, length, recordVersion, newCipher);
						if (message == null)
							throw new TlsException(qgcxo.UnexpectedMessage, licmh.cubxy("Unexpected handshake message {0}.", pending[0]));
						transcript.Write(pending, 0, length);
						return message;
					}
				}

				int type = await ReadRecordAsync(true).ConfigureAwait(false);
				if (type < 0)
					throw new TlsException("The connection was closed by the server.");
			}
		}

		#endregion

		#region Record layer

		/// <summary>
		/// Reads and unprotects one record. Handshake data goes to handshakeData, application
		/// data to the received queue; ChangeCipherSpec turns the pending read protection on; an
		/// alert from the server ends the connection (close_notify) or fails with its
		/// description. Returns the content type, or -1 at the end of the stream.
		/// </summary>
		private async Task<int> ReadRecordAsync(bool handshaking)
		{
			var header = new byte[5];
			if (!await ReadExactAsync(header, 0, 5).ConfigureAwait(false))
				return -1;

			int length = (header[3] << 8) | header[4];
			if (length > MaxFragment + 2048)
				throw new TlsException(qgcxo.RecordOverflow, "The record is too long.");
			var record = new byte[5 + length];
			header.CopyTo(record, 0);
			if (!await ReadExactAsync(record, 5, length).ConfigureAwait(false))
				throw new TlsException("The connection was closed by the server.");

			int end = readProtection.ProcessRecord(record, record.Length);
			int type = record[0];
			switch (type)
			{
				case 20:
					if (pendingRead == null)
						throw new TlsException(qgcxo.UnexpectedMessage, "Unexpected ChangeCipherSpec.");
					readProtection = pendingRead;
					pendingRead = null;
					changeCipherSpecReceived = true;
					break;
				case 21:
					if (record[6] == (byte)qgcxo.CloseNotify)
					{
						closeReceived = true;
						if (handshaking)
							throw new TlsException("The connection was closed by the server.");
						break;
					}
					// A warning is let pass, except no_renegotiation (100) in answer to ours.
					if (record[5] == (byte)cdlnx.Warning && !(handshaking && record[6] == 100))
						break;
					remoteAlert = true;
					throw new TlsException(cdlnx.Fatal, (qgcxo)record[6], licmh.cubxy("Fatal error '{0}' has been reported by the remote connection end.", lokxk.obhrc((jlldc)record[6])), null);
				case 22:
					handshakeData.Write(record, 5, end - 5);
					break;
				case 23:
					if (end > 5)
						received.Enqueue(Slice(record, 5, end - 5));
					break;
				default:
					throw new TlsException(qgcxo.UnexpectedMessage, "Unexpected record type.");
			}
			return type;
		}

		private async Task<bool> ReadExactAsync(byte[] buffer, int offset, int count)
		{
			while (count > 0)
			{
				int n = await Channel.cfpiw(new ArraySegment<byte>(buffer, offset, count)).ConfigureAwait(false);
				if (n <= 0)
					return false;
				offset += n;
				count -= n;
			}
			return true;
		}

		/// <summary>
		/// Sends the data in records of up to 16 kB, protected as the write state says.
		/// </summary>
		private async Task WriteRecordAsync(byte type, byte[] data, int offset, int count)
		{
			do
			{
				int size = Math.Min(count, MaxFragment);
				// room for the explicit IV or nonce, the MAC or tag and the padding
				var record = new byte[5 + size + 512];
				record[0] = type;
				record[1] = (byte)((int)recordVersion >> 8);
				record[2] = (byte)recordVersion;
				record[3] = (byte)(size >> 8);
				record[4] = (byte)size;
				Array.Copy(data, offset, record, 5, size);
				int length = writeProtection.ProcessRecord(record, 5 + size);
				await Channel.yvkux(new ArraySegment<byte>(record, 0, length)).ConfigureAwait(false);
				offset += size;
				count -= size;
			}
			while (count > 0);
		}

		private Task SendAlertAsync(cdlnx level, qgcxo description)
		{
			return WriteRecordAsync(21, new byte[] { (byte)level, (byte)description }, 0, 2);
		}

		public override async Task<int> hewyh(ArraySegment<byte> buffer)
		{
			if (!secure)
				return await base.hewyh(buffer).ConfigureAwait(false);
			await WriteRecordAsync(23, buffer.Array, buffer.Offset, buffer.Count).ConfigureAwait(false);
			return buffer.Count;
		}

		public override async Task<int> qupvo(ArraySegment<byte> buffer)
		{
			if (!secure && current == null)
				return await base.qupvo(buffer).ConfigureAwait(false);

			while (current == null)
			{
				if (received.Count > 0)
				{
					current = received.Dequeue();
					currentOffset = 0;
					break;
				}
				if (closeReceived || await ReadRecordAsync(false).ConfigureAwait(false) < 0)
					return 0;
				// A HelloRequest from the server is not answered; the client renegotiates when asked to.
				// A server answers a ClientHello: the client renegotiates.
				if (IsServer && handshakeData.Length > 0)
					await NegotiateAsync(null).ConfigureAwait(false);
				else
					handshakeData.SetLength(0);
			}

			int n = Math.Min(buffer.Count, current.Length - currentOffset);
			Array.Copy(current, currentOffset, buffer.Array, buffer.Offset, n);
			currentOffset += n;
			if (currentOffset == current.Length)
				current = null;
			return n;
		}

		#endregion

		#region Close

		public override void Shutdown(SocketShutdown how)
		{
			if (how != SocketShutdown.Receive)
				SendCloseNotify();
			base.Shutdown(how);
		}

		public override void Close()
		{
			SendCloseNotify();
			base.Close();
		}

		/// <summary>
		/// Sends close_notify once, unless SilentClose is set.
		/// </summary>
		private void SendCloseNotify()
		{
			if (!secure || closeSent || (cymqm.Options & TlsOptions.SilentClose) != 0)
				return;

			closeSent = true;
			try
			{
				izmys.rsvfq(WithLimit(SendAlertAsync(cdlnx.Warning, qgcxo.CloseNotify)));
			}
			catch (Exception)
			{
			}
		}

		#endregion

		private static byte[] Md5Sha1(byte[] data)
		{
			return Concat(MD5.HashData(data), SHA1.HashData(data));
		}

		private static byte[] Concat(byte[] a, byte[] b)
		{
			var result = new byte[a.Length + b.Length];
			a.CopyTo(result, 0);
			b.CopyTo(result, a.Length);
			return result;
		}

		private static byte[] Slice(byte[] data, int offset, int count)
		{
			var result = new byte[count];
			Array.Copy(data, offset, result, 0, count);
			return result;
		}

		private static bool Equal(byte[] a, byte[] b)
		{
			return a.Length == b.Length && CryptographicOperations.FixedTimeEquals(a, b);
		}
	}
}
