/*
 * Describes a symmetric cipher as an algorithm name plus a chaining mode, and keeps a static table
 * of supported combinations that lookups return. Each entry is built once in the static
 * constructor. Building one opens a native algorithm handle, sets its chaining mode and reads the
 * legal key sizes and block length from it. Callers then share that instance and get a fresh
 * transform object from qokhd through the stored creator. When CryptoHelper.clkoe is false the
 * table is never built, and lookups with a non-null name return null.
 */
namespace draralor
{
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Security;
    using System.Security.Cryptography;
    using System.Text;

    using Rebex;
    using Rebex.Security.Cryptography;

    using static jnrsv;

    [SecuritySafeCritical]
    internal class pubjo
    {
        public const string vradz = "{0} - Invalid key length: {1} bits.";

        private static readonly System.Collections.Generic.Dictionary<string, pubjo> _symmetricCryptoMap;
        
        static pubjo()
        {
            // The map stays null here, and yofdz checks the same flag before reading it.
            if (!CryptoHelper.clkoe)
            {
                return;
            }

            // List of supported combinations of AlgName + ChainMode
            var map = new System.Collections.Generic.Dictionary<string, pubjo>();

            // Each key is the uunbx text of the algorithm followed directly by the mode name.
            // CipherMode has no GCM value, so GCM is registered under the string ChainingModeGCM,
            // which huvwu must be given exactly.
            map.Add(GetMapKey(rfucv.xlhkf, CipherMode.CBC.ToString()),
                new pubjo(rfucv.xlhkf, CipherMode.CBC, algo => new jeghe(algo as pubjo)));

            map.Add(GetMapKey(rfucv.xlhkf, CipherMode.ECB.ToString()),
                new pubjo(rfucv.xlhkf, CipherMode.ECB, algo => new qlpje(algo as pubjo)));

            map.Add(GetMapKey(rfucv.xlhkf, "ChainingModeGCM"), 
                new pubjo(rfucv.xlhkf, "ChainingModeGCM", algo => new bimsw(algo as pubjo)));

            _symmetricCryptoMap = map;
        }

        internal pubjo(rfucv algName, CipherMode cipherMode, Func<pubjo, geobu> creator)
            : this(algName, skbaf.dllps(cipherMode), creator)
        {
            // The string constructor runs first and sets iesvk to null, so this assignment has to
            // stay in the body for the CipherMode to be kept.
            iesvk = cipherMode;
        }

        internal pubjo(rfucv algName, string chainMode, Func<pubjo, geobu> creator)
        {
            if (algName == null)
            {
                throw new ArgumentNullException(nameof(algName));
            }

            if (string.IsNullOrEmpty(chainMode))
            {
                throw new ArgumentException(nameof(chainMode));
            }

            if (creator == null)
            {
                throw new ArgumentNullException(nameof(creator));
            }

            _creator = creator;
            _chainingMode = chainMode;

            jmkiz = algName;

            iesvk = null;

            // _chainingMode and jmkiz must be set before both initializers, because each one opens
            // a handle through pitly, which reads those two values.
            InitializeKeySizes();

            InitializeBlockSize();
        }

        public CipherMode? iesvk
        {
            get => _cipherMode;
            private set => _cipherMode = value;
        }

        public KeySizes[] exswo
        {
            get => _legalKeySizes;
            private set => _legalKeySizes = value;
        }

        public int zugir
        {
            get => _blockSize;
            private set => _blockSize = value;
        }

        public KeySizes[] opflh
        {
            get => _legalBlockSizes;
            private set => _legalBlockSizes = value;
        }

        internal rfucv jmkiz
        {
            get => _algorithmName;
            private set => _algorithmName = value;
        }

        /// <summary>
        /// Converts the CipherMode to its enum name, so through this method only CBC and ECB can
        /// match a table entry.
        /// </summary>
        public static pubjo zfyal(string algorithmName, CipherMode cipherMode)
        {
            var algName = new rfucv(algorithmName);

            var chainMode = cipherMode.ToString();

            return yofdz(algName, chainMode);
        }

        public static pubjo huvwu(string algorithmName, string chainMode)
        {
            var algName = new rfucv(algorithmName);
            return yofdz(algName, chainMode);
        }

        /// <summary>
        /// Each call runs the creator again, giving a new transform object tied to this shared
        /// descriptor.
        /// </summary>
        public virtual geobu qokhd()
        {
            return _creator(this);
        }

        public byte[] dgsuq(int keySizeInBytes)
        {
            if (keySizeInBytes <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(keySizeInBytes));
            }

            return afxie(keySizeInBytes);
        }

        /// <summary>
        /// The number of random bytes equals zugir, the BlockLength value read from the native
        /// handle.
        /// </summary>
        public byte[] xbqsx()
        {
            return afxie(zugir);
        }

        public void lrmcl(int keySize)
        {
            if (!wujwk(keySize))
            {
                throw new CryptographicException(licmh.cubxy(vradz, jmkiz.uunbx, keySize));
            }
        }

        public bool wujwk(int keySize)
        {
            // BinarySearch returns a non-negative index only on an exact match. With legal sizes
            // from 128 to 256 in steps of 64, 192 passes and 160 fails, and this holds only while
            // the list stays sorted.
            return _sortedKeySizes.BinarySearch(keySize) > -1;
        }

        public int yyskg()
        {
            // Returns the smallest legal size, and on an empty list the indexer throws
            // ArgumentOutOfRangeException.
            return _sortedKeySizes[0];
        }

        public byte[] eyknb(int length)
        {
            return afxie(length);
        }

        public byte[] afxie(int length)
        {
            return CryptoHelper.GetRandomBytes(length);
        }

        internal static pubjo ctpsb(rfucv algName, CipherMode cipherMode)
        {
            return yofdz(algName, cipherMode.ToString());
        }

        internal static pubjo yofdz(rfucv algName, string chainMode)
        {
            if (algName == null)
            {
                throw new ArgumentNullException(nameof(algName));
            }

            if (!CryptoHelper.clkoe)
            {
                return null;
            }

            var key = GetMapKey(algName, chainMode);
            pubjo result;

            // A missing key leaves result null, so an unsupported combination returns null instead
            // of throwing.
            _symmetricCryptoMap.TryGetValue(key, out result);

            return result;
        }
        
        private static string GetMapKey(rfucv algName, string chainMode)
        {
            // No separator is inserted between the name text and the mode text.
            var key = $"{algName.uunbx}{chainMode}";
            return key;
        }

        internal jxslv pitly()
        {
            var handle = new jxslv(jmkiz);

            // The mode string is sent as UTF-16 bytes with no terminating zero, so its byte length
            // is twice the character count.
            var bytes = Encoding.Unicode.GetBytes(_chainingMode);
            var status = BCryptSetProperty(handle, "ChainingMode", bytes, bytes.Length, 0U);

            usxkn(status);

            // The caller owns the returned handle, and both initializers dispose theirs with
            // using.
            return handle;
        }

        private void InitializeBlockSize()
        {
            using (var h = pitly())
            {
                zugir = skbaf.sltin("BlockLength", h);
            }

            // The block size is exposed as a single fixed size with a step of zero.
            var blockSizes = new[]
            {
                new KeySizes(zugir, zugir, 0)
            };

            opflh = blockSizes;
        }

        private void InitializeKeySizes()
        {
            exswo = GetLegalKeySizes();
            // The ranges are expanded into single sizes by tacqg.ezghs and then sorted, because
            // the binary search in wujwk and the first-element read in yyskg depend on ascending
            // order.
            _sortedKeySizes = exswo.ezghs().ToList();
            _sortedKeySizes.Sort();
        }

        private KeySizes[] GetLegalKeySizes()
        {
            using (var handle = pitly())
            {
                return skbaf.fihvj(handle);
            }
        }

        private readonly Func<pubjo, geobu> _creator;
        private readonly string _chainingMode;
        /// <summary>
        /// Filled once in the constructor and not changed afterwards.
        /// </summary>
        private System.Collections.Generic.List<int> _sortedKeySizes;
        private CipherMode? _cipherMode;
        private KeySizes[] _legalKeySizes;
        
        private int _blockSize;
        private KeySizes[] _legalBlockSizes;
        
        private rfucv _algorithmName;
    }
}
