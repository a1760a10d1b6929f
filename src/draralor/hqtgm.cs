/*
 * Supplies AEAD ciphers and their size parameters for three TLS 1.3 cipher suites, using per-suite
 * lookup tables built once in the constructor. Size queries read those tables directly. The
 * cipher-creating methods run the key object's own check, take its raw bytes and route them to one
 * of two factory tables: the primary table produces cfdbf and the secondary table produces dnenn.
 * When no tnvli is passed, one is built from the suite's tag and block sizes. Dispose empties both
 * factory tables, and the query and cipher methods call psdzg first, except odrxq, which reaches
 * that check through dsbyq.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace draralor
{
    internal class hqtgm : pemgt, yooyk, zrggp, ndukb, xugju, aimfs, IDisposable
    {
        private const string UnsupportedAeadMessage = "Unsupported AEAD in the CipherSuite: {0}";

        /// <summary>
        /// Each size table holds the same three suites as the factory tables. Looking up any other
        /// suite through the indexer raises KeyNotFoundException, not the vzywm error that esoex
        /// and jattm raise.
        /// </summary>
        private readonly Dictionary<mnahm, rkfqv> tagSizes;

        private readonly Dictionary<mnahm, pskjl> blockSizes;

        /// <summary>
        /// The secondary factories serve ntrwn, odrxq, ywkav and kmwkl.
        /// </summary>
        private readonly Dictionary<mnahm, Func<mnahm, dzieq<byte>, tnvli, dnenn>> secondaryCipherFactories;

        /// <summary>
        /// The primary factories serve wjyle, gubnt, ldevq and vqsjt. This table's keys also define
        /// which suites qyxar and zscma report as supported.
        /// </summary>
        private readonly Dictionary<mnahm, Func<mnahm, dzieq<byte>, tnvli, cfdbf>> primaryCipherFactories;

        private readonly Dictionary<mnahm, ojdzc> nonceSizes;

        private readonly Dictionary<mnahm, dhmjx> keySizes;

        private bool disposed;

        public hqtgm()
        {
            // Both AES-GCM suites share one instance holding 12, and ChaCha20-Poly1305 gets its
            // own instance also holding 12, so all three report the same nonce size.
            var o = new ojdzc(12);
            nonceSizes = new Dictionary<mnahm, ojdzc>
                        {
                            { mnahm.TLS_AES_128_GCM_SHA256, o },
                            { mnahm.TLS_AES_256_GCM_SHA384, o },
                            { mnahm.TLS_CHACHA20_POLY1305_SHA256, new ojdzc(12) }
                        };
            var b = new pskjl(16);
            blockSizes = new Dictionary<mnahm, pskjl>
                        {
                            { mnahm.TLS_AES_128_GCM_SHA256, b },
                            { mnahm.TLS_AES_256_GCM_SHA384, b },
                            { mnahm.TLS_CHACHA20_POLY1305_SHA256, new pskjl(16) }
                        };
            // Every suite reports 16 for both tag size and block size; CreateCipherParameters
            // packs these two values into a tnvli.
            var t = new rkfqv(16);
            tagSizes = new Dictionary<mnahm, rkfqv>
                        {
                            { mnahm.TLS_AES_128_GCM_SHA256, t },
                            { mnahm.TLS_AES_256_GCM_SHA384, t },
                            { mnahm.TLS_CHACHA20_POLY1305_SHA256, new rkfqv(16) }
                        };
            // The key size is 128 for the AES-128 suite and 256 for the other two, matching the
            // number in each suite's name.
            keySizes = new Dictionary<mnahm, dhmjx>
                        {
                            { mnahm.TLS_AES_128_GCM_SHA256, new dhmjx(128) },
                            { mnahm.TLS_AES_256_GCM_SHA384, new dhmjx(256) },
                            { mnahm.TLS_CHACHA20_POLY1305_SHA256, new dhmjx(256) }
                        };
            primaryCipherFactories = new Dictionary<mnahm, Func<mnahm, dzieq<byte>, tnvli, cfdbf>>
                        {
                            { mnahm.TLS_AES_128_GCM_SHA256, CreateAesGcmPrimary },
                            { mnahm.TLS_AES_256_GCM_SHA384, CreateAesGcmPrimary },
                            { mnahm.TLS_CHACHA20_POLY1305_SHA256, CreateChaChaPrimary }
                        };
            secondaryCipherFactories = new Dictionary<mnahm, Func<mnahm, dzieq<byte>, tnvli, dnenn>>
                        {
                            { mnahm.TLS_AES_128_GCM_SHA256, CreateAesGcmSecondary },
                            { mnahm.TLS_AES_256_GCM_SHA384, CreateAesGcmSecondary },
                            { mnahm.TLS_CHACHA20_POLY1305_SHA256, CreateChaChaSecondary }
                        };
            disposed = false;
        }

        public virtual dhmjx wvfwq(
            mnahm cipherSuite)
        {
            psdzg();
            return keySizes[cipherSuite];
        }

        public virtual bool qyxar(
            mnahm cipherSuite)
        {
            psdzg();
            // Only the primary table is consulted; as built, both factory tables hold the same
            // three keys.
            return primaryCipherFactories.ContainsKey(cipherSuite);
        }

        public virtual ojdzc ulios(
            mnahm cipherSuite)
        {
            psdzg();
            return nonceSizes[cipherSuite];
        }

        public virtual rkfqv mhrny(
            mnahm cipherSuite)
        {
            psdzg();
            return tagSizes[cipherSuite];
        }

        public virtual dzieq<mnahm> zscma()
        {
            psdzg();
            // ToArray returns a fresh array, so callers cannot alter the table's key set through
            // the result.
            return primaryCipherFactories.Keys.ToArray();
        }

        public virtual pskjl ztcyi(
            mnahm cipherSuite)
        {
            psdzg();
            return blockSizes[cipherSuite];
        }

        public void Dispose()
        {
            // The disposed flag makes any call after the first do nothing, so cddxv runs at most
            // once.
            if (!disposed)
            {
                cddxv(true);
                disposed = true;
            }
        }

        public swyqk wjyle(
            mnahm cipherSuite, jxzta key, tnvli parameters)
        {
			psdzg();
			// The key's own wefqs check runs before its uxkqn bytes reach the primary factory
			// together with the caller's parameters.
			key.wefqs();
            return esoex(cipherSuite, key.uxkqn, parameters);
        }

        public swyqk gubnt(
            mnahm cipherSuite, jxzta key)
        {
			psdzg();
			key.wefqs();
            // With no parameters supplied, jdwxc derives them from the suite's tag and block
            // sizes.
            return jdwxc(cipherSuite, key.uxkqn);
        }

        public umhlx ldevq(
            mnahm cipherSuite, ayuop key, tnvli parameters)
        {
			psdzg();
			key.ocsbk();
            return esoex(cipherSuite, key.bzace, parameters);
        }

        public umhlx vqsjt(
            mnahm cipherSuite, ayuop key)
        {
			psdzg();
			key.ocsbk();
            return jdwxc(cipherSuite, key.bzace);
        }

        public aauhy ntrwn(
            mnahm cipherSuite, jxzta key, tnvli parameters)
        {
			psdzg();
			key.wefqs();
            return jattm(cipherSuite, key.uxkqn, parameters);
        }

        public aauhy odrxq(
            mnahm cipherSuite, jxzta key)
        {
			// The disposed check is not made here; dsbyq makes it before any table is read, so
			// key.wefqs runs ahead of it.
			key.wefqs();
			return dsbyq(cipherSuite, key.uxkqn);
        }

        public vfwap ywkav(
            mnahm cipherSuite, ayuop key, tnvli parameters)
        {
			psdzg();
            key.ocsbk();
            return jattm(cipherSuite, key.bzace, parameters);
        }

        public vfwap kmwkl(
            mnahm cipherSuite, ayuop key)
        {
			psdzg();
			key.ocsbk();
            return dsbyq(cipherSuite, key.bzace);
        }

        protected virtual cfdbf esoex(
            mnahm cipherSuite, dzieq<byte> key, tnvli parameters)
        {
            // TryGetValue lets an unsupported suite produce a vzywm error naming the suite, rather
            // than a KeyNotFoundException.
            if (!primaryCipherFactories.TryGetValue(cipherSuite, out var value))
            {
                throw new vzywm(licmh.cubxy(UnsupportedAeadMessage, new object[] { cipherSuite }));
            }

            return value(cipherSuite, key, parameters);
        }

        protected cfdbf jdwxc(
            mnahm cipherSuite, dzieq<byte> key)
        {
            // For example, TLS_AES_256_GCM_SHA384 yields a tnvli with tag size 16 and block size
            // 16.
            var np = CreateCipherParameters(cipherSuite);
            return esoex(cipherSuite, key, np);
        }

        protected virtual dnenn jattm(
            mnahm cipherSuite, dzieq<byte> key, tnvli parameters)
        {
            if (!secondaryCipherFactories.TryGetValue(cipherSuite, out var value))
            {
                throw new vzywm(licmh.cubxy(UnsupportedAeadMessage, new object[] { cipherSuite }));
            }

            return value(cipherSuite, key, parameters);
        }

        protected virtual dnenn dsbyq(
            mnahm cipherSuite, dzieq<byte> key)
        {
			psdzg();
            var np = CreateCipherParameters(cipherSuite);
            return jattm(cipherSuite, key, np);
        }

        protected void cddxv(
            bool disposing)
        {
            // Only the factory tables are emptied. The size tables stay filled, but psdzg blocks
            // access to them once disposed is set.
            if (disposing)
            {
                primaryCipherFactories.Clear();
                secondaryCipherFactories.Clear();
            }
        }

		protected virtual void psdzg()
        {
            // Once disposed is set, each guarded call passes the concrete runtime type to
            // ywjvt.uycel.
            if (disposed) ywjvt.uycel(GetType());
        }

        private tnvli CreateCipherParameters(
            mnahm cipherSuite)
        {
            // mhrny and ztcyi each repeat the disposed check, and both throw KeyNotFoundException
            // for a suite missing from the size tables.
            var np = mhrny(cipherSuite);
            var blockSize = ztcyi(cipherSuite);
            // The tnvli constructor takes the tag size first and the block size second.
            var p = new tnvli(np, blockSize);
            return p;
        }

        private static dnenn CreateAesGcmSecondary(
            mnahm cipherSuite, dzieq<byte> key, tnvli parameters)
        {
            // The block size is passed before the tag size, and both are cast to int from their
            // wrapper types.
            var b = ajcbg.nfdxe(
                                    key.dxivr(),
                                    (int)parameters.baxek,
                                    (int)parameters.kafnk);
            return new dnenn(b);
        }

        private static cfdbf CreateAesGcmPrimary(
            mnahm cipherSuite, dzieq<byte> key, tnvli parameters)
        {
            var ci = ajcbg.ggrra(
                                     key.dxivr(),
                                     (int)parameters.baxek,
                                     (int)parameters.kafnk);
            return new cfdbf(ci);
        }

        private static cfdbf CreateChaChaPrimary(
            mnahm cipherSuite, dzieq<byte> key, tnvli parameters)
        {
            var ci = new lmjgk(key.dxivr());
            return new cfdbf(ci);
        }

        private static dnenn CreateChaChaSecondary(
            mnahm cipherSuite, dzieq<byte> key, tnvli parameters)
        {
            var b = new rybhu(key.dxivr());
            return new dnenn(b);
        }
    }
}
