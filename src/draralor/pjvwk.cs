/*
 * Reads and writes an extension of type hvxvq.qgalo in two shapes: a single selected version when
 * the parent handshake type is wiesh.jcxyg, and a list of versions otherwise. Casting a vdxbb to
 * this struct parses its raw data according to the parent type. The implicit conversion back goes
 * through qtcjd, which pairs the value with a writer lambda and the body length. Both parsers
 * start by reading a short length that must fall between 2 and 254.
 */
namespace draralor {
    using System;
    using Rebex.IO;
    using Rebex.Net;
    using Rebex.Security.Cryptography;
    using Rebex.Utils;

    internal struct pjvwk : IEquatable<pjvwk> {
        /// <summary>
        /// Bounds checked against the leading short length in both parsers.
        /// </summary>
        private const int MinDataLength = 2;
        private const int MaxDataLength = 0xFE;

        public static implicit operator vdxbb(pjvwk supportedVersionsExtension) => supportedVersionsExtension.qtcjd();
        public static explicit operator pjvwk(vdxbb extension) => FromExtension(extension);

        private static pjvwk FromExtension(vdxbb extension) {
            // A wrong extension type is reported as InvalidCastException, matching the explicit
            // cast that calls this method.
            if (extension.fhyzd != hvxvq.qgalo) throw new InvalidCastException();
            dzieq<byte> data = extension.cnvrn;
            wiesh parentType = extension.flena;
            if (parentType != wiesh.jcxyg) return ParseVersionList(data, parentType);
            return ParseSelectedVersion(data, parentType);
        }

        [ReadOnlyField]
        private wiesh handshakeType;
        [ReadOnlyField]
        private dzieq<fwocq> versions;
        [ReadOnlyField]
        private fwocq selectedVersion;
        /// <summary>
        /// The constructors make exactly one of hasVersionList and hasSelectedVersion true; both
        /// are false in default(pjvwk).
        /// </summary>
        [ReadOnlyField]
        private bool hasVersionList;
        [ReadOnlyField]
        private bool hasSelectedVersion;
        /// <summary>
        /// False only in default(pjvwk); qtcjd refuses to encode such a value.
        /// </summary>
        [ReadOnlyField]
        private bool isInitialized;

        public pjvwk(dzieq<fwocq> versions, wiesh handshakeType) : this() {
            if (versions.hgfpu) throw new ArgumentNullException(nameof(versions));
            this.handshakeType = handshakeType;
            this.versions = versions;
            this.isInitialized = true;
            this.hasSelectedVersion = false;
            this.hasVersionList = true;
        }

        public pjvwk(fwocq selectedVersion, wiesh parentHeaderType) : this() {
            this.handshakeType = parentHeaderType;
            this.selectedVersion = selectedVersion;
            this.isInitialized = true;
            this.hasSelectedVersion = true;
            this.hasVersionList = false;
        }

        public dzieq<fwocq> vlfim => this.versions;
        public fwocq rudni => this.selectedVersion;
        public bool qsgrp => this.hasVersionList;
        public bool rfnow => this.hasSelectedVersion;
        public bool cyuhb => this.isInitialized;
        public static Func<vdxbb, pjvwk> zhwwp => fromExtensionFactory;
        [ReadOnlyField]
        private static Func<vdxbb, pjvwk> fromExtensionFactory = FromExtension;

        public vdxbb qtcjd() {
            // An uninitialized default value is reported through ywjvt.yavjm instead of being
            // encoded.
            if (!this.cyuhb) ywjvt.yavjm<pjvwk>();
            ushort length;
            // rfnow chooses the writer. Both writer factories set length through the out parameter
            // before returning, so it is ready to pass to hntcv.
            Action<estfw> writer = this.rfnow ? CreateSelectedVersionWriter(out length) : CreateVersionListWriter(out length);
            return new hntcv<pjvwk>(hvxvq.qgalo, this, writer, this.handshakeType, length);
        }

        /// <summary>
        /// Compares the versions, the selected version and the three flags, but not handshakeType.
        /// GetHashCode uses the same fields, so equal values hash equally.
        /// </summary>
        public bool Equals(pjvwk other) { if (!this.vlfim.Equals(other.vlfim) || this.rudni != other.rudni || this.qsgrp != other.qsgrp || this.rfnow != other.rfnow) return false; return this.cyuhb == other.cyuhb; }
        public override bool Equals(object obj) { if (object.ReferenceEquals(null, obj)) return false; return (obj is pjvwk) && Equals((pjvwk)obj); }

        public override int GetHashCode() { unchecked {
            int hash = this.vlfim.GetHashCode();
            hash = (hash * 397) ^ (ushort)this.rudni;
            hash = (hash * 397) ^ this.qsgrp.GetHashCode();
            hash = (hash * 397) ^ this.rfnow.GetHashCode();
            hash = (hash * 397) ^ this.cyuhb.GetHashCode();
            return hash; } }

        private static pjvwk ParseVersionList(dzieq<byte> data, wiesh parentType) {
            using (hywmj reader = uduht.uonkx.zgjxp(data)) {
                short length = reader.ihlyd();
                if (length < MinDataLength || length > MaxDataLength) throw new iqeyd("Invalid raw (byte[]) data for extension.");
                byte listLength = reader.kpspf();
                // Each version takes 2 bytes, so the list length must be even. For example, 4
                // gives a count of 2, while 3 is rejected.
                if (IsOdd(listLength)) throw new iqeyd("Invalid raw (byte[]) data for extension.");
                int count = listLength / 2;
                fwocq[] list = xawuw.yyunw<fwocq>(reader, versionReader, count);
                // After count versions are read, xawuw.lbnql must accept the reader's state, or
                // the data is rejected.
                if (!xawuw.lbnql(reader)) throw new iqeyd("Invalid raw (byte[]) data for extension.");
                return new pjvwk((dzieq<fwocq>)list, parentType);
            }
        }

        [ReadOnlyField]
        private static Func<hywmj, fwocq> versionReader = ReadVersion;
        private static fwocq ReadVersion(hywmj reader) => (fwocq)reader.wiroe();
        private static bool IsOdd(byte value) => (value % 2) != 0;

        private static pjvwk ParseSelectedVersion(dzieq<byte> data, wiesh parentType) {
            hywmj reader = uduht.uonkx.zgjxp(data);
            short length = reader.ihlyd();
            if (length < MinDataLength || length > MaxDataLength) throw new iqeyd("Invalid raw (byte[]) data for extension.");
            fwocq version = (fwocq)reader.wiroe();
            return new pjvwk(version, parentType);
        }

        private Action<estfw> CreateVersionListWriter(out ushort length) {
            dzieq<fwocq> list = this.vlfim;
            // For two versions, listLength is 4 and the reported length is 5 (1 list-length byte
            // plus 4 version bytes). The lambda writes 5 as a ushort, then 4 as a byte, then each
            // version as a ushort.
            int listLength = list.pgxxk * 2;
            ushort totalLength = (ushort)(listLength + 1);
            length = totalLength;
            // The list and both lengths are captured now, so every later call of the lambda writes
            // the same values.
            return (estfw writer) => {
                writer.wmfah(totalLength);
                writer.inwhm((byte)listLength);
                list.ftian((fwocq version) => writer.wmfah((ushort)version));
            };
        }

        private Action<estfw> CreateSelectedVersionWriter(out ushort length) {
            // The selected form always reports length 2. The lambda writes 2 as a ushort, then the
            // version as a ushort.
            length = 2;
            fwocq version = this.rudni;
            return (estfw writer) => { writer.wmfah(2); writer.wmfah((ushort)version); };
        }

    }
}
