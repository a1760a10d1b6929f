/*
 * Builds, parses and writes TLS handshake messages. laqfu holds a ServerHello-shaped message and
 * computes its retry and downgrade flags once, from its random and extensions, when it is
 * constructed. oculp holds negotiated parameters as an in-memory message with no wire body, plus a
 * key-exchange set that can change. kskkv<T0> is the shared deserializer: it frames the 4-byte
 * handshake header, cuts out the body and passes it to a subclass's txdbo, and yhwbp parses
 * extension blocks for those subclasses. scrir<T0> is the writer counterpart, emitting the header
 * and then the subclass body from rfcqh. The concrete reader/writer pairs cover iwhee, osdku,
 * kjhkt and usjzs, and readers are rented from an osncj pool inside using blocks.
 */
using System;

namespace draralor
{
    /// <summary>
    /// State is fixed once the constructor ends. Every public member calls oxrlt() before it
    /// returns anything.
    /// </summary>
    internal class laqfu : sbnsj, dnbcv
    {
        public const string sahbg = "ServerHello";

        public const string duong = "HelloRetryRequest";

        /// <summary>
        /// Set when the random ends with either lrotn.aeoid or lrotn.xyzqq. Computed once, whereas
        /// uixga and yjxhe re-check the random on every call.
        /// </summary>
        private readonly bool isDowngradeSignaled;

        [Rebex.Utils.ReadOnlyField]
        private dzieq<byte> sessionIdEcho;

        private readonly fwocq version;

        [Rebex.Utils.ReadOnlyField]
        private dzieq<byte> serverRandom;

        private readonly ushort selectedCipherSuite;

        private readonly byte compressionMethod;

        [Rebex.Utils.ReadOnlyField]
        private dzieq<vdxbb> extensionList;

        private readonly bool isHelloRetryRequest;

        private readonly bool hasMarkerExtension;

        /// <summary>
        /// Built by ywdow.mwuzf from the same list. Extension lookups, counts and the byte total
        /// from pzont() go through this object, not through extensionList.
        /// </summary>
        private dnbcv extensionsOwner;

        public laqfu(eadmj header, fwocq legacyVersion, dzieq<byte> random, dzieq<byte> legacySessionIdEcho, byte legacyCompressionMethod, ushort cipherSuite, dzieq<vdxbb> extensions) : base(header)
        {
            // A null header is accepted, which is the path the second constructor takes. A
            // non-null header must carry wiesh.jcxyg, the same type that pklfb reports.
            if (header != null)
            {
                if (header.oaakm != wiesh.jcxyg)
                {
                    throw new System.ArgumentException("header");
                }
            }
            // The random is rejected when its hgfpu flag is set, before any field is assigned.
            if (random.hgfpu)
            {
                throw new System.ArgumentException("random");
            }
            version = legacyVersion;
            serverRandom = random;
            sessionIdEcho = legacySessionIdEcho;
            compressionMethod = legacyCompressionMethod;
            selectedCipherSuite = cipherSuite;
            extensionList = extensions;
            extensionsOwner = ywdow.mwuzf(extensions);
            isHelloRetryRequest = kifgr.aucbp(efrsv.dxivr(), lrotn.rapim);
            isDowngradeSignaled = uixga() || yjxhe();
            hasMarkerExtension = extensionsOwner.lhcvv(hvxvq.cnyjs);
        }

        /// <summary>
        /// This constructor takes cipherSuite before the compression byte but forwards them in the
        /// primary constructor's order, so callers must follow this signature and not the other
        /// one.
        /// </summary>
        public laqfu(fwocq legacyVersion, dzieq<byte> random, dzieq<byte> legacySessionId, ushort cipherSuite, byte legacyCompressionMethod, dzieq<vdxbb> extensions) : this((eadmj)null, legacyVersion, random, legacySessionId, legacyCompressionMethod, cipherSuite, extensions)
        {
        }

        public fwocq tgner
        {
            get
            {
                oxrlt();
                return version;
            }
        }

        public dzieq<byte> efrsv
        {
            get
            {
                oxrlt();
                return serverRandom;
            }
        }

        public dzieq<byte> utoom
        {
            get
            {
                oxrlt();
                return sessionIdEcho;
            }
        }

        public ushort hstqo
        {
            get
            {
                oxrlt();
                return selectedCipherSuite;
            }
        }

        public byte dbggc
        {
            get
            {
                oxrlt();
                return compressionMethod;
            }
        }

        public dzieq<vdxbb> pypko
        {
            get
            {
                oxrlt();
                return extensionList;
            }
        }

        /// <summary>
        /// Forwards to extensionsOwner, so the results reflect the list passed to the constructor.
        /// </summary>
        public System.Collections.Generic.IEnumerable<vdxbb> rixbd(hvxvq extensionType)
        {
            oxrlt();
            return extensionsOwner.rixbd(extensionType);
        }

        public int pzont()
        {
            oxrlt();
            return extensionsOwner.pzont();
        }

        public bool lhcvv(hvxvq extensionType)
        {
            oxrlt();
            return extensionsOwner.lhcvv(extensionType);
        }

        public virtual bool kblcf
        {
            get
            {
                oxrlt();
                return isHelloRetryRequest;
            }
        }

        public bool pygnl
        {
            get
            {
                oxrlt();
                return hasMarkerExtension;
            }
        }

        /// <summary>
        /// Returns the cached flag. Because it is virtual, subclasses can change how dtema behaves.
        /// </summary>
        public virtual bool iiwan()
        {
            oxrlt();
            return isDowngradeSignaled;
        }

        public bool uixga()
        {
            oxrlt();
            return RandomEndsWith(lrotn.aeoid);
        }

        public bool yjxhe()
        {
            oxrlt();
            return RandomEndsWith(lrotn.xyzqq);
        }

        /// <summary>
        /// Yields the empty deqwe when the message is a retry, when downgrade is signalled, or when
        /// extension hvxvq.qgalo is present. Otherwise it passes the legacy version from tgner to
        /// jjgzg.fxdua. For example, a plain hello with none of these conditions returns its legacy
        /// version.
        /// </summary>
        public override deqwe<fwocq> dtema()
        {
            oxrlt();
            if (kblcf || iiwan() || lhcvv(hvxvq.qgalo))
            {
                return deqwe<fwocq>.pmvke;
            }
            return jjgzg.fxdua<fwocq>(tgner);
        }

        /// <summary>
        /// The message name depends only on kblcf: "HelloRetryRequest" when it is set,
        /// "ServerHello" otherwise.
        /// </summary>
        public override string tarnj()
        {
            oxrlt();
            if (!kblcf)
            {
                return sahbg;
            }
            return duong;
        }

        public override string ToString()
        {
            oxrlt();
            return qdbpj.oqaoy(this, new yddbw()).ToString();
        }

        /// <summary>
        /// Double dispatch: the visitor's ztqme overload receives this instance.
        /// </summary>
        protected override mmylx<mptrx> dvywq(nntla visitor)
        {
            return visitor.ztqme(this);
        }

        /// <summary>
        /// Body length is computed field by field: version 2, random, session-id length byte 1,
        /// session id, cipher suite 2, compression 1, extensions length 2, then the extension bytes
        /// from pzont(). With a 32-byte random, a 32-byte session id and no extensions, that is
        /// 2+32+1+32+2+1+2+0 = 72.
        /// </summary>
        protected override int gzqbl()
        {
            return 2 + efrsv.pgxxk + 1 + utoom.pgxxk + 2 + 1 + 2 + pzont();
        }

        protected override wiesh pklfb()
        {
            return wiesh.jcxyg;
        }

        /// <summary>
        /// Lines the suffix up with the tail of the random. For a 32-byte random and an 8-byte
        /// suffix, offset is 24, so random bytes 24–31 go to kifgr.uumwp alongside suffix bytes
        /// 0–7.
        /// </summary>
        private bool RandomEndsWith(dzieq<byte> suffix)
        {
            int length = suffix.pgxxk;
            int offset = efrsv.pgxxk - length;
            return kifgr.uumwp(efrsv.dxivr(), offset, suffix.dxivr(), 0, length);
        }
    }
    /// <summary>
    /// The message name is "ServerNegotiatedParams". Apart from keyExchanges, every field is fixed
    /// at construction.
    /// </summary>
    internal class oculp : sbnsj
    {
        public const string udsen = "ServerNegotiatedParams";

        /// <summary>
        /// The only state that changes: wuynk adds entries, gbscs and odwyg query them by group,
        /// and ciiwo clears them, including on dispose.
        /// </summary>
        private readonly yoiis keyExchanges;

        private readonly Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithmId;

        private readonly ohxfb startMessage;

        private readonly deqwe<wldjl> serverNameExtension;

        private readonly dzieq<Rebex.Security.Certificates.CertificateChain> certificates;

        private readonly string applicationProtocol;

        private readonly fwocq version;

        private readonly mnahm cipherSuite;

        private readonly deqwe<lbqgu> keyShare;

        private readonly deqwe<opaof> pskSessionTicket;

        private readonly dzieq<allxv> signatureAlgorithms;

        private readonly dzieq<allxv> signatureAlgorithmsCert;

        /// <summary>
        /// A null key share or PSK ticket is stored as the empty deqwe, and a null protocol as
        /// string.Empty. The other arguments are stored exactly as passed, nulls included.
        /// </summary>
        public oculp(fwocq selectedVersion, mnahm selectedCipherSuite, Rebex.Security.Cryptography.HashingAlgorithmId cipherSuiteHashAlgorithmId, deqwe<lbqgu> clientKeyShare, deqwe<opaof> selectedPskSessionTicket, dzieq<allxv> commonSignatureAlgorithms, dzieq<allxv> commonSignatureAlgorithmsCert, ohxfb startPseudoMessage, deqwe<wldjl> sniExtension, dzieq<Rebex.Security.Certificates.CertificateChain> selectedCertificates, string selectedApplicationProtocol)
        {
            version = selectedVersion;
            cipherSuite = selectedCipherSuite;
            keyShare = object.ReferenceEquals(clientKeyShare, null) ? deqwe<lbqgu>.pmvke : clientKeyShare;
            pskSessionTicket = object.ReferenceEquals(selectedPskSessionTicket, null) ? deqwe<opaof>.pmvke : selectedPskSessionTicket;
            signatureAlgorithms = commonSignatureAlgorithms;
            signatureAlgorithmsCert = commonSignatureAlgorithmsCert;
            keyExchanges = new yoiis();
            hashAlgorithmId = cipherSuiteHashAlgorithmId;
            startMessage = startPseudoMessage;
            serverNameExtension = sniExtension;
            certificates = selectedCertificates;
            applicationProtocol = selectedApplicationProtocol == null ? string.Empty : selectedApplicationProtocol;
        }

        public fwocq zrqur
        {
            get
            {
                oxrlt();
                return version;
            }
        }

        public mnahm ymcju
        {
            get
            {
                oxrlt();
                return cipherSuite;
            }
        }

        public deqwe<lbqgu> wbytv
        {
            get
            {
                oxrlt();
                return keyShare;
            }
        }

        /// <summary>
        /// Maps a present key share to its dwwza group. When there is no key share, it falls back
        /// to hyeyu.zwjbg.
        /// </summary>
        public hyeyu buzbs
        {
            get
            {
                oxrlt();
                deqwe<lbqgu> keyShareEntry = wbytv;
                return keyShareEntry.odmne<hyeyu>(GetKeyShareGroup, GetDefaultGroup);
            }
        }

        public deqwe<opaof> siyrc
        {
            get
            {
                oxrlt();
                return pskSessionTicket;
            }
        }

        /// <summary>
        /// Reports siyrc.xtkrj, so it follows whatever PSK ticket the constructor stored.
        /// </summary>
        public bool gyoef
        {
            get
            {
                oxrlt();
                return siyrc.xtkrj;
            }
        }

        public dzieq<allxv> haxpk
        {
            get
            {
                oxrlt();
                return signatureAlgorithms;
            }
        }

        public dzieq<allxv> hdojg
        {
            get
            {
                oxrlt();
                return signatureAlgorithmsCert;
            }
        }

        public override string tarnj()
        {
            oxrlt();
            return udsen;
        }

        /// <summary>
        /// Always true for this type, unlike the base behaviour for messages that go on the wire.
        /// </summary>
        public override bool wqhss
        {
            get
            {
                oxrlt();
                return true;
            }
        }

        public System.Collections.Generic.IEnumerable<tqlsz> zgmjk
        {
            get
            {
                oxrlt();
                return keyExchanges.bdfsq;
            }
        }

        public Rebex.Security.Cryptography.HashingAlgorithmId okeqr
        {
            get
            {
                oxrlt();
                return hashAlgorithmId;
            }
        }

        public ohxfb ubzfn
        {
            get
            {
                oxrlt();
                return startMessage;
            }
        }

        public deqwe<wldjl> rszsk
        {
            get
            {
                oxrlt();
                return serverNameExtension;
            }
        }

        public dzieq<Rebex.Security.Certificates.CertificateChain> zxxdn
        {
            get
            {
                oxrlt();
                return certificates;
            }
        }

        public string veijn
        {
            get
            {
                oxrlt();
                return applicationProtocol;
            }
        }

        /// <summary>
        /// Returns false whenever gyoef is set, without consulting the start message. Otherwise it
        /// defers to ubzfn.zebjw().
        /// </summary>
        public virtual bool yfqus()
        {
            oxrlt();
            if (gyoef)
            {
                return false;
            }
            return ubzfn.zebjw();
        }

        public virtual bool lwpho()
        {
            oxrlt();
            return ubzfn.kppya();
        }

        public void wuynk(tqlsz keyExchange)
        {
            oxrlt();
            keyExchanges.dkpur(keyExchange);
        }

        public tqlsz gbscs(hyeyu group)
        {
            oxrlt();
            return keyExchanges.efjrx(group);
        }

        public bool odwyg(hyeyu group)
        {
            oxrlt();
            return keyExchanges.srrqc(group);
        }

        public void ciiwo()
        {
            oxrlt();
            keyExchanges.jmeri();
        }

        /// <summary>
        /// Zero, because this object carries no wire body to count.
        /// </summary>
        protected override int gzqbl()
        {
            return 0;
        }

        protected override wiesh pklfb()
        {
            return wiesh.twhue;
        }

        protected override mmylx<mptrx> dvywq(nntla visitor)
        {
            return visitor.alazm(this);
        }

        /// <summary>
        /// Clears the key-exchange set only on explicit disposal. The finalizer path, where
        /// disposing is false, does nothing.
        /// </summary>
        protected override void wzzvv(bool disposing)
        {
            if (disposing)
            {
                ciiwo();
            }
        }

        private static hyeyu GetKeyShareGroup(lbqgu keyShareEntry)
        {
            return keyShareEntry.dwwza;
        }

        private static hyeyu GetDefaultGroup()
        {
            return hyeyu.zwjbg;
        }
    }
    /// <summary>
    /// Subclasses implement txdbo to parse one message body. The framing, the length checks and
    /// extension parsing stay here.
    /// </summary>
    internal abstract class kskkv<T0> : zkged where T0 : sbnsj
    {
        private const string InvalidExtensionsLengthMessage = "Deserializer - invalid length of the extensions.";

        protected const string rvmtu = "Deserializer - unexpected extension in message. {0}";

        private readonly ybzgn extensionRules;

        private readonly osncj readerPool;

        protected kskkv(ybzgn extensionMessagesRules, osncj bigEndianReaderPool)
        {
            if (extensionMessagesRules == null)
            {
                throw new System.ArgumentNullException("extensionMessagesRules");
            }
            if (bigEndianReaderPool == null)
            {
                throw new System.ArgumentNullException("bigEndianReaderPool");
            }
            extensionRules = extensionMessagesRules;
            readerPool = bigEndianReaderPool;
        }

        public ybzgn mmvhg
        {
            get
            {
                return extensionRules;
            }
        }

        protected abstract T0 txdbo(hywmj reader, eadmj header);

        /// <summary>
        /// Parses through auqvp, then casts any parsed message to TMessage. A message of another
        /// type makes the cast throw InvalidCastException. The wwgis part is carried over
        /// unchanged.
        /// </summary>
        public bgkwx<TMessage> fycxg<TMessage>(dzieq<byte> data) where TMessage : sbnsj
        {
            bgkwx<sbnsj> result = auqvp(data);
            return new bgkwx<TMessage>(dnatw.ymxeh<sbnsj, TMessage>(result.wywdd, CastMessage<TMessage>), result.wwgis);
        }

        /// <summary>
        /// Reads the header with xypso on a pooled reader. If a header is present, zlsru parses the
        /// body from the same reader. If not, the result has no message but keeps the header
        /// result's wwgis.
        /// </summary>
        public virtual bgkwx<sbnsj> auqvp(dzieq<byte> data)
        {
            using (hywmj reader = readerPool.zgjxp(data))
            {
                bgkwx<sbnsj> headerResult = xypso(reader);
                return headerResult.awwmy.odmne<bgkwx<sbnsj>>(header => zlsru(reader, header), () => CreateWithoutMessage(headerResult));
            }
        }

        /// <summary>
        /// Skips header detection: the caller supplies the header, and the reader is expected to
        /// start at the 4-byte header.
        /// </summary>
        public virtual bgkwx<sbnsj> dejcr(dzieq<byte> data, eadmj header)
        {
            if (header == null)
            {
                throw new System.ArgumentNullException("header");
            }
            using (hywmj reader = readerPool.zgjxp(data))
            {
                return zlsru(reader, header);
            }
        }

        public virtual bgkwx<sbnsj> zlsru(hywmj rawData, eadmj header)
        {
            if (rawData == null)
            {
                throw new System.ArgumentNullException("rawData");
            }
            // All framing and length checking happens in ReadHandshakeMessage.
            return ReadHandshakeMessage(rawData, header);
        }

        public bgkwx<TMessage> yhrgw<TMessage>(hywmj rawData, eadmj header) where TMessage : sbnsj
        {
            bgkwx<sbnsj> result = zlsru(rawData, header);
            return new bgkwx<TMessage>(dnatw.ymxeh<sbnsj, TMessage>(result.wywdd, CastParsedMessage<TMessage>), result.wwgis);
        }

        public virtual bgkwx<sbnsj> qolqp(dzieq<byte> data)
        {
            using (hywmj reader = readerPool.zgjxp(data))
            {
                return xypso(reader);
            }
        }

        public virtual bgkwx<sbnsj> qkfis(hywmj reader)
        {
            return xypso(reader);
        }

        /// <summary>
        /// Runs txdbo directly, with no header framing and no body-length check. The reader must
        /// already be positioned at the body.
        /// </summary>
        public virtual sbnsj hicur(hywmj rawData, eadmj header)
        {
            if (rawData == null)
            {
                throw new System.ArgumentNullException("rawData");
            }
            if (header == null)
            {
                throw new System.ArgumentNullException("header");
            }
            return (T0)txdbo(rawData, header);
        }

        /// <summary>
        /// Needs at least 4 bytes: one type byte and a 3-byte length read by xawuw.tiedb. With
        /// fewer, it returns an empty header together with the data.
        /// </summary>
        protected virtual bgkwx<sbnsj> xypso(hywmj reader)
        {
            if (reader.ztfdt >= 4)
            {
                wiesh messageType = (wiesh)reader.kpspf();
                plwlb length = xawuw.tiedb(reader);
                eadmj header = new eadmj(messageType, length);
                // Moves back over the 4 header bytes just read. ReadHandshakeMessage relies on the
                // reader sitting at the header start, because it adds 4 itself.
                reader.wkqoh -= 4;
                return new bgkwx<sbnsj>(header, xawuw.gnjnm(reader));
            }
            return new bgkwx<sbnsj>(deqwe<eadmj>.pmvke, xawuw.gnjnm(reader));
        }

        private static bgkwx<sbnsj> CreateWithoutMessage(bgkwx<sbnsj> result)
        {
            return new bgkwx<sbnsj>(deqwe<sbnsj>.pmvke, result.wwgis);
        }

        /// <summary>
        /// The reader's position is taken as the header start. For a header length of 40, the body
        /// is the 40 bytes after the header, the raw message spans 44 bytes, and the rest begins 44
        /// bytes in.
        /// </summary>
        private bgkwx<sbnsj> ReadHandshakeMessage(hywmj reader, eadmj header)
        {
            int start = reader.wkqoh;
            int bodyStart = reader.wkqoh + 4;
            int available = reader.ztfdt - bodyStart;
            // An incomplete body is not an error by itself: the header is returned with the data
            // so the caller can wait for more bytes.
            if (available < (int)header.lvspg)
            {
                // When the header's xqymt flag is set, an incomplete message is instead fatal,
                // raised as an UnexpectedMessage alert.
                if (header.xqymt)
                {
                    throw new imftc("Handshake messages MUST NOT span key changes.", new khlec(tdwbk.Fatal, jlldc.UnexpectedMessage));
                }
                return new bgkwx<sbnsj>((deqwe<eadmj>)header, xawuw.gnjnm(reader));
            }
            dzieq<byte> remaining = xawuw.gnjnm(reader);
            dzieq<byte> body = remaining.vwwze(4, (int)header.lvspg);
            T0 message;
            // A separate reader over the sliced body keeps txdbo from reading past the declared
            // length.
            using (hywmj bodyReader = readerPool.zgjxp(body))
            {
                message = txdbo(bodyReader, header);
            }
            int totalLength = (int)header.lvspg + 4;
            dzieq<byte> allData = reader.rlhtf();
            // naguw receives the full raw bytes, header included, taken from the reader's whole
            // buffer starting at start.
            message.naguw = allData.vwwze(start, totalLength);
            deqwe<sbnsj> parsed = (deqwe<sbnsj>)(sbnsj)message;
            dzieq<byte> rest = xawuw.gnjnm(reader);
            return new bgkwx<sbnsj>(parsed, rest.dxmwr(totalLength));
        }

        /// <summary>
        /// When xawuw.lbnql is true for the reader, it returns dzieq&lt;vdxbb&gt;.pklaw without
        /// reading a length field. Otherwise a 2-byte block length follows, and it must not exceed
        /// the reader's ztfdt.
        /// </summary>
        protected virtual dzieq<vdxbb> yhwbp(hywmj reader, eadmj header)
        {
            if (xawuw.lbnql(reader))
            {
                return dzieq<vdxbb>.pklaw;
            }
            ushort extensionsLength = reader.wiroe();
            if (extensionsLength > reader.ztfdt)
            {
                throw new iqeyd(InvalidExtensionsLengthMessage);
            }
            int num = 0;
            System.Collections.Generic.List<vdxbb> extensions = new System.Collections.Generic.List<vdxbb>();
            while (num < extensionsLength)
            {
                // Each extension costs 4 header bytes (type and length) before its data. For a
                // 5-byte extension, num grows by 4 and then by 5, and both totals are checked
                // against the block length.
                num += 4;
                if (num > extensionsLength)
                {
                    throw new iqeyd(InvalidExtensionsLengthMessage);
                }
                hvxvq extensionType = (hvxvq)reader.wiroe();
                // Extension rules from mmvhg are checked only for messages whose type is not
                // wiesh.jcxyg. Extensions on that type are accepted here unchecked.
                if (header.oaakm != wiesh.jcxyg && !mmvhg.movtc(header, extensionType))
                {
                    throw new qnxyk(licmh.cubxy(rvmtu, new object[] { extensionType }));
                }
                ushort dataLength = reader.wiroe();
                num += dataLength;
                if (num > extensionsLength)
                {
                    throw new iqeyd(InvalidExtensionsLengthMessage);
                }
                // Steps back over the length field so that extensionData is 2 + dataLength bytes,
                // length prefix included. The 5-byte example yields 7 bytes for vdxbb.gqpmt.
                reader.wkqoh -= 2;
                dzieq<byte> extensionData = reader.kztuj(2 + dataLength);
                vdxbb item = vdxbb.gqpmt(extensionType, extensionData, header.oaakm);
                extensions.Add(item);
            }
            return (dzieq<vdxbb>)extensions.ToArray();
        }

        private static TMessage CastMessage<TMessage>(sbnsj message) where TMessage : sbnsj
        {
            return (TMessage)message;
        }

        private static TMessage CastParsedMessage<TMessage>(sbnsj message) where TMessage : sbnsj
        {
            return (TMessage)message;
        }
    }
    /// <summary>
    /// Reads a context, then a list with a 3-byte length. Each entry in the list is a 3-byte
    /// certificate length, the certificate bytes, and an extension block.
    /// </summary>
    internal class ogvcx : kskkv<iwhee>
    {
        private const string InvalidCertificateEntryLengthMessage = "Deserializer - invalid length of the certificate entry.";

        public ogvcx(ybzgn extensionMessagesRules, osncj bigEndianReaderPool) : base(extensionMessagesRules, bigEndianReaderPool)
        {
        }

        protected override iwhee txdbo(hywmj reader, eadmj header)
        {
            byte contextLength = reader.kpspf();
            dzieq<byte> lengthAwareData = reader.kztuj(contextLength);
            int listLength = (int)xawuw.tiedb(reader);
            int num = 0;
            System.Collections.Generic.List<lskat> entries = new System.Collections.Generic.List<lskat>();
            while (num < listLength)
            {
                // Each entry is charged 3 bytes for its length prefix, then the certificate, then
                // 2 bytes plus the extensions length. A 900-byte certificate with no extensions
                // advances num by 905.
                num += 3;
                if (num > listLength)
                {
                    throw new iqeyd(InvalidCertificateEntryLengthMessage);
                }
                plwlb length = xawuw.tiedb(reader);
                num += (int)length;
                if (num > listLength)
                {
                    throw new iqeyd(InvalidCertificateEntryLengthMessage);
                }
                dzieq<byte> certificateData = reader.kztuj((int)length);
                num += 2;
                ushort extensionsLength = reader.wiroe();
                num += extensionsLength;
                if (num > listLength)
                {
                    throw new iqeyd(InvalidCertificateEntryLengthMessage);
                }
                // The extensions length is only peeked here, for the bound check. Rewinding lets
                // yhwbp read the length field again itself.
                reader.wkqoh -= 2;
                dzieq<vdxbb> value = yhwbp(reader, header);
                // Every entry is built with exmrs.zarvh and an empty pklaw field. Only the
                // certificate bytes and the extensions come from the input.
                lskat item = new lskat(exmrs.zarvh, dzieq<byte>.pklaw, certificateData, value);
                entries.Add(item);
            }
            return new iwhee(header, lengthAwareData, (dzieq<lskat>)entries.ToArray());
        }
    }
    internal class mddyo : kskkv<osdku>
    {
        public mddyo(ybzgn extensionMessagesRules, osncj bigEndianReaderPool) : base(extensionMessagesRules, bigEndianReaderPool)
        {
        }

        protected override osdku txdbo(hywmj reader, eadmj header)
        {
            byte contextLength = reader.kpspf();
            dzieq<byte> context = reader.kztuj(contextLength);
            dzieq<vdxbb> extensions = yhwbp(reader, header);
            return new osdku(header, context, extensions);
        }
    }
    /// <summary>
    /// Writers for one exact message type. wssff writes the 4-byte header from the stored header,
    /// then rfcqh writes the body, and the stream's bytes are returned.
    /// </summary>
    internal abstract class scrir<T0> : lyixp where T0 : sbnsj
    {
        public dzieq<byte> wssff(sbnsj obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            // Requires an exact type match, so an instance of a subclass of T0 is rejected with
            // ArgumentException.
            if (obj.GetType() != typeof(T0))
            {
                throw new ArgumentException("obj");
            }
            estfw stream = new estfw();
            dpbif(stream, obj.wqnfw);
            rfcqh(stream, (T0)obj);
            return stream.mtbyb();
        }

        protected abstract void rfcqh(estfw stream, T0 message);

        protected virtual void dpbif(estfw stream, eadmj header)
        {
            // The length comes from header.lvspg as stored. It is not measured from the body bytes
            // written afterwards.
            stream.inwhm((byte)header.oaakm);
            fmuzo.jdgcf(stream, header.lvspg);
        }

        protected virtual void foebq(estfw packetStream, dnbcv extensionsOwner)
        {
            if (packetStream == null)
            {
                throw new System.ArgumentNullException("packetStream");
            }
            if (extensionsOwner == null)
            {
                throw new System.ArgumentNullException("extensionsOwner");
            }
            // The block length comes from pzont(). In the default unchecked context the ushort
            // cast keeps only the low 16 bits.
            int length = extensionsOwner.pzont();
            packetStream.wmfah((ushort)length);
            dzieq<vdxbb> extensions = extensionsOwner.pypko;
            extensions.ftian(extension => extension.sqqwd(packetStream));
        }
    }
    internal class xjnzm : scrir<osdku>
    {
        protected override void rfcqh(estfw stream, osdku message)
        {
            // The context length is written as one byte, so lengths over 255 wrap in the default
            // unchecked context.
            byte contextLength = (byte)message.hnnpq.pgxxk;
            stream.inwhm(contextLength);
            fmuzo.nuitk(stream, message.hnnpq);
            foebq(stream, message);
        }
    }
    internal class jjsxa : scrir<iwhee>
    {
        protected override void rfcqh(estfw stream, iwhee message)
        {
            stream.inwhm((byte)message.lymad.pgxxk);
            fmuzo.nuitk(stream, message.lymad);
            // Writes the 3-byte list length computed by wjgyu.xjrnc from the entries. Each entry
            // then writes a 3-byte certificate length, the certificate bytes and its extensions,
            // which is the layout ogvcx reads back.
            fmuzo.jdgcf(stream, (plwlb)wjgyu.xjrnc(message.hzvfx));
            dzieq<lskat> entries = message.hzvfx;
            entries.ftian(entry =>
            {
                dzieq<byte> certificateData = entry.fwwqq();
                fmuzo.jdgcf(stream, (plwlb)certificateData.pgxxk);
                fmuzo.nuitk(stream, certificateData);
                foebq(stream, entry.medsd);
            });
        }
    }
    internal class gplvk : kskkv<kjhkt>
    {
        public gplvk(ybzgn extensionMessagesRules, osncj bigEndiandReaderPoolForHandshakeSerializer) : base(extensionMessagesRules, bigEndiandReaderPoolForHandshakeSerializer)
        {
        }

        protected override kjhkt txdbo(hywmj reader, eadmj header)
        {
            ushort scheme = reader.wiroe();
            return new kjhkt(header, (allxv)scheme, reader.kztuj(reader.wiroe()));
        }
    }
    internal class dgton : scrir<kjhkt>
    {
        protected override void rfcqh(estfw stream, kjhkt message)
        {
            stream.wmfah((ushort)message.ajxyv);
            stream.wmfah((ushort)message.tmgpi.pgxxk);
            fmuzo.nuitk(stream, message.tmgpi);
        }
    }
    internal class emjks : kskkv<usjzs>
    {
        public emjks(ybzgn extensionMessagesRules, osncj bigEndiandReaderPoolForHandshakeSerializer) : base(extensionMessagesRules, bigEndiandReaderPoolForHandshakeSerializer)
        {
        }

        protected override usjzs txdbo(hywmj reader, eadmj header)
        {
            fwocq version = (fwocq)reader.wiroe();
            // The random is always exactly 32 bytes.
            byte[] random = reader.apvlw(32);
            byte sessionIdLength = reader.kpspf();
            dzieq<byte> sessionId = reader.kztuj(sessionIdLength);
            ushort cipherSuitesLength = reader.wiroe();
            // The byte length is halved with integer division to get the number of 2-byte suites:
            // 6 bytes gives 3 suites.
            int count = cipherSuitesLength / 2;
            ushort[] cipherSuites = xawuw.yyunw<ushort>(reader, ReadUInt16, count);
            byte compressionLength = reader.kpspf();
            dzieq<byte> compressionMethods = reader.kztuj(compressionLength);
            dzieq<vdxbb> extensions = yhwbp(reader, header);
            return new usjzs(header, version, random, sessionId, cipherSuites, compressionMethods, extensions);
        }

        private static ushort ReadUInt16(hywmj reader)
        {
            return reader.wiroe();
        }
    }
    internal class rtmea : scrir<usjzs>
    {
        protected override void rfcqh(estfw stream, usjzs message)
        {
            stream.wmfah((ushort)message.uyerw);
            fmuzo.nuitk(stream, message.buxes);
            stream.inwhm((byte)message.qhexq.pgxxk);
            fmuzo.nuitk(stream, message.qhexq);
            // Writes the suite byte count as twice the number of entries, which is the inverse of
            // the halving in emjks.
            stream.wmfah((ushort)(message.ftaqt.pgxxk * 2));
            message.ftaqt.ftian(stream.wmfah);
            // Writes a count of 1 before the jgplv bytes, whatever their length.
            stream.inwhm(1);
            fmuzo.nuitk(stream, message.jgplv);
            foebq(stream, message);
            // If binders are present, the stream's ztfdt is reduced by binder.kkkcl() after the
            // extensions have been written. The bytes that wssff returns come from the stream
            // after this adjustment. With no binders, DoNothing runs and nothing changes.
            deqwe<ciipq> binders = message.kdodx;
            binders.mgrpv(binder =>
            {
                stream.ztfdt -= binder.kkkcl();
            }, DoNothing);
        }

        private static void DoNothing()
        {
        }
    }
}
