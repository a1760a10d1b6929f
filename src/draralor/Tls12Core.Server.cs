using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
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
	/// The server side of the TLS 1.2, 1.1 and 1.0 core (TlsParameters.Entity = Server): it answers
	/// the ClientHello with the newest common version and the first suite of its own preference
	/// that the client offers and a chain of TlsParameters.hsgnh can serve, sends its certificate,
	/// the signed ECDHE or DHE parameters and a CertificateRequest when its CertificatePolicy asks
	/// for a client certificate, then takes the client's key exchange, CertificateVerify and
	/// Finished. A session id of the TlsSession cache is resumed; RFC 5746 renegotiation info and
	/// the extended master secret (RFC 7627) are answered when the client offers them.
	/// </summary>
	internal abstract partial class Tls12Core
	{
		private static readonly TlsProtocol[] ServerVersions = new TlsProtocol[] { TlsProtocol.TLS12, TlsProtocol.TLS11, TlsProtocol.TLS10 };

		private bool IsServer
		{
			get { return cymqm.Entity == TlsConnectionEnd.Server; }
		}

		/// <summary>
		/// Runs the server handshake: a first one, or a renegotiation when secured. A ClientHello
		/// read already (the fallback from the TLS 1.3 core) is given as receivedHello.
		/// </summary>
		private async Task ServerHandshakeAsync(TlsParameters parameters, byte[] receivedHello)
		{
			transcript = new MemoryStream();
			bool renegotiating = secure;
			// A renegotiation the server starts asks the client for a ClientHello (HelloRequest,
			// which is not part of the transcript); one the client starts has sent it already.
			if (renegotiating && handshakeData.Length == 0)
			{
				byte[] request = new jhfrd().pchgr();
				await WriteRecordAsync(22, request, 0, request.Length).ConfigureAwait(false);
			}

			wwhha hello;
			if (receivedHello != null)
			{
				hello = new wwhha(receivedHello, 0, receivedHello.Length);
				transcript.Write(receivedHello, 0, receivedHello.Length);
			}
			else
			{
				hello = (wwhha)await ReadMessageAsync(yfivb.fzgze).ConfigureAwait(false);
			}
			clientRandom = hello.toobk;

			TlsProtocol protocol = Array.Find(ServerVersions, version => (int)version <= hello.ProtocolVersion && parameters.IsEnabled((fwocq)version, version));
			if (protocol == TlsProtocol.None)
				throw new TlsException(qgcxo.ProtocolVersion, "Client is trying to use a version of TLS/SSL protocol that is not enabled at the server.");
			recordVersion = protocol;
			byte[] renegotiationInfo = CheckClientRenegotiationInfo(hello, renegotiating);

			hyeyu curve = ChooseCurve(hello, parameters);
			CertificateChain newServerChain = null;
			TlsCipher newCipher = null;
			Dictionary<TlsCipherSuite, TlsCipherSuiteId> offered = hello.GetSuites();
			foreach (TlsCipherSuite suite in TlsCipher.IntersectSuites(parameters.AllowedSuites, parameters.GetPreferredSuites()))
			{
				TlsCipher candidate = TlsCipher.Create(suite, protocol);
				// AEAD and the SHA-256/384 MACs came with TLS 1.2.
				if (!offered.ContainsKey(suite) || (protocol < TlsProtocol.TLS12 && candidate.Mac != TlsMacAlgorithm.SHA1) || (candidate.KeyExchange == TlsKeyExchangeAlgorithm.ECDHE && curve == hyeyu.zwjbg))
					continue;
				newServerChain = Array.Find(parameters.hsgnh.dxivr(), chain => chain != null && chain.LeafCertificate != null && chain.LeafCertificate.HasPrivateKey() && chain.LeafCertificate.KeyAlgorithm == candidate.Authentication);
				if (newServerChain != null)
				{
					newCipher = candidate;
					break;
				}
			}
			if (newCipher == null)
				throw new TlsException(qgcxo.HandshakeFailure, "The client offers no cipher suite the server can use.");

			bool extendedMasterSecret = hello.tgkej((xfgef)23, true).pgxxk > 0;
			bool cacheSessions = (parameters.Options & TlsOptions.DoNotCacheSessions) == 0;
			TlsSession resumed = !renegotiating && cacheSessions && hello.qsdfq.Length > 0 ? TlsSession.Get(TlsSession.GetID(hello.qsdfq)) : null;
			byte[] sessionId = resumed != null ? resumed.ID : new byte[cacheSessions ? 32 : 0];
			if (resumed == null)
				gksxd.pxdob(sessionId, 0, sessionId.Length);

			var extensions = new MemoryStream();
			if (secureRenegotiation)
				WriteExtension(extensions, xfgef.nkpsj, renegotiationInfo);
			if (extendedMasterSecret)
				WriteExtension(extensions, (xfgef)23, new byte[0]);
			if (newCipher.KeyExchange == TlsKeyExchangeAlgorithm.ECDHE && hello.tgkej(xfgef.pupzx, true).pgxxk > 0)
				WriteExtension(extensions, xfgef.pupzx, new byte[] { 1, 0 });

			serverRandom = new byte[32];
			gksxd.pxdob(serverRandom, 0, 32);
			await SendHandshakeAsync(new oupss(protocol, serverRandom, sessionId, newCipher.SuiteId, extensions.ToArray())).ConfigureAwait(false);

			byte[] newMasterSecret;
			CertificateChain newClientChain = null;
			if (resumed != null)
			{
				newMasterSecret = resumed.MasterSecret;
				newServerChain = resumed.ServerCertificateChain;
				newClientChain = resumed.ClientCertificateChain;
				SetPendingKeys(newCipher, newMasterSecret);
				await SendFinishedAsync(newCipher, newMasterSecret).ConfigureAwait(false);
				await ReadFinishedAsync(newCipher, newMasterSecret).ConfigureAwait(false);
			}
			else
			{
				await SendHandshakeAsync(new srffc(newServerChain, parameters)).ConfigureAwait(false);

				using (var key = new AsymmetricKeyAlgorithm())
				{
					if (newCipher.KeyExchange != TlsKeyExchangeAlgorithm.RSA)
						await SendHandshakeAsync(CreateServerKeyExchange(key, newCipher, curve, newServerChain.LeafCertificate, hello)).ConfigureAwait(false);

					bool request = parameters.CertificatePolicy != TlsCertificatePolicy.NoClientCertificate;
					if (request)
						await SendHandshakeAsync(new jkpzi(parameters.AcceptableAuthorities ?? new DistinguishedName[0], protocol)).ConfigureAwait(false);
					await SendHandshakeAsync(new ohwqd()).ConfigureAwait(false);

					if (request)
					{
						newClientChain = ((srffc)await ReadMessageAsync(yfivb.zowzy).ConfigureAwait(false)).qaltj();
						if (newClientChain == null && parameters.CertificatePolicy == TlsCertificatePolicy.RequireClientCertificate)
							throw new TlsException(qgcxo.HandshakeFailure, "The client sent no certificate.");
						if (newClientChain != null)
							VerifyChain(parameters, null, newClientChain, "Client");
					}

					var keyExchange = (jotyx)await ReadMessageAsync(yfivb.qfedr).ConfigureAwait(false);
					byte[] preMasterSecret = AgreePreMasterSecret(key, newCipher, newServerChain.LeafCertificate, keyExchange.Data, hello);
					if (extendedMasterSecret)
					{
						newMasterSecret = unlza.rkxdf(newCipher.PrfHash, preMasterSecret, "extended master secret", TranscriptHash(newCipher), 48);
					}
					else
					{
						using (var deriver = new PreMasterSecretDeriver(preMasterSecret))
							newMasterSecret = deriver.DeriveMasterSecret(protocol, newCipher.PrfHash, Concat(clientRandom, serverRandom));
					}
				}

				if (newClientChain != null)
				{
					byte[] messages = transcript.ToArray();
					var verify = (onyqc)await ReadMessageAsync(yfivb.iyyqv).ConfigureAwait(false);
					if (!VerifySignature(newClientChain.LeafCertificate, messages, verify.Signature, verify.HashAlgorithm, protocol))
						throw new TlsException(qgcxo.DecryptError, "The client's CertificateVerify signature is not valid.");
				}

				SetPendingKeys(newCipher, newMasterSecret);
				await ReadFinishedAsync(newCipher, newMasterSecret).ConfigureAwait(false);
				await SendFinishedAsync(newCipher, newMasterSecret).ConfigureAwait(false);
			}

			cipher = newCipher;
			serverChain = newServerChain;
			clientChain = newClientChain;
			session = resumed ?? new TlsSession(sessionId, newMasterSecret, newServerChain, newClientChain);
			if (resumed == null && sessionId.Length > 0)
				CacheSession(session);
			secure = true;
			transcript = null;
		}

		/// <summary>
		/// Adds the session to the TlsSession cache, unless the other end of a connection in this
		/// process has added it under the same id already.
		/// </summary>
		private static void CacheSession(TlsSession newSession)
		{
			lock (TlsSession.SyncRoot)
			{
				if (!TlsSession.Contains(newSession.Id))
					TlsSession.Add(newSession.Id, newSession);
			}
		}

		/// <summary>
		/// RFC 5746: the client announces secure renegotiation with the SCSV or an empty
		/// renegotiation_info, and sends its last verify data when renegotiating. Returns the
		/// server's renegotiation_info.
		/// </summary>
		private byte[] CheckClientRenegotiationInfo(wwhha hello, bool renegotiating)
		{
			dzieq<byte> info = hello.tgkej(xfgef.nkpsj);
			if (!renegotiating)
			{
				secureRenegotiation = hello.AnnouncesSecureRenegotiation || info.pgxxk > 0;
				if (info.pgxxk > 0 && (info.pgxxk != 1 || info[0] != 0))
					throw new TlsException(qgcxo.HandshakeFailure, "Invalid renegotiation info.");
				return new byte[1];
			}

			if (!secureRenegotiation || !Equal(info.dxivr(), Concat(new byte[] { (byte)clientVerifyData.Length }, clientVerifyData)))
				throw new TlsException(qgcxo.HandshakeFailure, "Invalid renegotiation info.");
			return Concat(new byte[] { (byte)(clientVerifyData.Length + serverVerifyData.Length) }, Concat(clientVerifyData, serverVerifyData));
		}

		/// <summary>
		/// The first curve of the client's supported groups that ECDHE can use here and the
		/// parameters enable; secp256r1 when the client names none; zwjbg when none fits.
		/// </summary>
		private static hyeyu ChooseCurve(wwhha hello, TlsParameters parameters)
		{
			dzieq<byte> groups = hello.tgkej((xfgef)10);
			if (groups.pgxxk < 2)
				return hyeyu.owcaa;
			hyeyu[] enabled = parameters.mnvrv();
			for (int i = 2; i + 1 < groups.pgxxk; i += 2)
			{
				var group = (hyeyu)((groups[i] << 8) | groups[i + 1]);
				if (CurveName(group) != null && Array.IndexOf(enabled, group) >= 0)
					return group;
			}
			return hyeyu.zwjbg;
		}

		private static string CurveName(hyeyu curve)
		{
			switch (curve)
			{
				case hyeyu.owcaa: return "nistp256";
				case hyeyu.dhpqj: return "nistp384";
				case hyeyu.lkeoh: return "nistp521";
				case hyeyu.ceivw: return "curve25519";
				default: return null;
			}
		}

		/// <summary>
		/// Creates the server's ephemeral key (ECDH on the curve, or the 2048-bit group of RFC 3526)
		/// and the ServerKeyExchange that signs it over both randoms.
		/// </summary>
		private pzmfv CreateServerKeyExchange(AsymmetricKeyAlgorithm key, TlsCipher newCipher, hyeyu curve, Certificate leaf, wwhha hello)
		{
			var data = new MemoryStream();
			if (newCipher.KeyExchange == TlsKeyExchangeAlgorithm.ECDHE)
			{
				key.ojqvp(AsymmetricKeyAlgorithmId.ECDH, CurveName(curve), 0);
				byte[] point = key.pupwm();
				data.Write(new byte[] { 3, (byte)((int)curve >> 8), (byte)curve, (byte)point.Length }, 0, 4);
				data.Write(point, 0, point.Length);
			}
			else
			{
				DiffieHellmanParameters group = AsymmetricKeyAlgorithm.wenuu(14);
				key.ImportKey(group);
				foreach (byte[] value in new byte[][] { group.P, group.G, key.pupwm() })
				{
					data.Write(new byte[] { (byte)(value.Length >> 8), (byte)value.Length }, 0, 2);
					data.Write(value, 0, value.Length);
				}
			}

			byte[] parameters = data.ToArray();
			byte[] signed = Concat(Concat(clientRandom, serverRandom), parameters);
			KeyAlgorithm keyAlgorithm = leaf.KeyAlgorithm;
			if (newCipher.Protocol < TlsProtocol.TLS12)
				return new pzmfv(parameters, null, keyAlgorithm, Sign(leaf, signed, SignatureHashAlgorithm.MD5SHA1));

			SignatureHashAlgorithm hash = bouqe.ylqqa(hello.oiknh(), keyAlgorithm, (SignatureHashAlgorithm)(-1));
			if (hash == SignatureHashAlgorithm.Unsupported)
				throw new TlsException(qgcxo.HandshakeFailure, "The client accepts no signature algorithm of the server certificate.");
			return new pzmfv(parameters, hash, keyAlgorithm, Sign(leaf, signed, hash));
		}

		/// <summary>
		/// Agrees the pre-master secret with the client's ECDH point or DH value (after their
		/// length), or decrypts the RSA-encrypted one; a malformed one gives a random secret, so
		/// the client learns nothing before Finished (RFC 5246 7.4.7.1).
		/// </summary>
		private static byte[] AgreePreMasterSecret(AsymmetricKeyAlgorithm key, TlsCipher newCipher, Certificate leaf, byte[] data, wwhha hello)
		{
			int lengthSize = newCipher.KeyExchange == TlsKeyExchangeAlgorithm.ECDHE ? 1 : 2;
			int length = lengthSize == 1 ? data[0] : (data[0] << 8) | data[1];
			if (data.Length != lengthSize + length)
				throw new TlsException(qgcxo.DecodeError, licmh.cubxy("Invalid {0} message.", "ClientKeyExchange"));
			byte[] value = Slice(data, lengthSize, length);

			if (newCipher.KeyExchange != TlsKeyExchangeAlgorithm.RSA)
			{
				try
				{
					return key.zkwhf(value);
				}
				catch (CryptographicException error)
				{
					throw new TlsException(qgcxo.IllegalParameter, error);
				}
			}

			var preMasterSecret = new byte[48];
			gksxd.pxdob(preMasterSecret, 0, 48);
			try
			{
				using (RSA rsa = leaf.X509.GetRSAPrivateKey())
				{
					byte[] decrypted = rsa.Decrypt(value, RSAEncryptionPadding.Pkcs1);
					if (decrypted.Length == 48)
						preMasterSecret = decrypted;
				}
			}
			catch (CryptographicException)
			{
			}
			preMasterSecret[0] = (byte)(hello.ProtocolVersion >> 8);
			preMasterSecret[1] = (byte)hello.ProtocolVersion;
			return preMasterSecret;
		}

		/// <summary>
		/// Signs with the certificate's key; MD5SHA1 is the RSA signature of TLS 1.0 and 1.1 (both
		/// hashes with PKCS #1 type 1 padding and no DigestInfo), or SHA-1 for other keys.
		/// </summary>
		private static byte[] Sign(Certificate leaf, byte[] message, SignatureHashAlgorithm hash)
		{
			if (hash != SignatureHashAlgorithm.MD5SHA1)
				return leaf.SignMessage(message, new SignatureParameters { HashAlgorithm = armpb.lcngy(hash.ToString()) });
			if (leaf.KeyAlgorithm != KeyAlgorithm.RSA)
				return leaf.SignMessage(message, new SignatureParameters { HashAlgorithm = HashingAlgorithmId.SHA1 });

			using (RSA rsa = leaf.X509.GetRSAPrivateKey())
			{
				RSAParameters key = rsa.ExportParameters(true);
				byte[] block = Md5Sha1Block(message, key.Modulus.Length);
				return ToBytes(BigInteger.ModPow(new BigInteger(block, true, true), new BigInteger(key.D, true, true), new BigInteger(key.Modulus, true, true)), key.Modulus.Length);
			}
		}

		/// <summary>
		/// Checks the client's CertificateVerify signature over the handshake messages.
		/// </summary>
		private static bool VerifySignature(Certificate leaf, byte[] message, byte[] signature, SignatureHashAlgorithm? hash, TlsProtocol protocol)
		{
			if (protocol >= TlsProtocol.TLS12)
				return hash.HasValue && hash.Value != SignatureHashAlgorithm.Unsupported && leaf.VerifyMessage(message, signature, new SignatureParameters { HashAlgorithm = armpb.lcngy(hash.Value.ToString()) });
			if (leaf.KeyAlgorithm != KeyAlgorithm.RSA)
				return leaf.VerifyMessage(message, signature, new SignatureParameters { HashAlgorithm = HashingAlgorithmId.SHA1 });

			using (RSA rsa = leaf.X509.GetRSAPublicKey())
			{
				RSAParameters key = rsa.ExportParameters(false);
				BigInteger raw = BigInteger.ModPow(new BigInteger(signature, true, true), new BigInteger(key.Exponent, true, true), new BigInteger(key.Modulus, true, true));
				return Equal(ToBytes(raw, key.Modulus.Length), Md5Sha1Block(message, key.Modulus.Length));
			}
		}

		/// <summary>
		/// 00 01 FF .. FF 00, then the MD5 and SHA-1 hashes of the message, as long as the modulus.
		/// </summary>
		private static byte[] Md5Sha1Block(byte[] message, int length)
		{
			byte[] hash = Concat(MD5.HashData(message), SHA1.HashData(message));
			var block = new byte[length];
			block[1] = 1;
			for (int i = 2; i < length - hash.Length - 1; i++)
				block[i] = 0xFF;
			hash.CopyTo(block, length - hash.Length);
			return block;
		}

		private static byte[] ToBytes(BigInteger value, int length)
		{
			byte[] bytes = value.ToByteArray(true, true);
			var result = new byte[length];
			bytes.CopyTo(result, length - bytes.Length);
			return result;
		}

		private static void WriteExtension(Stream stream, xfgef type, byte[] data)
		{
			stream.Write(new byte[] { (byte)((int)type >> 8), (byte)type, (byte)(data.Length >> 8), (byte)data.Length }, 0, 4);
			stream.Write(data, 0, data.Length);
		}
	}
}
