/*
 * Keeps a static, name-keyed catalogue of SSH key exchange and public key algorithm descriptors,
 * each pairing a name record (maaeu), key information (cssyz) and a factory for the working hchpu
 * algorithm. When CryptoHelper.clkoe is true, the static constructor first builds the name-driven
 * factories, then aunjd fills descriptorsByName with fixed entries, the ecdh/ecdsa counterpart map
 * and the three membership sets. Name lookups go through findDescriptor, composed from the
 * prebuilt table and a fallback that asks factorySelector for a factory able to build and register
 * a descriptor on the fly. Instances report their kind (public key, key exchange, RSA) by querying
 * the shared sets when asked, not when they are constructed.
 */
namespace draralor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Concurrent;
    using Rebex.Security.Cryptography;


    /// <summary>
    /// An SSH key exchange or public key algorithm descriptor.
    /// </summary>
    internal partial class kwwqv
    {
        /// <summary>
        /// Every descriptor keyed by its complex name. CreateDescriptors fills it and
        /// RegisterDescriptor extends it, and GetOrAdd there keeps one stored instance per name.
        /// </summary>
        private static ConcurrentDictionary<string, kwwqv> descriptorsByName;
        /// <summary>
        /// Maps each of the eight ecdh descriptors to the ecdsa descriptor on the same curve and
        /// back. It holds only prebuilt instances, so descriptors made by the factories have no
        /// counterpart.
        /// </summary>
        private static ConcurrentDictionary<kwwqv, kwwqv> counterparts;
        /// <summary>
        /// One membership set per DescriptorSet, created empty on first access by the private set
        /// properties. aunjd must assign this dictionary before any of those properties is read.
        /// </summary>
        private static ConcurrentDictionary<DescriptorSet, hbeuc<kwwqv>> descriptorSets;
        /// <summary>
        /// Name lookup used by jdhzy, composed by CreateLookup from FindRegistered and the factory
        /// fallback, then wrapped by qsgsb.dfnof.
        /// </summary>
        private static Func<string, kwwqv> findDescriptor;
        /// <summary>
        /// Picks a name-specific factory from the RSA, DSA and DH selectors. It is set in
        /// CreateFactories and read only when the lookup fallback runs.
        /// </summary>
        private static bkqpt<kwwqv> factorySelector;
        /// <summary>
        /// Builds the working algorithm for this descriptor on each xhvfz call.
        /// </summary>
        private readonly Func<kwwqv, hchpu> algorithmFactory;
        /// <summary>
        /// Deferred kind checks built in the constructor. They consult the shared sets only when
        /// invoked, because the sets are filled only after all prebuilt descriptors exist.
        /// </summary>
        private readonly Func<bool> isKeyExchangeAlgorithm;
        private readonly Func<bool> isPublicKeyAlgorithm;
        private readonly Func<bool> isRsaAlgorithm;
        /// <summary>
        /// Extra availability test, combined with CryptoHelper.clkoe in ocloa.
        /// </summary>
        private readonly Func<bool> isSupported;

        static kwwqv()
        {
            // Without CryptoHelper.clkoe no table is built, and jdhzy and ymqrh then return null
            // instead of reading the unassigned statics.
            if (!CryptoHelper.clkoe)
                return;

            // CreateFactories sets factorySelector, which the lookup installed by aunjd reads
            // whenever its fallback runs.
            CreateFactories();
            aunjd();
        }

        /// <summary>
        /// Requires a non-null name record, key info and factory, while isSupportedFunc is stored
        /// as given. The three kind checks are closures over this instance that ask the static sets
        /// only when invoked. A descriptor created before the Fill methods run therefore still
        /// reports its kind once it has been added.
        /// </summary>
        public kwwqv(maaeu complexName, cssyz keyInfo, Func<kwwqv, hchpu> algFactory, Func<bool> isSupportedFunc)
        {
            if (complexName == null) throw new ArgumentNullException("complexName");
            if (keyInfo == null) throw new ArgumentNullException("keyInfo");
            if (algFactory == null) throw new ArgumentNullException("algFactory");

            nutzx = complexName;
            ruyaj = keyInfo;
            algorithmFactory = algFactory;

            Func<bool> isPublicKey = () => PublicKeyDescriptors.wgdje(this);
            isPublicKeyAlgorithm = isPublicKey;
            // The raw closure is replaced by its qsgsb.uuhsg wrapper, and the same pattern repeats
            // for the key exchange and RSA checks below.
            isPublicKeyAlgorithm = qsgsb.uuhsg(isPublicKeyAlgorithm);

            Func<bool> isKeyExchange = () => KeyExchangeDescriptors.wgdje(this);
            isKeyExchangeAlgorithm = isKeyExchange;
            isKeyExchangeAlgorithm = qsgsb.uuhsg(isKeyExchangeAlgorithm);

            Func<bool> isRsa = () => RsaDescriptors.wgdje(this);
            isRsaAlgorithm = isRsa;
            isRsaAlgorithm = qsgsb.uuhsg(isRsaAlgorithm);

            isSupported = isSupportedFunc;
        }

        /// <summary>
        /// Determines whether this algorithm descriptor is a public key (host key) descriptor.
        /// </summary>
        public bool exgxq
        {
            // True when PublicKeyDescriptors holds this instance. Among prebuilt entries that
            // means the eight ecdsa, six rsa and two dsa descriptors, plus any registered by
            // RsaFactory or DsaFactory.
            get { return isPublicKeyAlgorithm(); }
        }

        /// <summary>
        /// Determines whether this algorithm descriptor is a key exchange descriptor.
        /// </summary>
        public bool slqab
        {
            // The key exchange set holds the eight ecdh and four dh prebuilt entries, plus any
            // descriptor registered by DhFactory.
            get { return isKeyExchangeAlgorithm(); }
        }

        /// <summary>
        /// Determines whether this algorithm descriptor is an RSA descriptor.
        /// </summary>
        public bool qebeo
        {
            // The RSA set holds the six prebuilt rsa entries and any descriptor registered by
            // RsaFactory.
            get { return isRsaAlgorithm(); }
        }

        /// <summary>
        /// Usable only when CryptoHelper.clkoe is true and the stored predicate agrees. For the
        /// brainpool, secp256k1 and curve25519 entries that predicate also fails in FIPS-only mode.
        /// </summary>
        public bool ocloa
        {
            get { return CryptoHelper.clkoe && isSupported(); }
        }

        /// <summary>
        /// The SSH name of the algorithm.
        /// </summary>
        public maaeu nutzx { get; private set; }

        /// <summary>
        /// Information about the key appropriate for the particular algorithm.
        /// </summary>
        public cssyz ruyaj { get; private set; }

        /// <summary>
        /// The BCrypt name of the algorithm.
        /// </summary>
        public rfucv tjzvr
        {
            get { return nutzx.tfrhw; }
        }

        /// <summary>
        /// The BCrypt name and the algorithm id both come from nutzx. Descriptors sharing one
        /// maaeu, such as the four dh entries, therefore report identical values.
        /// </summary>
        public AsymmetricKeyAlgorithmId jquqi
        {
            get { return nutzx.jbwrk; }
        }

        /// <summary>
        /// Each set property creates its set lazily under its DescriptorSet key. GetOrAdd returns
        /// the single stored set even if several threads race on first access.
        /// </summary>
        private static hbeuc<kwwqv> KeyExchangeDescriptors
        {
            get { return descriptorSets.GetOrAdd(DescriptorSet.KeyExchange, _ => new hbeuc<kwwqv>()); }
        }

        private static hbeuc<kwwqv> PublicKeyDescriptors
        {
            get { return descriptorSets.GetOrAdd(DescriptorSet.PublicKey, _ => new hbeuc<kwwqv>()); }
        }

        private static hbeuc<kwwqv> RsaDescriptors
        {
            get { return descriptorSets.GetOrAdd(DescriptorSet.Rsa, _ => new hbeuc<kwwqv>()); }
        }

        /// <summary>
        /// Locates an item with a particular compelx name.
        /// </summary>
        public static kwwqv jdhzy(string complexName)
        {
            // Null names are rejected before the clkoe check, so the exception is raised even when
            // no table exists.
            if (complexName == null)
                throw new ArgumentNullException("complexName");

            if (!CryptoHelper.clkoe)
                return null;

            // A name that is not prebuilt may be built and registered by a family factory during
            // this call.
            return findDescriptor.Invoke(complexName);
        }

        public static kwwqv ymqrh(ekmxa bCryptAlgorithmTraits)
        {
            // Traits are validated before the clkoe check, so bad input throws even when the table
            // is absent. Valid traits are turned into a complex name and resolved through jdhzy.
            if (bCryptAlgorithmTraits == null)
                throw new ArgumentNullException("bCryptAlgorithmTraits");
            if (bCryptAlgorithmTraits.tnhxc() != true)
                throw new ArgumentException("bCryptAlgorithmTraits");

            return !CryptoHelper.clkoe ? null : jdhzy(GetComplexName(bCryptAlgorithmTraits));
        }

        public virtual kwwqv hfgmf()
        {
            // Gives the descriptor on the other side of the ecdh/ecdsa pairing, for example
            // ecdsa-sha2-nistp384 for ecdh-sha2-nistp384. It gives null for any descriptor outside
            // the eight pairs.
            return FindCounterpart(this);
        }

        public virtual hchpu xhvfz()
        {
            // Delegates to the factory given at construction, which is hqcrk.oppxa for every ecdh
            // entry and hqcrk.hvotf for every ecdsa entry.
            return algorithmFactory(this);
        }

        public static void aunjd()
        {
            // Order matters here. descriptorSets and findDescriptor must exist before the Fill
            // methods call jdhzy and the set properties. descriptorsByName must be filled before
            // FillCounterparts resolves names. Calling aunjd again replaces every table with new
            // descriptor instances.
            descriptorSets = new ConcurrentDictionary<DescriptorSet, hbeuc<kwwqv>>();

            Func<string, kwwqv> lookup = CreateLookup();

            findDescriptor = lookup;
            findDescriptor = qsgsb.dfnof<kwwqv, string>(findDescriptor);

            CreateDescriptors();
            FillCounterparts();
            FillKeyExchangeDescriptors();
            FillPublicKeyDescriptors();
            FillRsaDescriptors();
        }

        public override string ToString()
        {
            // Prints the key info and the BCrypt name, not the SSH name.
            return licmh.cubxy("KeyInfo: {0}, BCryptAlgorithmName: {1}", new object[] { ruyaj, tjzvr });
        }

        /// <summary>
        /// Constructs the algorithm complex name from the provided algorithm traits.
        /// </summary>
        private static string GetComplexName(ekmxa traits)
        {
            // With xeblf set, the name is the lowered rznah text, then -sha2-, then izecq. For
            // example, a rznah printing as ECDH with izecq nistp384 gives ecdh-sha2-nistp384, a
            // prebuilt key. Otherwise the lowered rznah text and ttxwt are joined by licmh.dmuzm.
            return traits.xeblf
                ? licmh.nnuow(new string[] { traits.rznah.ToString().ToLowerInvariant(), "-", "sha2", "-", traits.izecq })
                : licmh.dmuzm(new object[] { traits.rznah.ToString().ToLowerInvariant(), traits.ttxwt });
        }

        private static void CreateFactories()
        {
            var selector = new FactorySelector();
            Func<Func<string, cssyz>, Func<string, cssyz, kwwqv>, Func<kwwqv, kwwqv>, string, kwwqv> register = RegisterDescriptor;
            Func<kwwqv, kwwqv> registerPublicKey = RegisterPublicKey;
            // Judging by the delegate types, this is RegisterDescriptor with GetKeyInfo fixed as
            // its key source. It still takes a creator, a registration step and a name, and the
            // qsgsb calls below fix the first two per family.
            Func<Func<string, cssyz, kwwqv>, Func<kwwqv, kwwqv>, string, kwwqv> registerWithKeyInfo =
                qsgsb.kjdrp<Func<string, cssyz>, Func<string, cssyz, kwwqv>, Func<kwwqv, kwwqv>, string, kwwqv>(register, GetKeyInfo);

            // RSA factory: CreateRsaDescriptor as creator, with registration combining
            // RegisterPublicKey and RegisterRsa.
            selector.RsaFactory = qsgsb.utkse<Func<kwwqv, kwwqv>, string, kwwqv>(
                qsgsb.bijvh<Func<string, cssyz, kwwqv>, Func<kwwqv, kwwqv>, string, kwwqv>(registerWithKeyInfo, CreateRsaDescriptor),
                qsgsb.xngaa<kwwqv, kwwqv, kwwqv>(registerPublicKey, RegisterRsa));
            // DSA factory: registration into the public key set only.
            selector.DsaFactory = qsgsb.utkse<Func<kwwqv, kwwqv>, string, kwwqv>(
                qsgsb.bijvh<Func<string, cssyz, kwwqv>, Func<kwwqv, kwwqv>, string, kwwqv>(registerWithKeyInfo, CreateDsaDescriptor),
                registerPublicKey);
            // DH factory: registration into the key exchange set only.
            selector.DhFactory = qsgsb.utkse<Func<kwwqv, kwwqv>, string, kwwqv>(
                qsgsb.bijvh<Func<string, cssyz, kwwqv>, Func<kwwqv, kwwqv>, string, kwwqv>(registerWithKeyInfo, CreateDhDescriptor),
                RegisterKeyExchange);

            // Selectors are handed to bkqpt in the order RSA, DSA, DH. Each one returns its
            // factory only when its szgov predicate accepts the name, and null otherwise.
            var selectors = new Func<string, Func<string, kwwqv>>[3];
            selectors[0] = selector.SelectRsa;
            selectors[1] = selector.SelectDsa;
            selectors[2] = selector.SelectDh;
            factorySelector = new bkqpt<kwwqv>(selectors);
        }

        private static Func<string, kwwqv> CreateLookup()
        {
            // qsgsb.jslyx combines FindRegistered with a single fallback. That fallback asks
            // factorySelector.uhbye for a factory for the name and invokes it with the same name.
            // The lambda reads factorySelector when it runs, not when it is created.
            Func<string, kwwqv> findRegistered = FindRegistered;

            Func<string, kwwqv>[] fallback =
                {
                    name => factorySelector.uhbye(name).Invoke(name),
                };

            return qsgsb.jslyx<string, kwwqv>(findRegistered, fallback);
        }


        private static kwwqv CreateRsaDescriptor(string complexName, cssyz keyInfo)
        {
            // Every RSA descriptor built here gets a fresh rsa name record identical to the
            // prebuilt ones, so such descriptors differ only by keyInfo.
            var algId = new maaeu("rsa", xevvb.khqjs, rfucv.fxbdn, AsymmetricKeyAlgorithmId.RSA);

            return new kwwqv(algId, keyInfo, hqcrk.qtgtm);
        }

        private static kwwqv CreateDhDescriptor(string complexName, cssyz keyInfo)
        {
            // DH counterpart of the RSA creator, using the same name record values and hqcrk.jfham
            // as the prebuilt dh entries.
            var algId = new maaeu("dh", xevvb.qxalg, rfucv.jrwqh, AsymmetricKeyAlgorithmId.DiffieHellman);

            return new kwwqv(algId, keyInfo, hqcrk.jfham);
        }

        private static kwwqv CreateDsaDescriptor(string complexName, cssyz keyInfo)
        {
            // DSA counterpart of the RSA creator, matching the prebuilt dsa entries in name record
            // and hqcrk.eqwmn.
            var algId = new maaeu("dsa", xevvb.khqjs, rfucv.aqqew, AsymmetricKeyAlgorithmId.DSA);

            return new kwwqv(algId, keyInfo, hqcrk.eqwmn);
        }

        private static cssyz GetKeyInfo(string complexName)
        {
            // Derives key info from the name through cssyz.cvfem. A null result makes
            // RegisterDescriptor give up and return null.
            cssyz result = cssyz.cvfem(complexName);
            return result;
        }

        private static kwwqv RegisterDescriptor(Func<string, cssyz> getKeyInfo, Func<string, cssyz, kwwqv> createDescriptor, Func<kwwqv, kwwqv> register, string complexName)
        {
            // A name with no derivable key info yields null rather than an exception.
            cssyz knownKeyInfo = getKeyInfo.Invoke(complexName);
            if (knownKeyInfo == null)
                return null;

            kwwqv createdDescriptor = createDescriptor(complexName, knownKeyInfo);
            // Publishing through GetOrAdd means concurrent or repeated calls for one name all end
            // up with the same stored instance.
            kwwqv effectiveDescriptor = descriptorsByName.GetOrAdd(complexName, createdDescriptor);

            // A losing candidate is dropped without touching any set. Only the call whose
            // candidate was stored runs the registration step, which keeps the sets free of a
            // second instance for that name.
            if (!ReferenceEquals(effectiveDescriptor, createdDescriptor))
                return effectiveDescriptor;

            register(createdDescriptor);
            return effectiveDescriptor;
        }

        private static kwwqv RegisterPublicKey(kwwqv descriptor)
        {
            // Registration steps return their argument so they fit the Func<kwwqv, kwwqv> shape
            // used by the factory composition.
            PublicKeyDescriptors.kkaoc(descriptor);
            return descriptor;
        }

        private static kwwqv RegisterRsa(kwwqv descriptor)
        {
            RsaDescriptors.kkaoc(descriptor);
            return descriptor;
        }

        private static kwwqv RegisterKeyExchange(kwwqv descriptor)
        {
            KeyExchangeDescriptors.kkaoc(descriptor);
            return descriptor;
        }

        private static kwwqv FindRegistered(string complexName)
        {
            kwwqv result;
            // A missing name leaves result at its default, so the method returns null instead of
            // throwing.
            descriptorsByName.TryGetValue(complexName, out result);
            return result;
        }

        private static void FillRsaDescriptors()
        {
            // These six rsa names are all keys of descriptorsByName, so jdhzy returns the stored
            // instances that the kind checks later look for.
            RsaDescriptors.cmwvf(new kwwqv[]
            {
                jdhzy("rsa" + zruzp.jmtqk.pjggj),
                jdhzy("rsa" + zruzp.wrnbp.pjggj),
                jdhzy("rsa" + zruzp.skxxl.pjggj),
                jdhzy("rsa" + zruzp.pfffw.pjggj),
                jdhzy("rsa" + zruzp.kywuf.pjggj),
                jdhzy("rsa" + zruzp.arixa.pjggj)
            });
        }

        private static kwwqv FindCounterpart(kwwqv originalDescriptor)
        {
            // Null throws. A descriptor absent from the map yields null.
            if (originalDescriptor == null)
                throw new ArgumentNullException("originalDescriptor");

            kwwqv descriptor;
            counterparts.TryGetValue(originalDescriptor, out descriptor);
            return descriptor;
        }

        private static void FillPublicKeyDescriptors()
        {
            // Sixteen host key entries: eight ecdsa curves, six rsa variants and two dsa variants,
            // all prebuilt.
            PublicKeyDescriptors.cmwvf(new kwwqv[]
            {
                jdhzy("ecdsa-sha2-nistp256"),
                jdhzy("ecdsa-sha2-nistp384"),
                jdhzy("ecdsa-sha2-nistp521"),
                jdhzy("ecdsa-sha2-brainpoolp256r1"),
                jdhzy("ecdsa-sha2-brainpoolp384r1"),
                jdhzy("ecdsa-sha2-brainpoolp512r1"),
                jdhzy("ecdsa-sha2-secp256k1"),
                jdhzy("rsa" + zruzp.jmtqk.pjggj),
                jdhzy("rsa" + zruzp.wrnbp.pjggj),
                jdhzy("rsa" + zruzp.skxxl.pjggj),
                jdhzy("rsa" + zruzp.pfffw.pjggj),
                jdhzy("rsa" + zruzp.kywuf.pjggj),
                jdhzy("rsa" + zruzp.arixa.pjggj),
                jdhzy("dsa" + zruzp.jmtqk.pjggj),
                jdhzy("dsa" + zruzp.wrnbp.pjggj),
                jdhzy("ecdsa-sha2-curve25519")
            });
        }

        private static void FillKeyExchangeDescriptors()
        {
            // Twelve key exchange entries: eight ecdh curves and four dh variants, all prebuilt.
            KeyExchangeDescriptors.cmwvf(new kwwqv[]
            {
                jdhzy("ecdh-sha2-nistp256"),
                jdhzy("ecdh-sha2-nistp384"),
                jdhzy("ecdh-sha2-nistp521"),
                jdhzy("ecdh-sha2-brainpoolp256r1"),
                jdhzy("ecdh-sha2-brainpoolp384r1"),
                jdhzy("ecdh-sha2-brainpoolp512r1"),
                jdhzy("ecdh-sha2-secp256k1"),
                jdhzy("ecdh-sha2-curve25519"),
                jdhzy("dh" + zruzp.jmtqk.pjggj),
                jdhzy("dh" + zruzp.wrnbp.pjggj),
                jdhzy("dh" + zruzp.skxxl.pjggj),
                jdhzy("dh" + zruzp.pfffw.pjggj)
            });
        }

        private static void FillCounterparts()
        {
            // Starts from eight ecdh-to-ecdsa pairs and then adds each pair reversed, so
            // FindCounterpart works in both directions. The finished map has sixteen entries.
            var map = new CounterpartMap();

            // The Dictionary initializer throws if jdhzy returns null or the same key twice, so
            // every name listed must be prebuilt and distinct.
            map.Map = new ConcurrentDictionary<kwwqv, kwwqv>(
                new Dictionary<kwwqv, kwwqv>
                {
                    {
                        jdhzy("ecdh-sha2-nistp256"),
                        jdhzy("ecdsa-sha2-nistp256")
                    },
                    {
                        jdhzy("ecdh-sha2-nistp384"),
                        jdhzy("ecdsa-sha2-nistp384")
                    },
                    {
                        jdhzy("ecdh-sha2-nistp521"),
                        jdhzy("ecdsa-sha2-nistp521")
                    },
                    {
                        jdhzy("ecdh-sha2-brainpoolp256r1"),
                        jdhzy("ecdsa-sha2-brainpoolp256r1")
                    },
                    {
                        jdhzy("ecdh-sha2-brainpoolp384r1"),
                        jdhzy("ecdsa-sha2-brainpoolp384r1")
                    },
                    {
                        jdhzy("ecdh-sha2-brainpoolp512r1"),
                        jdhzy("ecdsa-sha2-brainpoolp512r1")
                    },
                    {
                        jdhzy("ecdh-sha2-secp256k1"),
                        jdhzy("ecdsa-sha2-secp256k1")
                    },
                    {
                        jdhzy("ecdh-sha2-curve25519"),
                        jdhzy("ecdsa-sha2-curve25519")
                    }
                });

            // Reversed pairs are gathered before any add so the enumeration never meets entries it
            // has just added.
            var reversed = new List<KeyValuePair<kwwqv, kwwqv>>();
            var enumerator = map.Map.GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    var pair = enumerator.Current;
                    reversed.Add(new KeyValuePair<kwwqv, kwwqv>(pair.Value, pair.Key));
                }
            }
            finally
            {
                if (enumerator != null) enumerator.Dispose();
            }

            // Each reversed pair goes through ICollection.Add, which throws on an existing key
            // rather than overwriting. An ecdsa descriptor that was also an ecdh key would
            // therefore fail here.
            reversed.ForEach(map.Add);
            // The map is published only after both directions are in place.
            counterparts = map.Map;
        }

        /// <summary>
        /// Builds the twenty-eight fixed descriptors keyed by their SSH names. Each ecdh/ecdsa name
        /// record is created once and shared between the descriptor and its key info, and all four
        /// dh entries share dhAlgId. The rsa, dsa and dh keys are a prefix plus a zruzp suffix, and
        /// the initializer throws on a duplicate key, so suffixes within one family must differ.
        /// </summary>
        private static void CreateDescriptors()
        {
            var ecdhSha2NistP256 = new maaeu("ecdh-sha2-nistp256", xevvb.qxalg, rfucv.xcqcn, AsymmetricKeyAlgorithmId.ECDH);
            var ecdhSha2NistP384 = new maaeu("ecdh-sha2-nistp384", xevvb.qxalg, rfucv.ntema, AsymmetricKeyAlgorithmId.ECDH);
            var ecdhSha2NistP521 = new maaeu("ecdh-sha2-nistp521", xevvb.qxalg, rfucv.bxaxy, AsymmetricKeyAlgorithmId.ECDH);
            var ecdsaSha2NistP256 = new maaeu("ecdsa-sha2-nistp256", xevvb.fvvzy, rfucv.ewzhk, AsymmetricKeyAlgorithmId.ECDsa);
            var ecdsaSha2NistP384 = new maaeu("ecdsa-sha2-nistp384", xevvb.fvvzy, rfucv.irzgc, AsymmetricKeyAlgorithmId.ECDsa);
            var ecdsaSha2NistP521 = new maaeu("ecdsa-sha2-nistp521", xevvb.fvvzy, rfucv.peogc, AsymmetricKeyAlgorithmId.ECDsa);
            var ecdhSha2BrainpoolP256 = new maaeu("ecdh-sha2-brainpoolp256r1", xevvb.azpuv, rfucv.qzbhj, AsymmetricKeyAlgorithmId.ECDH);
            var ecdhSha2BrainpoolP384 = new maaeu("ecdh-sha2-brainpoolp384r1", xevvb.azpuv, rfucv.vjzqj, AsymmetricKeyAlgorithmId.ECDH);
            var ecdhSha2BrainpoolP512 = new maaeu("ecdh-sha2-brainpoolp512r1", xevvb.azpuv, rfucv.gdjzy, AsymmetricKeyAlgorithmId.ECDH);
            var ecdhSha2Curve25519 = new maaeu("ecdh-sha2-curve25519", xevvb.azpuv, rfucv.ohepg, AsymmetricKeyAlgorithmId.ECDH);
            var ecdsaSha2BrainpoolP256 = new maaeu("ecdsa-sha2-brainpoolp256r1", xevvb.mqzwl, rfucv.ieykp, AsymmetricKeyAlgorithmId.ECDsa);
            var ecdsaSha2BrainpoolP384 = new maaeu("ecdsa-sha2-brainpoolp384r1", xevvb.mqzwl, rfucv.nlqxw, AsymmetricKeyAlgorithmId.ECDsa);
            var ecdsaSha2BrainpoolP512 = new maaeu("ecdsa-sha2-brainpoolp512r1", xevvb.mqzwl, rfucv.veres, AsymmetricKeyAlgorithmId.ECDsa);
            var ecdhSha2Secp256K1 = new maaeu("ecdh-sha2-secp256k1", xevvb.azpuv, rfucv.pchwg, AsymmetricKeyAlgorithmId.ECDH);
            var ecdsaSha2Secp256K1 = new maaeu("ecdsa-sha2-secp256k1", xevvb.mqzwl, rfucv.zuhrm, AsymmetricKeyAlgorithmId.ECDsa);
            var ecdsaSha2Curve25519 = new maaeu("ecdsa-sha2-curve25519", xevvb.mqzwl, rfucv.gywip, AsymmetricKeyAlgorithmId.ECDsa);
            var dhAlgId = new maaeu("dh", xevvb.qxalg, rfucv.jrwqh, AsymmetricKeyAlgorithmId.DiffieHellman);

            // Replaces the whole table at once, discarding any descriptors the factories
            // registered before a repeated aunjd call.
            descriptorsByName = new ConcurrentDictionary<string, kwwqv>(
                new Dictionary<string, kwwqv>
                {
                    {
                        "ecdh-sha2-nistp256",
                        new kwwqv(ecdhSha2NistP256,
                            cssyz.vtjgw(ecdhSha2NistP256, zruzp.uxsif),
                            hqcrk.oppxa)
                    },
                    {
                        "ecdh-sha2-nistp384",
                        new kwwqv(ecdhSha2NistP384,
                            cssyz.vtjgw(ecdhSha2NistP384, zruzp.xnqxw),
                            hqcrk.oppxa)
                    },
                    {
                        "ecdh-sha2-nistp521",
                        new kwwqv(ecdhSha2NistP521,
                            cssyz.vtjgw(ecdhSha2NistP521, zruzp.nmebx),
                            hqcrk.oppxa)
                    },
                    {
                        "ecdsa-sha2-nistp256",
                        new kwwqv(ecdsaSha2NistP256,
                            cssyz.vtjgw(ecdsaSha2NistP256, zruzp.uxsif),
                            hqcrk.hvotf)
                    },
                    {
                        "ecdsa-sha2-nistp384",
                        new kwwqv(ecdsaSha2NistP384,
                            cssyz.vtjgw(ecdsaSha2NistP384, zruzp.xnqxw),
                            hqcrk.hvotf)
                    },
                    {
                        "ecdsa-sha2-nistp521",
                        new kwwqv(ecdsaSha2NistP521,
                            cssyz.vtjgw(ecdsaSha2NistP521, zruzp.nmebx),
                            hqcrk.hvotf)
                    },
                    {
                        "ecdh-sha2-brainpoolp256r1",
                        new kwwqv(ecdhSha2BrainpoolP256,
                            cssyz.vtjgw(ecdhSha2BrainpoolP256, zruzp.uxsif),
                            hqcrk.oppxa,
                            IsOptionalCurveSupported)
                    },
                    {
                        "ecdh-sha2-brainpoolp384r1",
                        new kwwqv(ecdhSha2BrainpoolP384,
                            cssyz.vtjgw(ecdhSha2BrainpoolP384, zruzp.xnqxw),
                            hqcrk.oppxa,
                            IsOptionalCurveSupported)
                    },
                    {
                        "ecdh-sha2-brainpoolp512r1",
                        new kwwqv(ecdhSha2BrainpoolP512,
                            cssyz.vtjgw(ecdhSha2BrainpoolP512, zruzp.jmtqk),
                            hqcrk.oppxa,
                            IsOptionalCurveSupported)
                    },
                    {
                        "ecdsa-sha2-brainpoolp256r1",
                        new kwwqv(ecdsaSha2BrainpoolP256,
                            cssyz.vtjgw(ecdsaSha2BrainpoolP256, zruzp.uxsif),
                            hqcrk.hvotf,
                            IsOptionalCurveSupported)
                    },
                    {
                        "ecdsa-sha2-brainpoolp384r1",
                        new kwwqv(ecdsaSha2BrainpoolP384,
                            cssyz.vtjgw(ecdsaSha2BrainpoolP384, zruzp.xnqxw),
                            hqcrk.hvotf,
                            IsOptionalCurveSupported)
                    },
                    {
                        "ecdsa-sha2-brainpoolp512r1",
                        new kwwqv(ecdsaSha2BrainpoolP512,
                            cssyz.vtjgw(ecdsaSha2BrainpoolP512, zruzp.jmtqk),
                            hqcrk.hvotf,
                            IsOptionalCurveSupported)
                    },
                    {
                        "ecdh-sha2-secp256k1",
                        new kwwqv(ecdhSha2Secp256K1,
                            cssyz.vtjgw(ecdhSha2Secp256K1, zruzp.uxsif),
                            hqcrk.oppxa,
                            IsOptionalCurveSupported)
                    },
                    {
                        "ecdsa-sha2-secp256k1",
                        new kwwqv(ecdsaSha2Secp256K1,
                            cssyz.vtjgw(ecdsaSha2Secp256K1, zruzp.uxsif),
                            hqcrk.hvotf,
                            IsOptionalCurveSupported)
                    },
                    {
                        "rsa" + zruzp.jmtqk.pjggj,
                        new kwwqv(new maaeu("rsa", xevvb.khqjs, rfucv.fxbdn, AsymmetricKeyAlgorithmId.RSA),
                            cssyz.alihn(zruzp.jmtqk),
                            hqcrk.qtgtm)
                    },
                    {
                        "rsa" + zruzp.wrnbp.pjggj,
                        new kwwqv(new maaeu("rsa", xevvb.khqjs, rfucv.fxbdn, AsymmetricKeyAlgorithmId.RSA),
                            cssyz.alihn(zruzp.wrnbp),
                            hqcrk.qtgtm)
                    },
                    {
                        "rsa" + zruzp.skxxl.pjggj,
                        new kwwqv(new maaeu("rsa", xevvb.khqjs, rfucv.fxbdn, AsymmetricKeyAlgorithmId.RSA),
                            cssyz.alihn(zruzp.skxxl),
                            hqcrk.qtgtm)
                    },
                    {
                        "rsa" + zruzp.pfffw.pjggj,
                        new kwwqv(new maaeu("rsa", xevvb.khqjs, rfucv.fxbdn, AsymmetricKeyAlgorithmId.RSA),
                            cssyz.alihn(zruzp.pfffw),
                            hqcrk.qtgtm)
                    },
                    {
                        "rsa" + zruzp.kywuf.pjggj,
                        new kwwqv(new maaeu("rsa", xevvb.khqjs, rfucv.fxbdn, AsymmetricKeyAlgorithmId.RSA),
                            cssyz.alihn(zruzp.kywuf),
                            hqcrk.qtgtm)
                    },
                    {
                        "rsa" + zruzp.arixa.pjggj,
                        new kwwqv(new maaeu("rsa", xevvb.khqjs, rfucv.fxbdn, AsymmetricKeyAlgorithmId.RSA),
                            cssyz.alihn(zruzp.arixa),
                            hqcrk.qtgtm)
                    },
                    {
                        "dsa" + zruzp.jmtqk.pjggj,
                        new kwwqv(new maaeu("dsa", xevvb.khqjs, rfucv.aqqew, AsymmetricKeyAlgorithmId.DSA),
                            cssyz.xxshg(zruzp.jmtqk),
                            hqcrk.eqwmn)
                    },
                    {
                        "dsa" + zruzp.wrnbp.pjggj,
                        new kwwqv(new maaeu("dsa", xevvb.khqjs, rfucv.aqqew, AsymmetricKeyAlgorithmId.DSA),
                            cssyz.xxshg(zruzp.wrnbp),
                            hqcrk.eqwmn)
                    },
                    {
                        "ecdsa-sha2-curve25519",
                        new kwwqv(ecdsaSha2Curve25519,
                            cssyz.vtjgw(ecdsaSha2Curve25519, zruzp.cppww),
                            hqcrk.hvotf,
                            IsCurve25519Supported)
                    },
                    {
                        "ecdh-sha2-curve25519",
                        new kwwqv(ecdhSha2Curve25519,
                            cssyz.vtjgw(ecdhSha2Curve25519, zruzp.cppww),
                            hqcrk.oppxa,
                            IsCurve25519Supported)
                    },
                    {
                        "dh" + zruzp.jmtqk.pjggj,
                        new kwwqv(dhAlgId,
                            cssyz.jiwbf(dhAlgId, zruzp.jmtqk),
                            hqcrk.jfham)
                    },
                    {
                        "dh" + zruzp.wrnbp.pjggj,
                        new kwwqv(dhAlgId,
                            cssyz.jiwbf(dhAlgId, zruzp.wrnbp), hqcrk.jfham)
                    },
                    {
                        "dh" + zruzp.skxxl.pjggj,
                        new kwwqv(dhAlgId,
                            cssyz.jiwbf(dhAlgId, zruzp.skxxl),
                            hqcrk.jfham)
                    },
                    {
                        "dh" + zruzp.pfffw.pjggj,
                        new kwwqv(dhAlgId,
                            cssyz.jiwbf(dhAlgId, zruzp.pfffw),
                            hqcrk.jfham)
                    }
                });
        }

        /// <summary>
        /// Optional curves are refused in FIPS-only mode; otherwise sanag.xmytn decides. Only the
        /// brainpool, secp256k1 and curve25519 entries pass this or IsCurve25519Supported as their
        /// predicate.
        /// </summary>
        private static bool IsOptionalCurveSupported()
        {
            return !CryptoHelper.UseFipsAlgorithmsOnly && sanag.xmytn();
        }

        private static bool IsCurve25519Supported()
        {
            // Curve25519 entries apply exactly the rule used for the other optional curves.
            return IsOptionalCurveSupported();
        }

        #region Nested type: FactorySelector

        /// <summary>
        /// Holds the three family factories assigned in CreateFactories. Its Select methods are the
        /// selectors handed to bkqpt.
        /// </summary>
        private sealed class FactorySelector
        {
            public Func<string, kwwqv> RsaFactory;
            public Func<string, kwwqv> DsaFactory;
            public Func<string, kwwqv> DhFactory;

            public Func<string, kwwqv> SelectRsa(string complexName)
            {
                // RsaFactory is returned only for names szgov.ofivd accepts; any other name gets
                // null.
                return szgov.ofivd.Invoke(complexName) ? RsaFactory : null;
            }

            public Func<string, kwwqv> SelectDsa(string complexName)
            {
                return szgov.gdhqq.Invoke(complexName) ? DsaFactory : null;
            }

            public Func<string, kwwqv> SelectDh(string complexName)
            {
                return szgov.wuyda.Invoke(complexName) ? DhFactory : null;
            }
        }

        #endregion

        #region Nested type: CounterpartMap

        /// <summary>
        /// Wraps the counterpart dictionary so List.ForEach can add pairs through a method group.
        /// Its Add goes through the ICollection interface, which throws ArgumentException on an
        /// existing key.
        /// </summary>
        private sealed class CounterpartMap
        {
            public ConcurrentDictionary<kwwqv, kwwqv> Map;

            public void Add(KeyValuePair<kwwqv, kwwqv> pair)
            {
                ((ICollection<KeyValuePair<kwwqv, kwwqv>>)Map).Add(pair);
            }
        }

        #endregion

        #region Nested type: DescriptorSet

        /// <summary>
        /// Keys into descriptorSets. PublicKey, Rsa and KeyExchange each have a private property
        /// returning their set.
        /// </summary>
        private enum DescriptorSet
        {
            None = 0,
            PublicKey = 1,
            Rsa = 2,
            KeyExchange = 3
        }

        #endregion
    }
}
