/*
 * Provides factories that turn a parsed key descriptor (kwwqv) into algorithm objects (hchpu),
 * plus a cached record type that pairs a key size with the blob id strings and optional converter
 * used to import and export keys. Key sizes are zruzp values that store bits and whole bytes, and
 * they can be parsed from a name by stripping a fixed-length prefix and checking the number
 * against a range for each family. cssyz and zruzp each build a static parser chain in their
 * static constructor, so parsing by name works as soon as either type is first touched. qheve
 * joins the pieces: it parses a descriptor string once and then produces algorithm objects loaded
 * from PKCS private key info, public key info, or through ycvxy with no input.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using Rebex.Security.Cryptography.Pkcs;
using draralor;

namespace draralor
{
    /// <summary>
    /// Static registry that maps algorithm identifiers to the five factory methods below, and also
    /// exposes each factory directly through a property.
    /// </summary>
    internal static class hqcrk
	{
		/// <summary>
		/// Several identifiers share one factory: seven map to CreateStandardAlgorithm, six to
		/// CreateAlternateAlgorithm, and one each to the primary, extended and exchange factories.
		/// This is a plain Dictionary built in the type initializer, so two equal identifier keys
		/// would make the type fail to initialize.
		/// </summary>
		private static Dictionary<string, Func<kwwqv, hchpu>> algorithmFactories = new Dictionary<string, Func<kwwqv, hchpu>>
		{
			{
				rfucv.aqqew.uunbx,
				CreatePrimaryAlgorithm
			},
			{
				rfucv.qzbhj.uunbx,
				CreateStandardAlgorithm
			},
			{
				rfucv.vjzqj.uunbx,
				CreateStandardAlgorithm
			},
			{
				rfucv.gdjzy.uunbx,
				CreateStandardAlgorithm
			},
			{
				rfucv.ieykp.uunbx,
				CreateAlternateAlgorithm
			},
			{
				rfucv.nlqxw.uunbx,
				CreateAlternateAlgorithm
			},
			{
				rfucv.veres.uunbx,
				CreateAlternateAlgorithm
			},
			{
				rfucv.xcqcn.uunbx,
				CreateStandardAlgorithm
			},
			{
				rfucv.ntema.uunbx,
				CreateStandardAlgorithm
			},
			{
				rfucv.bxaxy.uunbx,
				CreateStandardAlgorithm
			},
			{
				rfucv.ewzhk.uunbx,
				CreateAlternateAlgorithm
			},
			{
				rfucv.irzgc.uunbx,
				CreateAlternateAlgorithm
			},
			{
				rfucv.peogc.uunbx,
				CreateAlternateAlgorithm
			},
			{
				rfucv.pchwg.uunbx,
				CreateStandardAlgorithm
			},
			{
				rfucv.fxbdn.uunbx,
				CreateExtendedAlgorithm
			},
			{
				rfucv.jrwqh.uunbx,
				CreateExchangeAlgorithm
			}
		};

		public static Func<kwwqv, hchpu> jfham
		{
			get
			{
				return CreateExchangeAlgorithm;
			}
		}

		public static Func<kwwqv, hchpu> qtgtm
		{
			get
			{
				return CreateExtendedAlgorithm;
			}
		}

		public static Func<kwwqv, hchpu> eqwmn
		{
			get
			{
				return CreatePrimaryAlgorithm;
			}
		}

		public static Func<kwwqv, hchpu> hvotf
		{
			get
			{
				return CreateAlternateAlgorithm;
			}
		}

		public static Func<kwwqv, hchpu> oppxa
		{
			get
			{
				return CreateStandardAlgorithm;
			}
		}

		/// <summary>
		/// Each factory wraps the same descriptor in a different hchpu subclass and does nothing
		/// else. The choice of factory alone decides the concrete type.
		/// </summary>
		private static hchpu CreateStandardAlgorithm(kwwqv descriptor)
		{
			return new igctc(descriptor);
		}

		private static hchpu CreateAlternateAlgorithm(kwwqv descriptor)
		{
			return new udbem(descriptor);
		}

		private static hchpu CreatePrimaryAlgorithm(kwwqv descriptor)
		{
			return new edsnf(descriptor);
		}

		private static hchpu CreateExtendedAlgorithm(kwwqv descriptor)
		{
			return new ndtuo(descriptor);
		}

		private static hchpu CreateExchangeAlgorithm(kwwqv descriptor)
		{
			return new ddofw(descriptor);
		}
	}

	/// <summary>
	/// Immutable, cached record of a key size, the export blob ids, the optional import blob ids
	/// and an optional key converter. Instances are shared through the static cache, so callers
	/// must not depend on getting a distinct object.
	/// </summary>
	internal class cssyz
	{
        /// <summary>
        /// Keyed by the string from BuildCacheKey. It is concurrent because the factory methods can
        /// race on first creation.
        /// </summary>
        private static readonly ConcurrentDictionary<string, cssyz> cache = new ConcurrentDictionary<string, cssyz>(); 
		private static bkqpt<cssyz> parserChain;
		private string importPrivateBlobId;
		private string importPublicBlobId;
		private zruzp keySize;
		private string exportPublicBlobId;
		private string exportPrivateBlobId;
		private dywdu keyConverter;

		public zruzp hbejr
		{
			get
			{
				return keySize;
			}
			private set
			{
				keySize = value;
			}
		}

		public string izkdm
		{
			get
			{
				return exportPublicBlobId;
			}
			private set
			{
				exportPublicBlobId = value;
			}
		}

		public string zvdii
		{
			get
			{
				return exportPrivateBlobId;
			}
			private set
			{
				exportPrivateBlobId = value;
			}
		}

		/// <summary>
		/// Falls back to the export private id when no import id was set. Only
		/// GetOrCreateWithImportIds sets one, so every other instance imports and exports with the
		/// same id.
		/// </summary>
		public string pwssr
		{
			get
			{
				return importPrivateBlobId ?? zvdii;
			}
			private set
			{
				importPrivateBlobId = value;
			}
		}

		/// <summary>
		/// Same fallback rule as pwssr, applied to the public blob id.
		/// </summary>
		public string giewn
		{
			get
			{
                var str = importPublicBlobId;
                if (str == null)
                {
                    str = izkdm;
                }
				return  str;
			}
			private set
			{
				importPublicBlobId = value;
			}
		}

		public dywdu gfain
		{
			get
			{
				return keyConverter;
			}
			private set
			{
				keyConverter = value;
			}
		}

		/// <summary>
		/// True only when a converter was supplied. DSA, RSA, ECC and DH instances get one, while
		/// yxivl passes null.
		/// </summary>
		public bool lxaxd
		{
			get
			{
				return gfain != null;
			}
		}

        /// <summary>
        /// Fills parserChain before any static member can run, so cvfem never sees an unset chain.
        /// </summary>
        static cssyz()
        {
            RegisterParsers();
        }

        private static void RegisterParsers()
        {
            // Each selector returns a parser only when its szgov predicate accepts the name, and
            // returns null otherwise. The chain's uhbye picks the parser for a given name.
            parserChain = oqxcu.daieb(new Func<string, Func<string, cssyz>>[]
            {
                SelectRsaParser,
                SelectDsaParser,
                SelectDhParser
            });
        }

        /// <summary>
        /// Null blob ids are stored as empty strings, so izkdm and zvdii never return null. A null
        /// keySize is rejected here, but the cache paths dereference keySize first.
        /// </summary>
        private cssyz(zruzp keySize, string bCryptPrivateBlobId, string bCryptPublicBlobId, dywdu keyConverter)
        {
            if (keySize == null)
            {
                throw new ArgumentNullException("keySize");
            }
            hbejr = keySize;
            string str = bCryptPublicBlobId;
            if (bCryptPublicBlobId == null)
            {
                str = string.Empty;
            }
            izkdm = str;
            str = bCryptPrivateBlobId;
            if (bCryptPrivateBlobId == null)
            {
                str = string.Empty;
            }
            zvdii = str;
            gfain = keyConverter;
        }

        public override string ToString()
        {
            string formatString = "KeySize: {0}, ExportBCryptPublicKeyBlobId: {1}, ExportBCryptPrivateKeyBlobId: {2}, ImportBCryptPrivateKeyBlobId: {3}, ImportBCryptPublicKeyBlobId: {4}";
            object[] args = new object[5];
            args[0] = hbejr;
            args[1] = izkdm;
            args[2] = zvdii;
            args[3] = pwssr;
            args[4] = giewn;
            return licmh.cubxy(formatString, args);
        }

        /// <summary>
        /// The descriptor's voxqv value is passed as the cache qualifier. Two ECC entries with the
        /// same size but different voxqv values are therefore cached separately.
        /// </summary>
        public static cssyz vtjgw(maaeu p0, zruzp p1)
        {
            return GetOrCreate("ECCPRIVATEBLOB", "ECCPUBLICBLOB", p1, new bfuju(p0, p1), p0.voxqv);
        }

        public static cssyz jiwbf(maaeu p0, zruzp p1)
        {
            return GetOrCreate("DHPRIVATEBLOB", "DHPUBLICBLOB", p1, yoeuz.gbhql, p0.voxqv);
        }

        public static cssyz alihn(zruzp p0)
        {
            return GetOrCreateWithImportIds("RSAFULLPRIVATEBLOB", "RSAPUBLICBLOB", "RSAPRIVATEBLOB", "RSAPUBLICBLOB", p0, yoeuz.wkeul);
        }

        /// <summary>
        /// The converter depends on size through the zruzp operators. For example, 1024 bits (equal
        /// to wrnbp) gets twfdd, while 2048 bits gets uuxkz.
        /// </summary>
        public static cssyz xxshg(zruzp p0)
        {
            dywdu converter = (p0 <= zruzp.wrnbp) ? yoeuz.twfdd : yoeuz.uuxkz;
            return GetOrCreate("DSAPRIVATEBLOB", "DSAPUBLICBLOB", p0, converter, null);
        }

        public static cssyz yxivl(zruzp p0, string p1, string p2)
        {
            return dycpb(p0, p1, p2, null);
        }

        /// <summary>
        /// The converter is not part of the cache key. A later call with the same ids and size but
        /// a different converter gets the first cached instance and its converter.
        /// </summary>
        public static cssyz dycpb(zruzp p0, string p1, string p2, dywdu p3)
        {
            return GetOrCreate(p1, p2, p0, p3, null);
        }

        /// <summary>
        /// Finds the family parser for the name through the chain and calls it on the same name.
        /// Each family parser returns null when the size part does not parse or is out of range.
        /// </summary>
        public static cssyz cvfem(string p0)
        {
            Func<string, cssyz> func = parserChain.uhbye(p0);
            return func(p0);
        }

        /// <summary>
        /// The size is parsed by zruzp.cjqsn, which runs its own chain with the same szgov
        /// predicates. The result then goes through alihn, so RSA names get the separate import
        /// ids.
        /// </summary>
        private static cssyz ParseRsa(string name)
        {
            zruzp keySize = zruzp.cjqsn(name);
            if (keySize != null)
            {
                return alihn(keySize);
            }
            return null;
        }

        private static cssyz ParseDh(string name)
        {
            zruzp keySize = zruzp.cjqsn(name);
            if (keySize != null)
            {
                return CreateDh(keySize);
            }
            return null;
        }

        /// <summary>
        /// Unlike jiwbf, no qualifier is passed here. Parsed DH entries therefore share one cache
        /// slot per size, apart from the qualified ones.
        /// </summary>
        private static cssyz CreateDh(zruzp keySize)
        {
            return GetOrCreate("DHPRIVATEBLOB", "DHPUBLICBLOB", keySize, yoeuz.gbhql, null);
        }

        private static cssyz ParseDsa(string name)
        {
            zruzp keySize = zruzp.cjqsn(name);
            if (keySize != null)
            {
                return xxshg(keySize);
            }
            return null;
        }

        /// <summary>
        /// keySize.pjggj is read while the key is built, so a null size throws a
        /// NullReferenceException before the constructor check runs. If two threads miss at once,
        /// both construct an instance, but GetOrAdd keeps whichever was stored first and both
        /// callers get that one.
        /// </summary>
        private static cssyz GetOrCreate(string privateBlobId, string publicBlobId, zruzp keySize, dywdu keyConverter, string qualifier)
        {
            string text = BuildCacheKey(new object[]
            {
                privateBlobId,
                publicBlobId,
                keySize.pjggj,
                qualifier
            });
            cssyz result;
            if (!cache.TryGetValue(text, out result))
            {
                result = new cssyz(keySize, privateBlobId, publicBlobId, keyConverter);
                result = cache.GetOrAdd(text, result);
            }
            return result;
        }

        private static cssyz GetOrCreateWithImportIds(string privateBlobId, string publicBlobId, string importPrivateId, string importPublicId, zruzp keySize, dywdu keyConverter)
        {
            // The import ids are part of this key, in public-then-private order. An RSA entry made
            // here therefore never collides with a GetOrCreate entry built from the same export
            // ids and size.
            string text = BuildCacheKey(new object[]
            {
                privateBlobId,
                publicBlobId,
                importPublicId,
                importPrivateId,
                keySize.pjggj
            });
            cssyz result;
            if (!cache.TryGetValue(text, out result))
            {
                result = new cssyz(keySize, privateBlobId, publicBlobId, keyConverter);
                // The import ids are set before GetOrAdd publishes the instance. No other thread
                // can see it without them.
                result.pwssr = importPrivateId;
                result.giewn = importPublicId;
                result = cache.GetOrAdd(text, result);
            }
            return result;
        }

        /// <summary>
        /// Each non-null part is appended to one builder through pywhz.nckbk, and null parts are
        /// skipped. For example, ("DHPRIVATEBLOB", "DHPUBLICBLOB", 2048, null) builds its key from
        /// only the first three parts.
        /// </summary>
        private static string BuildCacheKey(params object[] parts)
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (object obj in parts)
            {
                if (obj != null)
                {
                    pywhz.nckbk(stringBuilder, obj);
                }
            }
            return stringBuilder.ToString();
        }

        private static Func<string, cssyz> SelectRsaParser(string name)
        {
            if (!szgov.ofivd(name))
            {
                return null;
            }
            return ParseRsa;
        }

        private static Func<string, cssyz> SelectDsaParser(string name)
        {
            if (!szgov.gdhqq(name))
            {
                return null;
            }
            return ParseDsa;
        }

        private static Func<string, cssyz> SelectDhParser(string name)
        {
            if (!szgov.wuyda(name))
            {
                return null;
            }
            return ParseDh;
        }
    }

	/// <summary>
	/// Key size in bits with a derived whole-byte count, ordered by bits. The static instances
	/// cover common sizes, and parsing always creates new instances.
	/// </summary>
	internal class zruzp : IComparable<zruzp>, IComparable
	{
		public const int mtgaz = 255;

		public const int glcdl = 256;

		public const int fnaeq = 384;

		public const int aafsm = 512;

		public const int sbrna = 521;

		public const int hrywb = 1024;

		public const int wgnjj = 2048;

		public const int cwuwb = 3072;

		public const int fenko = 4096;

		public const int ftlpk = 8192;

		public const int rizwo = 16384;

		private const string TypeMismatchMessage = "Object must be of type BCryptAsymmetricAlgorithmKeySize.";

		private static readonly zruzp keySize255 = new zruzp(255);

		private static readonly zruzp keySize256 = new zruzp(256);

		private static readonly zruzp keySize384 = new zruzp(384);

		private static readonly zruzp keySize512 = new zruzp(512);

		private static readonly zruzp keySize521 = new zruzp(521);

		private static readonly zruzp keySize1024 = new zruzp(1024);

		private static readonly zruzp keySize2048 = new zruzp(2048);

		private static readonly zruzp keySize3072 = new zruzp(3072);

		private static readonly zruzp keySize4096 = new zruzp(4096);

		private static readonly zruzp keySize8192 = new zruzp(8192);

		private static readonly zruzp keySize16384 = new zruzp(16384);

		private static bkqpt<zruzp> parserChain;

		/// <summary>
		/// Backs pjggj; uuopu is always derived from it in the constructor, never set separately.
		/// </summary>
		private int sizeInBits;

		private int sizeInBytes;

		public int pjggj
		{
			get
			{
				return sizeInBits;
			}
			private set
			{
				sizeInBits = value;
			}
		}

		public int uuopu
		{
			get
			{
				return sizeInBytes;
			}
			private set
			{
				sizeInBytes = value;
			}
		}

		public static zruzp uxsif
		{
			get
			{
				return keySize256;
			}
		}

		public static zruzp xnqxw
		{
			get
			{
				return keySize384;
			}
		}

		public static zruzp jmtqk
		{
			get
			{
				return keySize512;
			}
		}

		public static zruzp nmebx
		{
			get
			{
				return keySize521;
			}
		}

		public static zruzp wrnbp
		{
			get
			{
				return keySize1024;
			}
		}

		public static zruzp skxxl
		{
			get
			{
				return keySize2048;
			}
		}

		public static zruzp pfffw
		{
			get
			{
				return keySize4096;
			}
		}

		public static zruzp kywuf
		{
			get
			{
				return keySize8192;
			}
		}

		public static zruzp arixa
		{
			get
			{
				return keySize16384;
			}
		}

		public static zruzp cppww
		{
			get
			{
				return keySize255;
			}
		}

		public static zruzp hqmsy
		{
			get
			{
				return keySize3072;
			}
		}

		/// <summary>
		/// Zero is allowed and negative sizes throw. The byte count rounds up: 521 bits gives
		/// (521+7)/8 = 66 bytes, and 255 bits gives 32.
		/// </summary>
		public zruzp(int sizeInBits)
		{
			if (sizeInBits < 0)
			{
				throw new ArgumentOutOfRangeException("sizeInBits");
			}
			pjggj = sizeInBits;
			uuopu = (sizeInBits + 8 - 1) / 8;
		}

		static zruzp()
		{
				RegisterParsers();
		}

		private static void RegisterParsers()
		{
			// The partial applications build one Func<string, zruzp> per family, as the delegate
			// types show. Each takes ParseKeySize with TryParseSize fixed, then the family's strip
			// function, then its validity check.
			Func<Func<string, string>, Func<int, bool>, string, zruzp> parse = qsgsb.kjdrp<Func<string, Tuple<bool, int?>>, Func<string, string>, Func<int, bool>, string, zruzp>(ParseKeySize, TryParseSize);
			Func<string, zruzp> rsaParser = qsgsb.utkse<Func<int, bool>, string, zruzp>(qsgsb.bijvh<Func<string, string>, Func<int, bool>, string, zruzp>(parse, StripRsaPrefix), IsValidRsaSize);
			Func<string, zruzp> dsaParser = qsgsb.utkse<Func<int, bool>, string, zruzp>(qsgsb.bijvh<Func<string, string>, Func<int, bool>, string, zruzp>(parse, StripDsaPrefix), IsValidDsaSize);
			Func<string, zruzp> dhParser = qsgsb.utkse<Func<int, bool>, string, zruzp>(qsgsb.bijvh<Func<string, string>, Func<int, bool>, string, zruzp>(parse, StripDhPrefix), rgqvt);
			// The family is chosen by the same szgov predicates that cssyz uses, so both chains
			// agree on which family a name belongs to.
			parserChain = oqxcu.daieb(new Func<string, Func<string, zruzp>>[]
			{
				(string name) => (!szgov.ofivd(name)) ? null : rsaParser,
				(string name) => (!szgov.gdhqq(name)) ? null : dsaParser,
				(string name) => (!szgov.wuyda(name)) ? null : dhParser
			});
		}

		public static zruzp cjqsn(string p0)
		{
			Func<string, zruzp> parser = parserChain.uhbye(p0);
			return parser(p0);
		}

		/// <summary>
		/// Ordering is by bit count only. A null other sorts below this instance, and the same
		/// reference short-circuits to equality.
		/// </summary>
		public int CompareTo(zruzp other)
		{
			if (ReferenceEquals(this, other))
			{
				return 0;
			}
			if (ReferenceEquals(null, other))
			{
				return 1;
			}
			return pjggj.CompareTo(other.pjggj);
		}

		public int CompareTo(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return 1;
			}
			if (ReferenceEquals(this, obj))
			{
				return 0;
			}
			if (!(obj is zruzp))
			{
				throw new ArgumentException("Object must be of type BCryptAsymmetricAlgorithmKeySize.");
			}
			return CompareTo((zruzp)obj);
		}

		/// <summary>
		/// Comparer&lt;zruzp&gt;.Default handles null operands, so a null size compares as smaller
		/// than any instance in all four operators.
		/// </summary>
		public static bool operator <(zruzp left, zruzp right)
		{
			return Comparer<zruzp>.Default.Compare(left, right) < 0;
		}

		public static bool operator >(zruzp left, zruzp right)
		{
			return Comparer<zruzp>.Default.Compare(left, right) > 0;
		}

		public static bool operator <=(zruzp left, zruzp right)
		{
			return Comparer<zruzp>.Default.Compare(left, right) <= 0;
		}

		public static bool operator >=(zruzp left, zruzp right)
		{
			return Comparer<zruzp>.Default.Compare(left, right) >= 0;
		}

		public override string ToString()
		{
			string formatString = "Key SizeInBits: {0}, Key SizeInBytes: {1}";
			object[] args = new object[2]
			{
				pjggj,
				uuopu
			};
			return licmh.cubxy(formatString, args);
		}

		/// <summary>
		/// Returns null when the text after the prefix does not parse or fails the family check.
		/// Otherwise it returns a new instance, not one of the static ones.
		/// </summary>
		private static zruzp ParseKeySize(Func<string, Tuple<bool, int?>> tryParse, Func<string, string> stripPrefix, Func<int, bool> isValid, string name)
		{
			string arg = stripPrefix(name);
			Tuple<bool, int?> tuple = tryParse(arg);
			if (!tuple.Item1)
			{
				return null;
			}
			int size = tuple.Item2.Value;
			if (isValid(size))
			{
				return new zruzp(size);
			}
			return null;
		}

		private static string StripRsaPrefix(string name)
		{
			return StripPrefix(name, "rsa");
		}

		private static string StripDsaPrefix(string name)
		{
			return StripPrefix(name, "dsa");
		}

		private static string StripDhPrefix(string name)
		{
			return StripPrefix(name, "dh");
		}

		/// <summary>
		/// Removes exactly prefix.Length characters without checking what they are, so "dsa1024"
		/// becomes "1024". A name shorter than the prefix makes Substring throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		private static string StripPrefix(string name, string prefix)
		{
			string result = name.Substring(prefix.Length);
			return result;
		}

		/// <summary>
		/// Item2 is null whenever the parsed value is 0, whether or not the parse reported success.
		/// </summary>
		private static Tuple<bool, int?> TryParseSize(string text)
		{
			int result;
			bool item = vcxwq.nyjpd(text, out result);
			int? item2 = (result != 0) ? new int?(result) : null;
			return Tuple.Create(item, item2);
		}

		/// <summary>
		/// DSA sizes run from 512 to 1024 in steps of 64. For example, 768 passes, but 1000 fails
		/// because 1000 % 64 is 40.
		/// </summary>
		private static bool IsValidDsaSize(int size)
		{
			return size >= 512 && size <= 1024 && size % 64 == 0;
		}

		/// <summary>
		/// RSA sizes run from 512 to 16384 bits in steps of 64.
		/// </summary>
		private static bool IsValidRsaSize(int size)
		{
			return size >= 512 && size <= 16384 && size % 64 == 0;
		}

		/// <summary>
		/// DH sizes run from 512 to 4096 bits in steps of 64. This check is public, unlike the RSA
		/// and DSA checks.
		/// </summary>
		public static bool rgqvt(int p0)
		{
			return p0 >= 512 && p0 <= 4096 && p0 % 64 == 0;
		}

		private static bool IsInRange(int value, int minimum, int maximum)
		{
			return value >= minimum && value <= maximum;
		}

		private static bool IsMultipleOf64(int value)
		{
			return value % 64 == 0;
		}
	}

	/// <summary>
	/// Holds one parsed descriptor and, on each call, gets an algorithm object from it and loads
	/// key material into that object.
	/// </summary>
	internal class qheve : zkdmy
	{
		private readonly kwwqv keyDescriptor;

		private qheve(kwwqv descriptor)
		{
			keyDescriptor = descriptor;
		}

		/// <summary>
		/// Returns null in two cases: when hchpu.mknxu classifies the string as gfant.wzsuh, or
		/// when kwwqv.jdhzy cannot parse it. Callers must handle null rather than expect an
		/// exception.
		/// </summary>
		public static zkdmy axcbj(string p0)
		{
			if (hchpu.mknxu(p0) == gfant.wzsuh)
			{
				return null;
			}
			kwwqv parsed = kwwqv.jdhzy(p0);
			if (parsed == null)
			{
				return null;
			}
			return new qheve(parsed);
		}

		/// <summary>
		/// The algorithm comes from keyDescriptor.xhvfz and is loaded with ffchl before it is
		/// returned. dfrkp and dsmfr follow the same pattern with rlxix and ycvxy.
		/// </summary>
		gliiv zkdmy.wbgsc(PrivateKeyInfo p0)
		{
			hchpu algorithm = keyDescriptor.xhvfz();
			algorithm.ffchl(p0);
			return algorithm;
		}

		gliiv zkdmy.dfrkp(PublicKeyInfo p0)
		{
			hchpu algorithm = keyDescriptor.xhvfz();
			algorithm.rlxix(p0);
			return algorithm;
		}

		gliiv zkdmy.dsmfr()
		{
			hchpu algorithm = keyDescriptor.xhvfz();
			algorithm.ycvxy();
			return algorithm;
		}
	}
}
