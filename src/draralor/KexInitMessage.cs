/*
 * Builds and parses SSH transport and user-authentication messages. Classes that send a message
 * override nqvsx, which writes the type byte through eeufy and then the fields through the other
 * ojmox helpers, in wire order. Classes that receive a message have a (buffer, offset, count,
 * encoding) constructor. It reads the type byte with an mhwqh reader and throws SshException with
 * ProtocolError on a mismatch before reading any fields. tfhub carries the KEXINIT algorithm lists
 * and negotiates each category by taking the client's first entry that the server also lists. The
 * negotiated names then select the key exchange, cipher, MAC and compression.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Rebex;
using Rebex.Net;

using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace draralor
{
    /// <summary>
    /// SSH_MSG_DISCONNECT (type 1), holding the reason code, the description and the language tag.
    /// </summary>
    internal class immmd : ojmox /* SSH_MSG_DISCONNECT */
    {
        public string ncbvl
        {
            get { return this.descriptionText;  }
        }
        public usjdr acoap
        {
            get
            {
                // Codes 1 through 15 map straight onto usjdr by number, so 11 becomes (usjdr)11.
                // Any other value, including 0 or 16, falls back to usjdr.sukrq.
                if (this.reasonCode < 1 || this.reasonCode > 15)
                    return usjdr.sukrq;
                return (usjdr)(int)this.reasonCode;
            }
        }
        private uint reasonCode;
        private string descriptionText;
        private string language; // language tag

        public immmd(uint reason, string description)
        {
            this.reasonCode = reason;
            // TrimEnd strips every trailing period, so "Connection closed..." is stored and sent
            // as "Connection closed".
            this.descriptionText = description.TrimEnd('.');
            // Locally built disconnects send an empty language tag.
            this.language = "";
        }

        public override void nqvsx(idvtn bufferWriter)
        {
            eeufy(bufferWriter, 1);
            surhb(bufferWriter, this.reasonCode);
            eqhyn(bufferWriter, this.descriptionText);
            eqhyn(bufferWriter, this.language);
        }

        public immmd(byte[] buffer, int offset, int count, Encoding encoding)
        {
            mhwqh reader = new mhwqh(buffer, offset, count, encoding);

            byte type = reader.nrumc();
            if (type != (byte)1)
                throw new SshException(usjdr.ProtocolError, string.Format("Unexpected packet {0}.", type));

            // The raw code is kept as received, even out of range, because range handling happens
            // only when acoap is read.
            this.reasonCode = reader.zoxhg();
            this.descriptionText = reader.hgkim();
            this.language = reader.hgkim();
        }
    }

    /// <summary>
    /// SSH_MSG_IGNORE (type 2), whose payload the receiver discards.
    /// </summary>
    internal class uijgz : ojmox
    {
        private byte[] data;

        public override void nqvsx(idvtn bufferWriter)
        {
            eeufy(bufferWriter, 2);
            if (this.data == null)
            {
                // A null payload is written as a zero uint32 length, which puts the same bytes on
                // the wire as an empty payload.
                surhb(bufferWriter, 0u);
            }
            else
            {
                vpbhw(bufferWriter, this.data, false);
            }
        }

        public uijgz(byte[] data)
        {
            this.data = data;
        }

        public uijgz(byte[] buffer, int offset, int count, Encoding encoding)
        {
            mhwqh reader = new mhwqh(buffer, offset, count, encoding);

            byte type = reader.nrumc();
            if (type != (byte)2)
                throw new SshException(usjdr.ProtocolError, string.Format("Unexpected packet {0}.", type));

            this.data = reader.qgiif();
        }

        /// <summary>
        /// A shared instance with an empty payload. It can be reused because data is set only in
        /// the constructors.
        /// </summary>
        public static readonly uijgz kvklj = new uijgz(new byte[0]);
    }

    internal class jdtns : ojmox // SSH_MSG_DEBUG
    {
        private bool alwaysDisplay;
        private string message;
        private string language;

        public string ssnjx
        {
            get { return this.message; }
        }

        public jdtns(byte[] buffer, int offset, int count, Encoding encoding)
        {
            mhwqh reader = new mhwqh(buffer, offset, count, encoding);

            byte type = reader.nrumc();
            if (type != (byte)4)
                throw new SshException(usjdr.ProtocolError, string.Format("Unexpected packet {0}.", type));

            // Fields are read in wire order: the always-display flag, then the message, then the
            // language tag. Only the message is exposed.
            this.alwaysDisplay = reader.gfqtc();
            this.message = reader.hgkim();
            this.language = reader.hgkim();
        }
    }

    /// <summary>
    /// SSH_MSG_SERVICE_ACCEPT (type 6). It has the same single-string layout as escsy, which uses
    /// type 5.
    /// </summary>
    internal class nyypm : ojmox
    {
        private string serviceName;

        public nyypm(string name)
        {
            this.serviceName = name;
        }

        public nyypm(byte[] buffer, int offset, int count, Encoding encoding)
        {
            mhwqh reader = new mhwqh(buffer, offset, count, encoding);

            byte type = reader.nrumc();
            if (type != (byte)6)
                throw new SshException(usjdr.ProtocolError, string.Format("Unexpected packet {0}.", type));

            this.serviceName = reader.hgkim();
        }

        public override void nqvsx(idvtn bufferWriter)
        {
            eeufy(bufferWriter, 6);
            eqhyn(bufferWriter, this.serviceName);
        }
    }

    internal class escsy : ojmox // SSH_MSG_SERVICE_REQUEST
    {
        public escsy(string name)
        {
            this.serviceName = name;
        }

        public escsy(byte[] buffer, int offset, int count, Encoding encoding)
        {
            mhwqh reader = new mhwqh(buffer, offset, count, encoding);

            byte type = reader.nrumc();
            if (type != (byte)5)
                throw new SshException(usjdr.ProtocolError, string.Format("Unexpected packet {0}.", type));

            this.serviceName = reader.hgkim();
        }

        public override void nqvsx(idvtn bufferWriter)
        {
            eeufy(bufferWriter, 5);
            eqhyn(bufferWriter, serviceName);
        }

        private string serviceName;
    }

    /// <summary>
    /// SSH_MSG_UNIMPLEMENTED (type 3), which carries the sequence number of the packet that its
    /// sender did not recognize.
    /// </summary>
    internal class boylk : ojmox
    {
        public boylk(int sequenceNumber)
        {
            this.sequenceNumber = sequenceNumber;
        }

        public boylk(byte[] buffer, int offset, int count, Encoding encoding)
        {
            mhwqh reader = new mhwqh(buffer, offset, count, encoding);

            byte type = reader.nrumc();
            if (type != (byte)3)
                throw new SshException(usjdr.ProtocolError, string.Format("Unexpected packet {0}.", type));

            this.sequenceNumber = reader.udumx();
        }

        public override void nqvsx(idvtn bufferWriter)
        {
            eeufy(bufferWriter, 3);
            wdpgc(bufferWriter, this.sequenceNumber);
        }

        private int sequenceNumber;
    }

    /// <summary>
    /// Names are looked up case-insensitively. A name that is absent gives null, and a name that is
    /// present has its value bytes decoded as ASCII.
    /// </summary>
    internal class rhxsq : ojmox /* SSH_MSG_EXT_INFO */
    {
        public string imsxz()
        {
            byte[] tmp;
            return this.extensions.TryGetValue("server-sig-algs", out tmp) ? EncodingTools.ASCII.GetString(tmp) : null;
        }

        public override void nqvsx(idvtn bufferWriter)
        {
            eeufy(bufferWriter, 7);
            wdpgc(bufferWriter, this.extensions.Count);
            // The count is written first, then each name is followed by its value, in the
            // dictionary's enumeration order.
            foreach (var pair in this.extensions)
            {
                eqhyn(bufferWriter, pair.Key);
                vpbhw(bufferWriter, pair.Value, false);
            }
        }

        /// <summary>
        /// Keys compare ordinal and case-insensitive. When a name repeats in a received message,
        /// the last value overwrites the earlier ones.
        /// </summary>
        private Dictionary<string, byte[]> extensions = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public rhxsq(byte[] buffer, int offset, int count, Encoding encoding)
        {
            mhwqh reader = new mhwqh(buffer, offset, count, encoding);

            byte type = reader.nrumc();
            if (type != (byte)7)
                throw new SshException(usjdr.ProtocolError, string.Format("Unexpected packet {0}.", type));

            int extensionCount = reader.udumx();
            // A count of zero leaves the dictionary empty.
            while (extensionCount-- > 0)
            {
                string name = reader.hgkim();
                byte[] value = reader.qgiif();
                this.extensions[name] = value;
            }
        }
    }

    /// <summary>
    /// SSH_MSG_KEXINIT (type 20). The public properties are read-only views over the private arrays
    /// declared at the bottom of the class.
    /// </summary>
    internal class tfhub : ojmox
    {
        internal string[] xrgfs
        {
            get { return this.kexAlgorithms; }
            private set { this.kexAlgorithms = value; }
        }

        internal string[] ohllh
        {
            get { return this.hostKeyAlgorithms; }
            private set { this.hostKeyAlgorithms = value; }
        }

        internal string[] dtqpn
        {
            get { return this.encryptionClientToServer; }
            private set { this.encryptionClientToServer = value; }
        }

        internal string[] sqikj
        {
            get { return this.encryptionServerToClient; }
            private set { this.encryptionServerToClient = value; }
        }

        internal string[] okvgz
        {
            get { return this.macClientToServer; }
            private set { this.macClientToServer = value; }
        }

        internal string[] dcqzm
        {
            get { return this.macServerToClient; }
            private set { this.macServerToClient = value; }
        }

        internal string[] zlbvw
        {
            get { return this.compressionClientToServer; }
            private set { this.compressionClientToServer = value; }
        }

        internal string[] shkvl
        {
            get { return this.compressionServerToClient; }
            private set { this.compressionServerToClient = value; }
        }

        public bool aecix
        {
            get { return this.firstKexPacketFollows; }
        }

        /// <summary>
        /// Two KEXINITs count as agreeing only when both have non-empty key exchange and host key
        /// lists and the first entries of both lists are equal. For example, ["ecdh-sha2-nistp256",
        /// …] on each side with the same first host key gives true. An empty list on either side
        /// gives false.
        /// </summary>
        public bool ovdjh(tfhub kexInit)
        {
            if (this.xrgfs.Length == 0 || kexInit.xrgfs.Length == 0)
                return false;
            if (this.ohllh.Length == 0 || kexInit.ohllh.Length == 0)
                return false;
            if (this.xrgfs[0] != kexInit.xrgfs[0])
                return false;
            if (this.ohllh[0] != kexInit.ohllh[0])
                return false;
            return true;
        }

        /// <summary>
        /// Preference follows the client's list, the second argument (RFC 4253 §7.1). Each of its
        /// entries in turn is looked up in the server's list, so the result is the earliest client
        /// entry that both lists hold. Returns null when they share none or either list is empty.
        /// </summary>
        private static string ChooseAlgorithm(string[] serverList, string[] clientList)
        {
            // Example: with server ["b","a","c"] and client ["a","b"], i=0 finds "a" at j=1, so
            // "a" is returned even though the server prefers "b".
            for (int i = 0; i < clientList.Length; i++)
                for (int j = 0; j < serverList.Length; j++)
                    if (clientList[i] == serverList[j])
                        return serverList[j];
            return null;
        }

        public KeyExchange nwagp(tfhub serverKexInit, out SshKeyExchangeAlgorithm clientKeyExchange, out string kexAlgorithm, out SshHostKeyAlgorithm clientHostKey, out string hostKeyAlgorithm)
        {
            // choose kex algorithm
            kexAlgorithm = ChooseAlgorithm(serverKexInit.xrgfs, this.xrgfs);
            // yesnh maps the chosen name, which is null when there is no common entry, to an
            // algorithm enum. It also outputs the hash, a type selector, the explicit group and
            // the curve or group name that the switch below uses.
            clientKeyExchange = SshCipher.yesnh(kexAlgorithm, out HashingAlgorithmId hash, out int type, out int explicitGroup, out string dhGroup);

            // chose host key algorithm
            hostKeyAlgorithm = ChooseAlgorithm(serverKexInit.ohllh, this.ohllh);
            clientHostKey = SshCipher.uyewo(hostKeyAlgorithm);

            // Returns null before any exchange object is built if either the key exchange or the
            // host key algorithm resolved to None.
            if (clientKeyExchange == SshKeyExchangeAlgorithm.None || clientHostKey == SshHostKeyAlgorithm.None)
                return null;

            // A type of 0 selects xwoym and -1 selects the elliptic-curve exchange. Every other
            // value is passed on as the first argument of DiffieHellmanGroupKeyExchange.
            switch (type)
            {
                case 0: return new xwoym(hostKeyAlgorithm, hash);
                case -1: return new EllipticCurveKeyExchange(hostKeyAlgorithm, dhGroup, hash, explicitGroup);
                default: return new DiffieHellmanGroupKeyExchange(type, hostKeyAlgorithm, hash);
            }
        }

        public lnfvv mqlzi(tfhub serverKexInit)
        {
            // This selects the client-to-server cipher, marked by the true flag. rsvsv repeats the
            // same steps for the server-to-client direction with false.
            string alg = ChooseAlgorithm(serverKexInit.dtqpn, this.dtqpn);
            lnfvv result = new lnfvv(alg, true);
            // Whenever the constructed lnfvv leaves myoiu null, the caller gets null instead of
            // that object.
            return result.myoiu != null ? result : null;
        }

        public lnfvv rsvsv(tfhub serverKexInit)
        {
            string alg = ChooseAlgorithm(serverKexInit.sqikj, this.sqikj);
            lnfvv result = new lnfvv(alg, false);
            return result.myoiu != null ? result : null;
        }

        public dvseh kgnyj(tfhub serverKexInit)
        {
            string alg = ChooseAlgorithm(serverKexInit.okvgz, this.okvgz);
            // MAC selection for one direction. The name, which is null when the lists share
            // nothing, goes to dvseh.eorgl.
            return dvseh.eorgl(alg);
        }

        public dvseh jhmik(tfhub serverKexInit)
        {
            string alg = ChooseAlgorithm(serverKexInit.dcqzm, this.dcqzm);
            return dvseh.eorgl(alg);
        }

        public string hzgrp(tfhub serverKexInit)
        {
            string alg = ChooseAlgorithm(serverKexInit.zlbvw, this.zlbvw);
            // The common name is passed through GetSupportedCompression, so only the zlib variants
            // come back as non-null.
            return GetSupportedCompression(alg);
        }

        public string ftmjj(tfhub serverKexInit)
        {
            string alg = ChooseAlgorithm(serverKexInit.shkvl, this.shkvl);
            return GetSupportedCompression(alg);
        }

        private static string GetSupportedCompression(string c)
        {
            switch (c)
            {
                case "zlib":
                case "zlib@openssh.com":
                    return c;
            }
            return null;
        }

        public tfhub(SshParameters parameters, string welcome)
        {
            // The 16-byte cookie is filled by gksxd.pxdob.
            this.cookie = new byte[16];
            gksxd.pxdob(this.cookie, 0, this.cookie.Length);
            // The host key list is built with both filters set to Any. welcome is passed to the
            // cipher and MAC list builders.
            this.ohllh = parameters.nymzf(true, SshHostKeyAlgorithm.Any, SshHostKeyAlgorithm.Any);
            this.xrgfs = parameters.rmkcu();
            // Chained assignment makes both directions share one array instance, so changing one
            // direction's list changes the other as well.
            this.dtqpn = this.sqikj = parameters.jseoj(welcome);
            this.okvgz = this.dcqzm = parameters.trthj(welcome);
            this.zlbvw = this.shkvl = parameters.cqioq();
            // The language lists are empty in both directions.
            this.languagesClientToServer = this.languagesServerToClient = new string[0];
        }

        public override void nqvsx(idvtn bufferWriter)
        {
            // The order of the fields is fixed by the KEXINIT layout and mirrors the parsing
            // constructor below, read for read.
            eeufy(bufferWriter, 20);
            // Only the cookie is written with the flag set to true. This matches the fixed 16-byte
            // fuify(16) read on parsing, where every other blob uses qgiif.
            vpbhw(bufferWriter, this.cookie, true);
            kydah(bufferWriter, this.xrgfs);
            kydah(bufferWriter, this.ohllh);
            kydah(bufferWriter, this.dtqpn);
            kydah(bufferWriter, this.sqikj);
            kydah(bufferWriter, this.okvgz);
            kydah(bufferWriter, this.dcqzm);
            kydah(bufferWriter, this.zlbvw);
            kydah(bufferWriter, this.shkvl);
            kydah(bufferWriter, this.languagesClientToServer);
            kydah(bufferWriter, this.languagesServerToClient);
            // This is false for locally built messages, because only the parsing constructor sets
            // firstKexPacketFollows.
            aisfn(bufferWriter, this.firstKexPacketFollows);
            // The reserved uint32 at the end of the message is always written as zero.
            surhb(bufferWriter, 0u);
        }

        public tfhub(byte[] buffer, int offset, int count, Encoding encoding)
        {
            mhwqh reader = new mhwqh(buffer, offset, count, encoding);

            byte type = reader.nrumc();
            if (type != (byte)20)
                throw new SshException(usjdr.ProtocolError, string.Format("Unexpected packet {0}.", type));

            // The cookie is read as exactly 16 bytes with no length prefix.
            this.cookie = reader.fuify(16);
            this.xrgfs = reader.hxnig();
            this.ohllh = reader.hxnig();
            this.dtqpn = reader.hxnig();
            this.sqikj = reader.hxnig();
            this.okvgz = reader.hxnig();
            this.dcqzm = reader.hxnig();
            this.zlbvw = reader.hxnig();
            this.shkvl = reader.hxnig();
            this.languagesClientToServer = reader.hxnig();
            this.languagesServerToClient = reader.hxnig();
            this.firstKexPacketFollows = reader.gfqtc();
            // The reserved uint32 is read and discarded so that the reader ends past the whole
            // message.
            reader.zoxhg();
        }

        private byte[] cookie;
        private string[] kexAlgorithms, hostKeyAlgorithms,
            encryptionClientToServer, encryptionServerToClient, macClientToServer, macServerToClient,
            compressionClientToServer, compressionServerToClient, languagesClientToServer, languagesServerToClient;
        private bool firstKexPacketFollows;
    }

    /// <summary>
    /// SSH_MSG_NEWKEYS (type 21) has no fields beyond its type byte.
    /// </summary>
    internal class fadgp : ojmox /* SSH_MSG_NEWKEYS */
    {
        public override void nqvsx(idvtn bufferWriter)
        {
            eeufy(bufferWriter, 21);
        }

        public fadgp()
        {
        }

        public fadgp(byte[] buffer, int offset, int count, Encoding encoding)
        {
            mhwqh reader = new mhwqh(buffer, offset, count, encoding);

            byte type = reader.nrumc();
            if (type != (byte)21)
                throw new SshException(usjdr.ProtocolError, string.Format("Unexpected packet {0}.", type));
        }
    }

    /// <summary>
    /// The plain Diffie-Hellman init message (type 30) carries the client's exchange value e as a
    /// string.
    /// </summary>
    internal class jlopc : ojmox
    {
        private byte[] exchangeValue;

        public override void nqvsx(idvtn bufferWriter)
        {
            eeufy(bufferWriter, 30);
            vpbhw(bufferWriter, this.exchangeValue, false);
        }

        /// <summary>
        /// This gives pjtnc access to the stored value, so it can send the same value under type
        /// 32.
        /// </summary>
        protected byte[] qnbpt()
        {
            return this.exchangeValue;
        }

        public jlopc(byte[] E)
        {
            this.exchangeValue = E;
        }
    }

    /// <summary>
    /// An old-style group exchange request. It uses type 30 with a single uint32 preferred size,
    /// which is why it shares the number with jlopc.
    /// </summary>
    internal class bgaxy : ojmox
    {
        private readonly  int preferredSize;

        public override void nqvsx(idvtn bufferWriter)
        {
            eeufy(bufferWriter, 30);
            // The int is cast to uint, so a size of -1 would be written as 4294967295. Callers
            // therefore pass non-negative sizes.
            surhb(bufferWriter, (uint)this.preferredSize);
        }

        public bgaxy(int size)
        {
            this.preferredSize = size;
        }
    }

    /// <summary>
    /// A group exchange request (type 34) that sends the minimum, preferred and maximum sizes in
    /// that order, each as a uint32.
    /// </summary>
    internal class fkywi : ojmox
    {
        private readonly int minSize;
        private readonly int preferredSize;
        private readonly int maxSize;

        public override void nqvsx(idvtn bufferWriter)
        {
            eeufy(bufferWriter, 34);
            surhb(bufferWriter, (uint)this.minSize);
            surhb(bufferWriter, (uint)this.preferredSize);
            surhb(bufferWriter, (uint)this.maxSize);
        }

        public fkywi(int min, int size, int max)
        {
            this.minSize = min;
            this.preferredSize = size;
            this.maxSize = max;
        }
    }

    /// <summary>
    /// The elliptic-curve init message (type 30) carries the client's ephemeral public key Q_C.
    /// </summary>
    internal class pajjw : ojmox
    {
        private byte[] clientPublicKey;

        public override void nqvsx(idvtn bufferWriter)
        {
            eeufy(bufferWriter, 30);
            vpbhw(bufferWriter, this.clientPublicKey, false);
        }

        protected byte[] rtjws()
        {
            return this.clientPublicKey;
        }

        public pajjw(byte[] Q_C)
        {
            this.clientPublicKey = Q_C;
        }
    }

    /// <summary>
    /// A group exchange group message (type 31). It carries the prime and then the generator, each
    /// read as a byte string and returned unchanged.
    /// </summary>
    internal class iqdng : ojmox
    {
        private readonly byte[] prime;
        private readonly byte[] generator;

        public byte[] srjft()
        {
            return this.prime;
        }

        public byte[] qkvjf()
        {
            return this.generator;
        }

        public iqdng(byte[] buffer, int offset, int count, Encoding encoding)
        {
            mhwqh reader = new mhwqh(buffer, offset, count, encoding);

            byte type = reader.nrumc();
            if (type != (byte)31)
                throw new SshException(usjdr.ProtocolError, string.Format("Unexpected packet {0}.", type));

            this.prime = reader.qgiif();
            this.generator = reader.qgiif();
        }
    }

    /// <summary>
    /// Diffie-Hellman reply holding the host key blob, the server's value f and the signature, in
    /// wire order.
    /// </summary>
    internal class oktby : ojmox
    {
        private byte[] hostKey; // SSH public key
        private byte[] serverValue; // DH parameter 'f'
        private byte[] signature; //	signature

        public byte[] byqhz()  { return serverValue; }
        public byte[] xrzlc()
        {
            int length = this.signature.Length;
            // A 40-byte signature is treated as a bare ssh-dss value, two 20-byte halves with no
            // algorithm-name wrapper. Signatures of any other length skip the check.
            if (length == 40)
            {
                // The host key blob begins with its algorithm name, so reading one string gives
                // the key type.
                mhwqh reader = new mhwqh(hostKey, 0, hostKey.Length, EncodingTools.ASCII);

                string sigName = reader.hgkim();
                if (sigName != "ssh-dss")
                    return signature;

                // The bare value is wrapped as the algorithm name followed by the signature bytes,
                // which is the same shape as a full signature blob.
                idvtn buffer = new idvtn(EncodingTools.ASCII);
                eqhyn(buffer, sigName);
                vpbhw(buffer, signature, false);

                return buffer.ToArray();
            }
            return signature;
        }

        public byte[] zyfem()  { return hostKey; }

        /// <summary>
        /// The expected type is a parameter so that dpwdp can reuse the same three-field layout
        /// under its own message number.
        /// </summary>
        protected oktby(byte[] buffer, int offset, int count, mjinc expectedType, Encoding encoding)
        {
            mhwqh reader = new mhwqh(buffer, offset, count, encoding);

            byte type = reader.nrumc();
            if (type != (byte)expectedType)
                throw new SshException(usjdr.ProtocolError, string.Format("Unexpected packet {0}.", type));

            this.hostKey = reader.qgiif();
            this.serverValue = reader.qgiif();
            this.signature = reader.qgiif();
        }

        public oktby(byte[] buffer, int offset, int count, Encoding encoding) : this(buffer, offset, count, mjinc.KexDHReply, encoding)
        {
        }

    }

    /// <summary>
    /// A group exchange init message (type 32) that sends the value stored by jlopc.
    /// </summary>
    internal class pjtnc : jlopc
    {
        public pjtnc(byte[] E) : base(E)
        {
        }

        public override void nqvsx(idvtn bufferWriter)
        {
            eeufy(bufferWriter, 32);
            var Q_C = qnbpt();
            vpbhw(bufferWriter, Q_C, false);
        }
    }

    /// <summary>
    /// A group exchange reply, parsed with KexDHGexReply as its expected type but with the same
    /// fields as the plain reply.
    /// </summary>
    internal class dpwdp : oktby
    {
        public dpwdp(byte[] buffer, int offset, int count, Encoding encoding) : base(buffer, offset, count, mjinc.KexDHGexReply, encoding)
        {
        }
    }

    /// <summary>
    /// An elliptic-curve reply with the same three-field layout as oktby. Unlike oktby, it returns
    /// the signature exactly as received, with no ssh-dss wrapping.
    /// </summary>
    internal class gowua : ojmox
    {
        private byte[] hostKey; // server's host key blob
        private byte[] serverPublicKey; // server's ephemeral public key
        private byte[] signature; // hash signature

        public byte[] mpyxs()  { return serverPublicKey; }
        public byte[] itwbm()  { return signature; }
        public byte[] dcrue()  { return hostKey; }

        protected gowua(byte[] buffer, int offset, int count, mjinc expectedType, Encoding encoding)
        {
            mhwqh reader = new mhwqh(buffer, offset, count, encoding);

            byte type = reader.nrumc();
            if (type != (byte)expectedType)
                throw new SshException(usjdr.ProtocolError, string.Format("Unexpected packet {0}.", type));

            this.hostKey = reader.qgiif();
            this.serverPublicKey = reader.qgiif();
            this.signature = reader.qgiif();
        }

        /// <summary>
        /// The public constructor expects KexDHReply, so the elliptic-curve reply is accepted under
        /// the same number as the plain Diffie-Hellman reply.
        /// </summary>
        public gowua(byte[] buffer, int offset, int count, Encoding encoding) : this(buffer, offset, count, mjinc.KexDHReply, encoding)
        {
        }
    }

    internal class vchyn : ojmox // SSH_MSG_USERAUTH_BANNER
    {
        public string puuls
        {
            get { return this.bannerText; }
        }

        private string bannerText;

        public vchyn(byte[] buffer, int offset, int count, Encoding encoding)
        {
            mhwqh reader = new mhwqh(buffer, offset, count, encoding);
            byte type = reader.nrumc();
            if (type != (byte)53)
                throw new SshException(usjdr.ProtocolError, string.Format("Unexpected packet {0}.", type));

            string message = reader.hgkim();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < message.Length; i++)
            {
                char ch = message[i];
                // && binds tighter than ||, so this keeps printable characters from 32 up, except
                // DEL (127), and keeps '\n'. For example, "Hi\r\n\x1b[0m" becomes "Hi \n [0m",
                // because CR and ESC are replaced with spaces.
                if (ch >= 32 && ch != 127 || ch == '\n')
                    sb.Append(ch);
                else
                    sb.Append(' ');
            }
            this.bannerText = sb.ToString();

            // The trailing language tag is read and then dropped.
            reader.hgkim();
        }
    }

    /// <summary>
    /// These are the method names that may continue. partialSuccess is true when the last method
    /// succeeded but more methods are required.
    /// </summary>
    internal class dlrqu : ojmox // SSH_MSG_USERAUTH_FAILURE
    {
        private string[] authentications;
        private bool partialSuccess;

        public string[] ltpbi
        {
            get { return this.authentications; }
        }

        public bool bzaxi
        {
            get { return this.partialSuccess; }
        }

        public dlrqu(byte[] buffer, int offset, int count, Encoding encoding)
        {
            mhwqh reader = new mhwqh(buffer, offset, count, encoding);
            byte type = reader.nrumc();
            if (type != (byte)51)
                throw new SshException(usjdr.ProtocolError, string.Format("Unexpected packet {0}.", type));

            authentications = reader.hxnig();
            partialSuccess = reader.gfqtc();
        }
    }

    internal class xhfuv : ojmox
    {
        private string name;
        private string instruction;
        private string language;
        private string[] prompts;
        private bool[] echoes;

        public string uqhod { get { return this.name; } }
        public string bwoou { get { return this.instruction; } }
        public string[] wrhsj { get { return this.prompts; } }
        public bool[] vmnkz { get { return this.echoes; } }

        public xhfuv(byte[] buffer, int offset, int count, Encoding encoding)
        {
            mhwqh reader = new mhwqh(buffer, offset, count, encoding);
            byte type = reader.nrumc();
            if (type != (byte)60)
                throw new SshException(usjdr.ProtocolError, string.Format("Unexpected packet {0}.", type));

            name = reader.hgkim();
            instruction = reader.hgkim();
            // The language tag is stored but has no accessor.
            language = reader.hgkim();

            uint promptCount = reader.zoxhg();
            // The count is capped at 1024 before any array is allocated, so a large value from the
            // wire cannot force a huge allocation. A count of zero gives two empty arrays.
            if (promptCount > 1024)
                throw new InvalidOperationException();

            prompts = new string[promptCount];
            echoes = new bool[promptCount];

            // prompts and echoes are parallel arrays. The echo flag at index i belongs to the
            // prompt at index i.
            for (int i = 0; i < prompts.Length; i++)
            {
                prompts[i] = reader.hgkim();
                echoes[i] = reader.gfqtc();
            }
        }
    }

    internal class anqxm : ojmox /* SSH_MSG_USERAUTH_INFO_RESPONSE */
    {

        private string[] responses;

        public override void nqvsx(idvtn bufferWriter)
        {
            // The count is written first, then each response in order. The server matches
            // responses to prompts by position.
            eeufy(bufferWriter, 61);
            surhb(bufferWriter, (uint)responses.Length);
            for (int i = 0; i < responses.Length; i++)
                eqhyn(bufferWriter, responses[i]);
        }

        /// <summary>
        /// Calling this with no arguments sends a count of zero and no strings.
        /// </summary>
        public anqxm(params string[] responses)
        {
            this.responses = responses;
        }
    }

    /// <summary>
    /// A GSSAPI response parsed under type 60. xhfuv also checks for 60, so the type byte alone
    /// does not tell the two messages apart.
    /// </summary>
    internal class fapab : ojmox
    {
        private ObjectIdentifier mechanism;

        public ObjectIdentifier lfjlj
        {
            get { return this.mechanism; }
        }

        public fapab(byte[] buffer, int offset, int count, Encoding encoding)
        {
            mhwqh reader = new mhwqh(buffer, offset, count, encoding);

            byte type = reader.nrumc();
            if (type != (byte)60)
                throw new SshException(usjdr.ProtocolError, string.Format("Unexpected packet {0}.", type));

            // The mechanism arrives as a byte string and is parsed with ObjectIdentifier.Parse.
            byte[] p = reader.qgiif();
            this.mechanism = ObjectIdentifier.Parse(p);
        }
    }
}
