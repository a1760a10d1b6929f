/*
 * Defines value types for several extension payloads, each pairing an IsInitialized flag with its
 * data and value-based equality. For the key share, named group list, post-handshake marker and
 * pre-shared key types, Parse does the reading. It checks the extension's fhyzd code, opens a
 * reader on the raw cnvrn bytes and reads a 16-bit length. It then decodes the body and requires
 * xawuw.lbnql to accept the reader. ToExtension goes the other way, wrapping the value and a
 * writer delegate in hntcv. Conversion operators and static Func properties all route to these two
 * methods. drfxw holds the identity and binder lists that ciipq uses in the form tagged
 * wiesh.eprpw, while OidFilter and OidFiltersExtension only store and compare data.
 */
using System;
using Rebex.Utils;

namespace draralor
{
    /// <summary>
    /// Holds one lbqgu share for the extension coded hvxvq.mnadf; a default instance has
    /// IsInitialized false and no share, and ToExtension refuses it.
    /// </summary>
    internal struct gynnq : IEquatable<gynnq>
    {
        [ReadOnlyField]
        bool isInitialized;
        [ReadOnlyField]
        lbqgu serverShare;
        /// <summary>
        /// Rejects a share whose pregu flag is false, so every instance built through this
        /// constructor carries a share; only default(gynnq) lacks one.
        /// </summary>
        public gynnq(lbqgu serverShare)
            : this()
        {
            if (!serverShare.pregu)
            {
                throw new ArgumentNullException("serverShare");
            }
            this.serverShare = serverShare;
            this.isInitialized = true;
        }
        public bool IsInitialized
        {
            get
            {
                return this.isInitialized;
            }
        }
        public lbqgu tpjkb
        {
            get
            {
                return this.serverShare;
            }
        }
        /// <summary>
        /// Exposes Parse as a delegate for callers that take a converter from vdxbb; the backing
        /// static field is initialized before the type is first used.
        /// </summary>
        public static Func<vdxbb, gynnq> gyevf
        {
            get
            {
                return gynnq.converter;
            }
        }
        /// <summary>
        /// Though implicit, this conversion runs Parse and so throws InvalidCastException for a
        /// different extension code, or iqeyd for malformed bytes.
        /// </summary>
        public static implicit operator gynnq(vdxbb extension)
        {
            return gynnq.Parse(extension);
        }
        /// <summary>
        /// Reads the 16-bit body length first; a zero length is rejected before lbqgu.jhexh reads
        /// the share. After the share, xawuw.lbnql must accept the reader, otherwise the data is
        /// rejected with the same message.
        /// </summary>
        static gynnq Parse(vdxbb extension)
        {
            if (extension.fhyzd != hvxvq.mnadf)
            {
                throw new InvalidCastException();
            }
            using (hywmj reader = uduht.uonkx.zgjxp(extension.cnvrn))
            {
                ushort val = reader.wiroe();
                if (val == 0)
                {
                    throw new iqeyd("Invalid raw (byte[]) data for extension.");
                }
                lbqgu share = lbqgu.jhexh(reader);
                if (!xawuw.lbnql(reader))
                {
                    throw new iqeyd("Invalid raw (byte[]) data for extension.");
                }
                return new gynnq(share);
            }
        }
        public static implicit operator vdxbb(gynnq keyShareServerHelloExtension)
        {
            return keyShareServerHelloExtension.ToExtension();
        }
        /// <summary>
        /// Checks both the flag and the share, since default(gynnq) has neither. The share and its
        /// fkgxk length are copied into locals because an anonymous function inside a struct cannot
        /// use this. The delegate writes that length as a 16-bit prefix and then the share via
        /// wpdmk, and the same length goes to hntcv along with wiesh.tlspl.
        /// </summary>
        public vdxbb ToExtension()
        {
            if (!this.IsInitialized || !this.tpjkb.pregu)
            {
                throw new InvalidOperationException("Invalid (uninitialized) extension.");
            }
            lbqgu share = this.tpjkb;
            ushort length = share.fkgxk();
            return new hntcv<gynnq>(hvxvq.mnadf, this, (estfw stream) =>
            {
                stream.wmfah(length);
                share.wpdmk(stream);
            }, wiesh.tlspl, length);
        }
        /// <summary>
        /// Equality and hashing look only at the share, so two default instances compare equal.
        /// </summary>
        public bool Equals(gynnq other)
        {
            return this.tpjkb.Equals(other.tpjkb);
        }
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is gynnq && this.Equals((gynnq)obj);
        }
        public override int GetHashCode()
        {
            return this.tpjkb.GetHashCode();
        }
        [ReadOnlyField]
        static Func<vdxbb, gynnq> converter = new Func<vdxbb, gynnq>(gynnq.Parse);
    }
    /// <summary>
    /// Holds a list of hyeyu values written as 16-bit codes, for the extension coded hvxvq.utfij.
    /// MinListLength is the smallest list field in bytes, enough for one entry.
    /// </summary>
    internal struct xcyjm : IEquatable<xcyjm>
    {
        public const int MinListLength = 2;
        public const int MaxListLength = 65535;
        [ReadOnlyField]
        dzieq<hyeyu> namedGroups;
        [ReadOnlyField]
        bool isInitialized;
        /// <summary>
        /// Only the list's hgfpu flag is checked; the entries themselves are stored as given.
        /// </summary>
        public xcyjm(dzieq<hyeyu> list)
            : this()
        {
            if (list.hgfpu)
            {
                throw new ArgumentNullException("list");
            }
            this.namedGroups = list;
            this.isInitialized = true;
        }
        public bool IsInitialized
        {
            get
            {
                return this.isInitialized;
            }
        }
        public dzieq<hyeyu> hwovw
        {
            get
            {
                return this.namedGroups;
            }
        }
        public static Func<vdxbb, xcyjm> nsclk
        {
            get
            {
                return xcyjm.converter;
            }
        }
        public static implicit operator vdxbb(xcyjm namedGroupExtension)
        {
            return namedGroupExtension.ToExtension();
        }
        public static explicit operator xcyjm(vdxbb extension)
        {
            return xcyjm.Parse(extension);
        }
        /// <summary>
        /// Body layout is an outer 16-bit length, then a 16-bit list length in bytes, then two
        /// bytes per entry. The outer length must be at least 2 to cover the inner length field.
        /// The list length must be at least 2 and even. For example, 6 bytes gives 3 entries, read
        /// by xawuw.yyunw through ReadNamedGroup, while an odd value such as 5 is rejected before
        /// any entry is read.
        /// </summary>
        static xcyjm Parse(vdxbb extension)
        {
            if (extension.fhyzd != hvxvq.utfij)
            {
                throw new InvalidCastException();
            }
            dzieq<byte> rawData = extension.cnvrn;
            using (hywmj reader = uduht.uonkx.zgjxp(rawData))
            {
                ushort val = reader.wiroe();
                if (val < 2)
                {
                    throw new iqeyd("Invalid raw (byte[]) data for extension.");
                }
                ushort listLengthInBytes = reader.wiroe();
                if (listLengthInBytes < 2 || listLengthInBytes > MaxListLength || xcyjm.IsOdd(listLengthInBytes))
                {
                    throw new iqeyd("Invalid raw (byte[]) data for extension.");
                }
                int listLengthInItems = (int)(listLengthInBytes / 2);
                hyeyu[] list = xawuw.yyunw(reader, new Func<hywmj, hyeyu>(xcyjm.ReadNamedGroup), listLengthInItems);
                if (!xawuw.lbnql(reader))
                {
                    throw new iqeyd("Invalid raw (byte[]) data for extension.");
                }
                return new xcyjm((dzieq<hyeyu>)list);
            }
        }
        /// <summary>
        /// Each entry is one 16-bit value converted to hyeyu by a cast.
        /// </summary>
        static hyeyu ReadNamedGroup(hywmj reader)
        {
            return (hyeyu)reader.wiroe();
        }
        static bool IsOdd(ushort value)
        {
            return value % 2 != 0;
        }
        /// <summary>
        /// Computes sizes up front: with 3 groups the list field is 6 bytes and the body length 8,
        /// so the delegate writes 8, then 6, then the three codes, ten bytes in all. Locals stand
        /// in for fields because the anonymous method cannot reach this inside a struct. Unlike
        /// gynnq and ciipq, no wiesh value is passed to hntcv here.
        /// </summary>
        public vdxbb ToExtension()
        {
            if (!this.IsInitialized)
            {
                // The uninitialized case is handed to ywjvt.yavjm before the list is read.
                ywjvt.yavjm<xcyjm>();
            }
            dzieq<hyeyu> groups = this.hwovw;
            int listFieldLength = (ushort)groups.pgxxk * 2;
            ushort extensionLength = (ushort)(listFieldLength + 2);
            return new hntcv<xcyjm>(hvxvq.utfij, this, delegate(estfw stream)
            {
                stream.wmfah(extensionLength);
                stream.wmfah((ushort)listFieldLength);
                groups.ftian(delegate(hyeyu namedGroup)
                {
                    stream.wmfah((ushort)namedGroup);
                });
            }, extensionLength);
        }
        /// <summary>
        /// Equality and hashing defer to the list's own Equals and GetHashCode.
        /// </summary>
        public bool Equals(xcyjm other)
        {
            return this.hwovw.Equals(other.hwovw);
        }
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is xcyjm && this.Equals((xcyjm)obj);
        }
        public override int GetHashCode()
        {
            return this.hwovw.GetHashCode();
        }
        [ReadOnlyField]
        static Func<vdxbb, xcyjm> converter = new Func<vdxbb, xcyjm>(xcyjm.Parse);
    }
    /// <summary>
    /// Pairs a list of ibwxs identities with a list of gzcdq binders, one binder per identity. The
    /// length constants bound each list's byte length when read, and LengthMismatchMessage repeats
    /// the text used when the counts differ.
    /// </summary>
    internal struct drfxw : IEquatable<drfxw>
    {
        public const int MinIdentitiesLength = 7;
        public const int MaxIdentitiesLength = 65535;
        public const int MinBindersLength = 33;
        public const int MaxBindersLength = 65535;
        public const string LengthMismatchMessage = "Identities and binders should have same length.";
        [ReadOnlyField]
        dzieq<ibwxs> identities;
        [ReadOnlyField]
        dzieq<gzcdq> binders;
        [ReadOnlyField]
        bool isInitialized;
        /// <summary>
        /// Each list must have hgfpu unset and must hold no element whose zxsug or ucdqw flag is
        /// false, as found by yrjuo; then the pgxxk counts must match. All three failures throw
        /// ArgumentException.
        /// </summary>
        public drfxw(dzieq<ibwxs> identities, dzieq<gzcdq> binders)
            : this()
        {
            if (identities.hgfpu || identities.yrjuo((ibwxs identity) => !identity.zxsug))
            {
                throw new ArgumentException("identities");
            }
            if (binders.hgfpu || binders.yrjuo((gzcdq binder) => !binder.ucdqw))
            {
                throw new ArgumentException("binders");
            }
            if (identities.pgxxk != binders.pgxxk)
            {
                throw new ArgumentException("Identities and binders should have same length.");
            }
            this.identities = identities;
            this.binders = binders;
            this.isInitialized = true;
        }
        public dzieq<ibwxs> qdsai
        {
            get
            {
                return this.identities;
            }
        }
        public dzieq<gzcdq> yobmx
        {
            get
            {
                return this.binders;
            }
        }
        public bool IsInitialized
        {
            get
            {
                return this.isInitialized;
            }
        }
        public bool Equals(drfxw other)
        {
            return this.qdsai.Equals(other.qdsai) && this.yobmx.Equals(other.yobmx);
        }
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is drfxw && this.Equals((drfxw)obj);
        }
        /// <summary>
        /// Uses a multiply-by-397-then-xor mix, so swapping the identity and binder hashes changes
        /// the result.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.qdsai.GetHashCode() * 397) ^ this.yobmx.GetHashCode();
        }
        /// <summary>
        /// Counts a 2-byte length prefix for each list plus the summed item sizes: one 7-byte
        /// identity and one 33-byte binder give 2 + 7 + 2 + 33 = 44.
        /// </summary>
        public int GetLength()
        {
            this.EnsureInitialized();
            return 2 + this.SumIdentitiesLength() + 2 + this.SumBindersLength();
        }
        /// <summary>
        /// Writes in the order Read expects. First come the identities' summed length and each
        /// identity, then the binders' summed length and each binder via sexxq. The null check runs
        /// before the initialization check.
        /// </summary>
        public void Write(estfw stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            this.EnsureInitialized();
            this.WriteIdentities(stream);
            stream.wmfah(this.SumBindersLength());
            this.binders.ftian(delegate(gzcdq binder)
            {
                binder.sexxq(stream);
            });
        }
        /// <summary>
        /// Each list is preceded by its length in bytes, at least 7 for identities and 33 for
        /// binders. That byte count goes to xawuw.xrbcd with ibwxs.vgust or gzcdq.inkio to read the
        /// items. The constructor runs last, so a count mismatch surfaces as ArgumentException
        /// rather than iqeyd. No xawuw.lbnql check is made here; ParseOfferedPsks does it
        /// afterwards.
        /// </summary>
        public static drfxw Read(hywmj bigEndianDataReader)
        {
            if (bigEndianDataReader == null)
            {
                throw new ArgumentNullException("bigEndianDataReader");
            }
            ushort identitiesLength = bigEndianDataReader.wiroe();
            if (identitiesLength < 7 || identitiesLength > 65535)
            {
                throw new iqeyd("Invalid raw (byte[]) data for extension.");
            }
            dzieq<ibwxs> identities = xawuw.xrbcd(bigEndianDataReader, new Func<hywmj, ibwxs>(ibwxs.vgust), identitiesLength);
            ushort bindersLength = bigEndianDataReader.wiroe();
            if (bindersLength < 33 || bindersLength > 65535)
            {
                throw new iqeyd("Invalid raw (byte[]) data for extension.");
            }
            dzieq<gzcdq> binders = xawuw.xrbcd(bigEndianDataReader, new Func<hywmj, gzcdq>(gzcdq.inkio), bindersLength);
            return new drfxw(identities, binders);
        }
        /// <summary>
        /// Gives the size of the binders field at the end of Write's output, its 2-byte prefix plus
        /// the binders: for example, 35 for a single 33-byte binder. Unlike GetLength, it skips
        /// EnsureInitialized.
        /// </summary>
        public int GetBindersFieldLength()
        {
            return 2 + this.SumBindersLength();
        }
        void WriteIdentities(estfw stream)
        {
            stream.wmfah(this.SumIdentitiesLength());
            this.identities.ftian(delegate(ibwxs identity)
            {
                identity.fusje(stream);
            });
        }
        void EnsureInitialized()
        {
            if (!this.IsInitialized)
            {
                ywjvt.yavjm<drfxw>();
            }
        }
        /// <summary>
        /// Both sums add each item's own size via ohwba and narrow to ushort, the type of the
        /// 16-bit prefix written ahead of each list.
        /// </summary>
        ushort SumBindersLength()
        {
            return (ushort)this.binders.ohwba((gzcdq binder) => binder.syyya());
        }
        ushort SumIdentitiesLength()
        {
            return (ushort)this.identities.ohwba((ibwxs identity) => identity.tewyf());
        }
    }
    /// <summary>
    /// Stores an OID and its values as byte lists with value-based equality; no encoding or parsing
    /// is defined on it.
    /// </summary>
    internal struct OidFilter : IEquatable<OidFilter>
    {
        [ReadOnlyField]
        bool isInitialized;
        [ReadOnlyField]
        dzieq<byte> certificateExtensionOid;
        [ReadOnlyField]
        dzieq<byte> certificateExtensionValues;
        /// <summary>
        /// A null argument is detected by comparing with a null byte[] converted to
        /// dzieq&lt;byte&gt;; either argument equal to it throws ArgumentNullException.
        /// </summary>
        public OidFilter(dzieq<byte> certificateExtensionOid, dzieq<byte> certificateExtensionValues)
            : this()
        {
            if (certificateExtensionOid == (dzieq<byte>)(byte[])null)
            {
                throw new ArgumentNullException("certificateExtensionOid");
            }
            if (certificateExtensionValues == (dzieq<byte>)(byte[])null)
            {
                throw new ArgumentNullException("certificateExtensionValues");
            }
            this.certificateExtensionOid = certificateExtensionOid;
            this.certificateExtensionValues = certificateExtensionValues;
            this.isInitialized = true;
        }
        public bool IsInitialized
        {
            get
            {
                return this.isInitialized;
            }
        }
        public dzieq<byte> CertificateExtensionOid
        {
            get
            {
                return this.certificateExtensionOid;
            }
        }
        public dzieq<byte> CertificateExtensionValues
        {
            get
            {
                return this.certificateExtensionValues;
            }
        }
        public bool Equals(OidFilter other)
        {
            return this.CertificateExtensionOid.Equals(other.CertificateExtensionOid) && this.CertificateExtensionValues.Equals(other.CertificateExtensionValues);
        }
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is OidFilter && this.Equals((OidFilter)obj);
        }
        /// <summary>
        /// The hash combines both lists with the same 397 mix, matching Equals, which requires both
        /// lists to be equal.
        /// </summary>
        public override int GetHashCode()
        {
            dzieq<byte> oid = this.CertificateExtensionOid;
            return (oid.GetHashCode() * 397) ^ this.CertificateExtensionValues.GetHashCode();
        }
    }
    /// <summary>
    /// Wraps a list of OidFilter entries; the only rule enforced is the hgfpu check in the
    /// constructor, and equality defers to the list.
    /// </summary>
    internal struct OidFiltersExtension : IEquatable<OidFiltersExtension>
    {
        [ReadOnlyField]
        readonly bool isInitialized;
        [ReadOnlyField]
        readonly dzieq<OidFilter> filters;
        public OidFiltersExtension(dzieq<OidFilter> filters)
            : this()
        {
            if (filters.hgfpu)
            {
                throw new ArgumentNullException("filters");
            }
            this.filters = filters;
            this.isInitialized = true;
        }
        public dzieq<OidFilter> Filters
        {
            get
            {
                return this.filters;
            }
        }
        public bool IsInitialized
        {
            get
            {
                return this.isInitialized;
            }
        }
        public bool Equals(OidFiltersExtension other)
        {
            return this.Filters.Equals(other.Filters);
        }
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is OidFiltersExtension && this.Equals((OidFiltersExtension)obj);
        }
        public override int GetHashCode()
        {
            return this.Filters.GetHashCode();
        }
    }
    /// <summary>
    /// Carries no data, since the extension coded hvxvq.hxknf has an empty body. Every instance
    /// equals every other and all share the type's hash, which keeps Equals and GetHashCode
    /// consistent.
    /// </summary>
    internal struct rlhzq : IEquatable<rlhzq>
    {
        public static Func<vdxbb, rlhzq> iivoa
        {
            get
            {
                return rlhzq.converter;
            }
        }
        public bool Equals(rlhzq other)
        {
            return true;
        }
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is rlhzq && this.Equals((rlhzq)obj);
        }
        public override int GetHashCode()
        {
            return this.GetType().GetHashCode();
        }
        public static implicit operator vdxbb(rlhzq postHandshakeAuthExtension)
        {
            return postHandshakeAuthExtension.ToExtension();
        }
        public static implicit operator rlhzq(vdxbb extension)
        {
            return rlhzq.Parse(extension);
        }
        /// <summary>
        /// The body length must be exactly zero and xawuw.lbnql must accept the reader; either
        /// failure throws iqeyd. A fresh default value is returned, since there is nothing to keep.
        /// </summary>
        static rlhzq Parse(vdxbb extension)
        {
            if (extension.fhyzd != hvxvq.hxknf)
            {
                throw new InvalidCastException();
            }
            using (hywmj reader = uduht.uonkx.zgjxp(extension.cnvrn))
            {
                ushort val = reader.wiroe();
                if (val != 0 || !xawuw.lbnql(reader))
                {
                    throw new iqeyd("Invalid raw (byte[]) data for extension.");
                }
                return default(rlhzq);
            }
        }
        /// <summary>
        /// Writes only a zero 16-bit length and declares a body length of 0 to hntcv; no wiesh
        /// value is passed.
        /// </summary>
        public vdxbb ToExtension()
        {
            return new hntcv<rlhzq>(hvxvq.hxknf, this, delegate(estfw x)
            {
                x.wmfah(0);
            }, (ushort)0);
        }
        [ReadOnlyField]
        static Func<vdxbb, rlhzq> converter = new Func<vdxbb, rlhzq>(rlhzq.Parse);
    }
    /// <summary>
    /// Holds one of two forms: offered PSKs as a drfxw with an isTruncated flag, or a single
    /// selected identity index. pzwrj and wstrj report which form was built; default(ciipq) has
    /// neither and IsInitialized false.
    /// </summary>
    internal struct ciipq : IEquatable<ciipq>
    {
        const int EmptyValue = 0;
        [ReadOnlyField]
        bool isInitialized;
        [ReadOnlyField]
        drfxw offeredPsks;
        [ReadOnlyField]
        bool isTruncated;
        [ReadOnlyField]
        ushort selectedIdentity;
        [ReadOnlyField]
        bool hasOfferedPsks;
        [ReadOnlyField]
        bool hasSelectedIdentity;
        /// <summary>
        /// Requires an initialized drfxw, which carries matching identity and binder counts.
        /// isTruncated is only stored here and read back through IsTruncated.
        /// </summary>
        internal ciipq(drfxw offeredPsks, bool isTruncated)
            : this()
        {
            if (!offeredPsks.IsInitialized)
            {
                throw new ArgumentException("offeredPsks");
            }
            this.offeredPsks = offeredPsks;
            this.isTruncated = isTruncated;
            this.isInitialized = true;
            this.hasOfferedPsks = true;
            this.hasSelectedIdentity = false;
        }
        /// <summary>
        /// ParseOfferedPsks also uses this constructor, so parsed PSK lists always come back with
        /// IsTruncated false.
        /// </summary>
        internal ciipq(drfxw offeredPsks)
            : this(offeredPsks, false)
        {
        }
        /// <summary>
        /// Any ushort is accepted, including 0; the value is not checked against an identity list.
        /// </summary>
        public ciipq(ushort selectedIdentity)
            : this()
        {
            this.selectedIdentity = selectedIdentity;
            this.isInitialized = true;
            this.hasSelectedIdentity = true;
            this.hasOfferedPsks = false;
        }
        public drfxw lxpvl
        {
            get
            {
                return this.offeredPsks;
            }
        }
        public ushort oyuxg
        {
            get
            {
                return this.selectedIdentity;
            }
        }
        public bool IsInitialized
        {
            get
            {
                return this.isInitialized;
            }
        }
        public bool pzwrj
        {
            get
            {
                return this.hasOfferedPsks;
            }
        }
        public bool wstrj
        {
            get
            {
                return this.hasSelectedIdentity;
            }
        }
        public bool IsTruncated
        {
            get
            {
                return this.isTruncated;
            }
        }
        public static Func<vdxbb, ciipq> nsler
        {
            get
            {
                return ciipq.converter;
            }
        }
        /// <summary>
        /// Two fixed 2-byte fields plus the body: the selected identity form gives 2 + 2 + 2 = 6,
        /// and an offered list whose drfxw.GetLength is 44 gives 48.
        /// </summary>
        public int GetLength()
        {
            return 2 + 2 + (this.pzwrj ? this.lxpvl.GetLength() : 2);
        }
        /// <summary>
        /// Returns the binders field size from drfxw.GetBindersFieldLength for the offered form,
        /// and 0 for the selected identity form.
        /// </summary>
        public int kkkcl()
        {
            if (!this.pzwrj)
            {
                return 0;
            }
            return this.lxpvl.GetBindersFieldLength();
        }
        /// <summary>
        /// Compares the identity index and the drfxw but not isTruncated or the form flags; the
        /// hash uses the same two parts.
        /// </summary>
        public bool Equals(ciipq other)
        {
            return this.oyuxg == other.oyuxg && this.lxpvl.Equals(other.lxpvl);
        }
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is ciipq && this.Equals((ciipq)obj);
        }
        public override int GetHashCode()
        {
            return (this.lxpvl.GetHashCode() * 397) ^ this.oyuxg.GetHashCode();
        }
        public static implicit operator vdxbb(ciipq presharedKeyExtension)
        {
            return presharedKeyExtension.ToExtension();
        }
        public static explicit operator ciipq(vdxbb extension)
        {
            return ciipq.Parse(extension);
        }
        /// <summary>
        /// The choice of form rests on pzwrj alone, so a value built from a selected identity
        /// always takes CreateServerExtension.
        /// </summary>
        public vdxbb ToExtension()
        {
            if (!this.IsInitialized)
            {
                ywjvt.yavjm<ciipq>();
            }
            if (this.pzwrj)
            {
                return this.CreateClientExtension();
            }
            return this.CreateServerExtension();
        }
        /// <summary>
        /// After a body length of at least 2, the extension's flena picks the layout: wiesh.eprpw
        /// means an offered PSK list, and any other value a selected identity. The same pairing
        /// appears in ToExtension, where the offered form passes eprpw and the selected form tlspl.
        /// </summary>
        static ciipq Parse(vdxbb extension)
        {
            if (extension.fhyzd != hvxvq.cnyjs)
            {
                throw new InvalidCastException();
            }
            using (hywmj reader = uduht.uonkx.zgjxp(extension.cnvrn))
            {
                ushort dataLength = reader.wiroe();
                if (dataLength < 2)
                {
                    throw new iqeyd("Invalid raw (byte[]) data for extension.");
                }
                return extension.flena == wiesh.eprpw ? ciipq.ParseOfferedPsks(reader) : ciipq.ParseSelectedIdentity(reader);
            }
        }
        /// <summary>
        /// The body is always 2 bytes: a length prefix of 2, then the 16-bit identity. The field is
        /// copied to a local because the anonymous method cannot capture this in a struct.
        /// </summary>
        vdxbb CreateServerExtension()
        {
            ushort identity = this.selectedIdentity;
            return new hntcv<ciipq>(hvxvq.cnyjs, this, delegate(estfw stream)
            {
                stream.wmfah(2);
                stream.wmfah(identity);
            }, wiesh.tlspl, (ushort)2);
        }
        /// <summary>
        /// The delegate writes the drfxw.GetLength value as a prefix, e.g. 44, followed by
        /// drfxw.Write's identities and binders, so 46 bytes in all. The same 44 is passed to hntcv
        /// with wiesh.eprpw.
        /// </summary>
        vdxbb CreateClientExtension()
        {
            drfxw psks = this.offeredPsks;
            ushort length = (ushort)psks.GetLength();
            return new hntcv<ciipq>(hvxvq.cnyjs, this, delegate(estfw stream)
            {
                stream.wmfah(length);
                psks.Write(stream);
            }, wiesh.eprpw, length);
        }
        /// <summary>
        /// Reads one 16-bit index, then requires xawuw.lbnql to accept the reader.
        /// </summary>
        static ciipq ParseSelectedIdentity(hywmj reader)
        {
            ushort identity = reader.wiroe();
            if (!xawuw.lbnql(reader))
            {
                throw new iqeyd("Invalid raw (byte[]) data for extension.");
            }
            return new ciipq(identity);
        }
        /// <summary>
        /// drfxw.Read validates both list lengths and, through its constructor, the counts; the
        /// xawuw.lbnql check follows.
        /// </summary>
        static ciipq ParseOfferedPsks(hywmj reader)
        {
            drfxw psks = drfxw.Read(reader);
            if (!xawuw.lbnql(reader))
            {
                throw new iqeyd("Invalid raw (byte[]) data for extension.");
            }
            return new ciipq(psks);
        }
        [ReadOnlyField]
        static Func<vdxbb, ciipq> converter = new Func<vdxbb, ciipq>(ciipq.Parse);
    }
}
