using System;
using Rebex.Utils;

namespace draralor
{
    /// <summary>
    /// Server's key share. Constructing it requires a share whose pregu flag is set, so a
    /// constructed instance always holds one. The default value stays uninitialized and is rejected
    /// by ToExtension.
    /// </summary>
    internal struct KeyShareServerHelloExtension : IEquatable<KeyShareServerHelloExtension>
    {
        [ReadOnlyField]
        bool isInitialized;
        [ReadOnlyField]
        lbqgu serverShare;
        public KeyShareServerHelloExtension(lbqgu serverShare)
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
        public lbqgu ServerShare
        {
            get
            {
                return this.serverShare;
            }
        }
        public static Func<vdxbb, KeyShareServerHelloExtension> Converter
        {
            get
            {
                return KeyShareServerHelloExtension.converter;
            }
        }
        public static implicit operator KeyShareServerHelloExtension(vdxbb extension)
        {
            return KeyShareServerHelloExtension.Parse(extension);
        }
        /// <summary>
        /// Accepts only extensions whose type is hvxvq.mnadf; any other type throws
        /// InvalidCastException, so callers can tell a wrong extension from a malformed one. A
        /// leading 16-bit value of zero is rejected before the share is read. Parsing also fails
        /// unless xawuw.lbnql accepts the reader afterwards.
        /// </summary>
        static KeyShareServerHelloExtension Parse(vdxbb extension)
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
                return new KeyShareServerHelloExtension(share);
            }
        }
        public static implicit operator vdxbb(KeyShareServerHelloExtension keyShareServerHelloExtension)
        {
            return keyShareServerHelloExtension.ToExtension();
        }
        /// <summary>
        /// The leading 16-bit field is the share's own length from fkgxk, so body and length prefix
        /// always agree. The length is computed once, outside the writer delegate, and the same
        /// value goes to both the prefix and the hntcv size argument.
        /// </summary>
        public vdxbb ToExtension()
        {
            if (!this.IsInitialized || !this.ServerShare.pregu)
            {
                throw new InvalidOperationException("Invalid (uninitialized) extension.");
            }
            lbqgu share = this.ServerShare;
            ushort length = share.fkgxk();
            // The share and length are copied into locals so the delegate captures values rather
            // than this struct.
            return new hntcv<KeyShareServerHelloExtension>(hvxvq.mnadf, this, (estfw stream) =>
            {
                stream.wmfah(length);
                share.wpdmk(stream);
            }, wiesh.tlspl, length);
        }
        public bool Equals(KeyShareServerHelloExtension other)
        {
            return this.ServerShare.Equals(other.ServerShare);
        }
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is KeyShareServerHelloExtension && this.Equals((KeyShareServerHelloExtension)obj);
        }
        public override int GetHashCode()
        {
            return this.ServerShare.GetHashCode();
        }
        [ReadOnlyField]
        static Func<vdxbb, KeyShareServerHelloExtension> converter = new Func<vdxbb, KeyShareServerHelloExtension>(KeyShareServerHelloExtension.Parse);
    }
    /// <summary>
    /// Supported groups list. Each group is stored and written as one 16-bit value, so byte lengths
    /// are always twice the item count.
    /// </summary>
    internal struct NamedGroupExtension : IEquatable<NamedGroupExtension>
    {
        public const int MinListLength = 2;
        public const int MaxListLength = 65535;
        [ReadOnlyField]
        dzieq<hyeyu> namedGroups;
        [ReadOnlyField]
        bool isInitialized;
        public NamedGroupExtension(dzieq<hyeyu> list)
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
        public dzieq<hyeyu> NamedGroups
        {
            get
            {
                return this.namedGroups;
            }
        }
        public static Func<vdxbb, NamedGroupExtension> Converter
        {
            get
            {
                return NamedGroupExtension.converter;
            }
        }
        public static implicit operator vdxbb(NamedGroupExtension namedGroupExtension)
        {
            return namedGroupExtension.ToExtension();
        }
        public static explicit operator NamedGroupExtension(vdxbb extension)
        {
            return NamedGroupExtension.Parse(extension);
        }
        /// <summary>
        /// Body layout is a 16-bit extension length, then a 16-bit list length in bytes, then the
        /// groups. A list length below 2 or an odd length is rejected, so an empty list or a half
        /// group never parses. For example, a list length of 6 reads 3 groups.
        /// </summary>
        static NamedGroupExtension Parse(vdxbb extension)
        {
            if (extension.fhyzd != hvxvq.utfij)
            {
                throw new InvalidCastException();
            }
            dzieq<byte> rawData = extension.cnvrn;
            using (hywmj reader = uduht.uonkx.zgjxp(rawData))
            {
                ushort val = reader.wiroe();
                // An extension length below 2 cannot hold even the list length field.
                if (val < 2)
                {
                    throw new iqeyd("Invalid raw (byte[]) data for extension.");
                }
                ushort listLengthInBytes = reader.wiroe();
                if (listLengthInBytes < 2 || listLengthInBytes > MaxListLength || NamedGroupExtension.IsOdd(listLengthInBytes))
                {
                    throw new iqeyd("Invalid raw (byte[]) data for extension.");
                }
                int listLengthInItems = (int)(listLengthInBytes / 2);
                hyeyu[] list = xawuw.yyunw(reader, new Func<hywmj, hyeyu>(NamedGroupExtension.ReadNamedGroup), listLengthInItems);
                if (!xawuw.lbnql(reader))
                {
                    throw new iqeyd("Invalid raw (byte[]) data for extension.");
                }
                return new NamedGroupExtension((dzieq<hyeyu>)list);
            }
        }
        static hyeyu ReadNamedGroup(hywmj reader)
        {
            return (hyeyu)reader.wiroe();
        }
        static bool IsOdd(ushort value)
        {
            return value % 2 != 0;
        }
        /// <summary>
        /// For example, 3 groups give a list field of 6 bytes and an extension length of 8 (6 plus
        /// the 2-byte list length). Both values are computed before the delegate, so the prefix and
        /// the declared size match what is written.
        /// </summary>
        public vdxbb ToExtension()
        {
            if (!this.IsInitialized)
            {
                // An uninitialized default instance is handed to ywjvt.yavjm instead of being
                // written.
                ywjvt.yavjm<NamedGroupExtension>();
            }
            dzieq<hyeyu> groups = this.NamedGroups;
            int listFieldLength = (ushort)groups.pgxxk * 2;
            ushort extensionLength = (ushort)(listFieldLength + 2);
            return new hntcv<NamedGroupExtension>(hvxvq.utfij, this, delegate(estfw stream)
            {
                stream.wmfah(extensionLength);
                stream.wmfah((ushort)listFieldLength);
                groups.ftian(delegate(hyeyu namedGroup)
                {
                    stream.wmfah((ushort)namedGroup);
                });
            }, extensionLength);
        }
        public bool Equals(NamedGroupExtension other)
        {
            return this.NamedGroups.Equals(other.NamedGroups);
        }
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is NamedGroupExtension && this.Equals((NamedGroupExtension)obj);
        }
        public override int GetHashCode()
        {
            return this.NamedGroups.GetHashCode();
        }
        [ReadOnlyField]
        static Func<vdxbb, NamedGroupExtension> converter = new Func<vdxbb, NamedGroupExtension>(NamedGroupExtension.Parse);
    }
    /// <summary>
    /// Identities and binders offered for pre-shared keys. The constructor requires both lists to
    /// be present, every element to report itself as valid, and both lists to have the same count,
    /// so each identity has exactly one binder at the same index.
    /// </summary>
    internal struct OfferedPskList : IEquatable<OfferedPskList>
    {
        /// <summary>
        /// These bounds apply only when reading. Read rejects an identities field shorter than 7
        /// bytes or a binders field shorter than 33 bytes.
        /// </summary>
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
        public OfferedPskList(dzieq<ibwxs> identities, dzieq<gzcdq> binders)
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
        public dzieq<ibwxs> Identities
        {
            get
            {
                return this.identities;
            }
        }
        public dzieq<gzcdq> Binders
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
        public bool Equals(OfferedPskList other)
        {
            return this.Identities.Equals(other.Identities) && this.Binders.Equals(other.Binders);
        }
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is OfferedPskList && this.Equals((OfferedPskList)obj);
        }
        public override int GetHashCode()
        {
            return (this.Identities.GetHashCode() * 397) ^ this.Binders.GetHashCode();
        }
        /// <summary>
        /// Total byte size is a 2-byte identities length, the identities, a 2-byte binders length,
        /// then the binders. For example, 7 bytes of identities and 33 bytes of binders give 2 + 7
        /// + 2 + 33 = 44.
        /// </summary>
        public int GetLength()
        {
            this.EnsureInitialized();
            return 2 + this.SumIdentitiesLength() + 2 + this.SumBindersLength();
        }
        /// <summary>
        /// Identities are written before binders, each block preceded by its summed byte length.
        /// Read expects the same order.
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
        /// The reader must be positioned at the identities length. Each block is read by byte
        /// length, not by count, and the count check in the constructor then rejects lists whose
        /// sizes differ.
        /// </summary>
        public static OfferedPskList Read(hywmj bigEndianDataReader)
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
            return new OfferedPskList(identities, binders);
        }
        /// <summary>
        /// The binders block size, including its 2-byte length, is exposed separately from the
        /// total.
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
                ywjvt.yavjm<OfferedPskList>();
            }
        }
        /// <summary>
        /// The sum is cast to 16 bits to match the 2-byte length prefix it is written into.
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
    /// One certificate filter pairing an extension OID with its values. Both arrays must be
    /// non-null; either may still be empty.
    /// </summary>
    internal struct OidFilter : IEquatable<OidFilter>
    {
        [ReadOnlyField]
        bool isInitialized;
        [ReadOnlyField]
        dzieq<byte> certificateExtensionOid;
        [ReadOnlyField]
        dzieq<byte> certificateExtensionValues;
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
        public override int GetHashCode()
        {
            dzieq<byte> oid = this.CertificateExtensionOid;
            return (oid.GetHashCode() * 397) ^ this.CertificateExtensionValues.GetHashCode();
        }
    }
    /// <summary>
    /// List of certificate filters. Only a present list is accepted.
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
    /// Post-handshake authentication carries no data. Any two instances are equal, and the hash
    /// depends only on the type.
    /// </summary>
    internal struct PostHandshakeAuthExtension : IEquatable<PostHandshakeAuthExtension>
    {
        public static Func<vdxbb, PostHandshakeAuthExtension> Converter
        {
            get
            {
                return PostHandshakeAuthExtension.converter;
            }
        }
        public bool Equals(PostHandshakeAuthExtension other)
        {
            return true;
        }
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is PostHandshakeAuthExtension && this.Equals((PostHandshakeAuthExtension)obj);
        }
        public override int GetHashCode()
        {
            return this.GetType().GetHashCode();
        }
        public static implicit operator vdxbb(PostHandshakeAuthExtension postHandshakeAuthExtension)
        {
            return postHandshakeAuthExtension.ToExtension();
        }
        public static implicit operator PostHandshakeAuthExtension(vdxbb extension)
        {
            return PostHandshakeAuthExtension.Parse(extension);
        }
        /// <summary>
        /// Only an extension whose leading length is zero is accepted, and xawuw.lbnql must also
        /// accept the reader.
        /// </summary>
        static PostHandshakeAuthExtension Parse(vdxbb extension)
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
                return default(PostHandshakeAuthExtension);
            }
        }
        /// <summary>
        /// Writes just a zero length with declared size 0.
        /// </summary>
        public vdxbb ToExtension()
        {
            return new hntcv<PostHandshakeAuthExtension>(hvxvq.hxknf, this, delegate(estfw x)
            {
                x.wmfah(0);
            }, (ushort)0);
        }
        [ReadOnlyField]
        static Func<vdxbb, PostHandshakeAuthExtension> converter = new Func<vdxbb, PostHandshakeAuthExtension>(PostHandshakeAuthExtension.Parse);
    }
    /// <summary>
    /// Pre-shared key extension in one of two forms. The client form carries offered identities and
    /// binders; the server form carries the index of the chosen identity. Exactly one of
    /// HasOfferedPsks and HasSelectedIdentity is set on an initialized instance, and ToExtension
    /// picks the form from HasOfferedPsks.
    /// </summary>
    internal struct PresharedKeyExtension : IEquatable<PresharedKeyExtension>
    {
        const int EmptyValue = 0;
        [ReadOnlyField]
        bool isInitialized;
        [ReadOnlyField]
        OfferedPskList offeredPsks;
        [ReadOnlyField]
        bool isTruncated;
        [ReadOnlyField]
        ushort selectedIdentity;
        [ReadOnlyField]
        bool hasOfferedPsks;
        [ReadOnlyField]
        bool hasSelectedIdentity;
        /// <summary>
        /// The offered list must already be initialized. The isTruncated flag is stored as given.
        /// </summary>
        internal PresharedKeyExtension(OfferedPskList offeredPsks, bool isTruncated)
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
        internal PresharedKeyExtension(OfferedPskList offeredPsks)
            : this(offeredPsks, false)
        {
        }
        /// <summary>
        /// Any 16-bit index is accepted here; nothing checks it against a list of offers.
        /// </summary>
        public PresharedKeyExtension(ushort selectedIdentity)
            : this()
        {
            this.selectedIdentity = selectedIdentity;
            this.isInitialized = true;
            this.hasSelectedIdentity = true;
            this.hasOfferedPsks = false;
        }
        public OfferedPskList OfferedPsks
        {
            get
            {
                return this.offeredPsks;
            }
        }
        public ushort SelectedIdentity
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
        public bool HasOfferedPsks
        {
            get
            {
                return this.hasOfferedPsks;
            }
        }
        public bool HasSelectedIdentity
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
        public static Func<vdxbb, PresharedKeyExtension> Converter
        {
            get
            {
                return PresharedKeyExtension.converter;
            }
        }
        /// <summary>
        /// The server form is 2 + 2 + 2 = 6. The client form is 4 plus the offered list length, for
        /// example 4 + 44 = 48.
        /// </summary>
        public int GetLength()
        {
            return 2 + 2 + (this.HasOfferedPsks ? this.OfferedPsks.GetLength() : 2);
        }
        /// <summary>
        /// Zero for the server form, which has no binders.
        /// </summary>
        public int GetBindersLength()
        {
            if (!this.HasOfferedPsks)
            {
                return 0;
            }
            return this.OfferedPsks.GetBindersFieldLength();
        }
        /// <summary>
        /// Equality compares both the selected index and the offered list regardless of which form
        /// is set. The flags are not compared.
        /// </summary>
        public bool Equals(PresharedKeyExtension other)
        {
            return this.SelectedIdentity == other.SelectedIdentity && this.OfferedPsks.Equals(other.OfferedPsks);
        }
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is PresharedKeyExtension && this.Equals((PresharedKeyExtension)obj);
        }
        public override int GetHashCode()
        {
            return (this.OfferedPsks.GetHashCode() * 397) ^ this.SelectedIdentity.GetHashCode();
        }
        public static implicit operator vdxbb(PresharedKeyExtension presharedKeyExtension)
        {
            return presharedKeyExtension.ToExtension();
        }
        public static explicit operator PresharedKeyExtension(vdxbb extension)
        {
            return PresharedKeyExtension.Parse(extension);
        }
        public vdxbb ToExtension()
        {
            if (!this.IsInitialized)
            {
                ywjvt.yavjm<PresharedKeyExtension>();
            }
            if (this.HasOfferedPsks)
            {
                return this.CreateClientExtension();
            }
            return this.CreateServerExtension();
        }
        /// <summary>
        /// The form is chosen from extension.flena. The offered-list form is read only when it
        /// equals wiesh.eprpw; everything else is read as a selected index. A data length below 2
        /// fails before either branch.
        /// </summary>
        static PresharedKeyExtension Parse(vdxbb extension)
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
                return extension.flena == wiesh.eprpw ? PresharedKeyExtension.ParseOfferedPsks(reader) : PresharedKeyExtension.ParseSelectedIdentity(reader);
            }
        }
        vdxbb CreateServerExtension()
        {
            ushort identity = this.selectedIdentity;
            // Fixed length 2 followed by the 16-bit index, tagged wiesh.tlspl.
            return new hntcv<PresharedKeyExtension>(hvxvq.cnyjs, this, delegate(estfw stream)
            {
                stream.wmfah(2);
                stream.wmfah(identity);
            }, wiesh.tlspl, (ushort)2);
        }
        vdxbb CreateClientExtension()
        {
            OfferedPskList psks = this.offeredPsks;
            ushort length = (ushort)psks.GetLength();
            // The length is taken from GetLength of the offered list before writing, and the
            // result is tagged wiesh.eprpw so Parse reads it back through the offered-list branch.
            return new hntcv<PresharedKeyExtension>(hvxvq.cnyjs, this, delegate(estfw stream)
            {
                stream.wmfah(length);
                psks.Write(stream);
            }, wiesh.eprpw, length);
        }
        static PresharedKeyExtension ParseSelectedIdentity(hywmj reader)
        {
            ushort identity = reader.wiroe();
            if (!xawuw.lbnql(reader))
            {
                throw new iqeyd("Invalid raw (byte[]) data for extension.");
            }
            return new PresharedKeyExtension(identity);
        }
        static PresharedKeyExtension ParseOfferedPsks(hywmj reader)
        {
            OfferedPskList psks = OfferedPskList.Read(reader);
            if (!xawuw.lbnql(reader))
            {
                throw new iqeyd("Invalid raw (byte[]) data for extension.");
            }
            return new PresharedKeyExtension(psks);
        }
        [ReadOnlyField]
        static Func<vdxbb, PresharedKeyExtension> converter = new Func<vdxbb, PresharedKeyExtension>(PresharedKeyExtension.Parse);
    }
}
