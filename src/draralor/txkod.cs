/*
 * Holds the inputs for one symmetric transform, validated once in the constructor: the native
 * algorithm handle, the transform mode, the key, the key size, an optional IV and an optional
 * block size. fyxmv receives one of these through its jyfvh base constructor.
 */
namespace draralor
{
    using System;

    using Rebex;
    using Rebex.Security.Cryptography;

    using static jnrsv;

    internal class txkod
    {
        public txkod(jxslv algorithmHandle, curvx transformMode, byte[] key, int keySize, byte[] iv,
            int? blockSize)
        {
            // Only racbv and wqshs are accepted, and this check runs before the null checks, so a
            // bad mode with a null handle reports the mode.
            if (transformMode != curvx.racbv && transformMode != curvx.wqshs)
            {
                throw new ArgumentException(nameof(transformMode));
            }

            if (algorithmHandle == null)
            {
                throw new ArgumentNullException(nameof(algorithmHandle));
            }

            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // keySize is only checked for being positive and is not compared with key.Length.
            if (keySize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(keySize));
            }

            hpfbv = algorithmHandle;
            jxuvs = transformMode;
            // The key and a non-null IV go through kifgr.zpzfg before being stored, while a null
            // IV is kept as null without that call.
            qeske = kifgr.zpzfg(key);
            dxtjq = keySize;
            baens = blockSize;
            qnmqb = iv == null ? null : kifgr.zpzfg(iv);
        }

        public jxslv hpfbv
        {
            get => _algorithmHandle;
            private set => _algorithmHandle = value;
        }

        public curvx jxuvs
        {
            get => _transformMode;
            private set => _transformMode = value;
        }

        public byte[] qeske
        {
            get => _key;
            private set => _key = value;
        }

        public int dxtjq
        {
            get => _keySize;
            private set => _keySize = value;
        }

        public int? baens
        {
            get => _blockSize;
            // Unlike the other properties, the block size can be changed after construction.
            set => _blockSize = value;
        }

        public byte[] qnmqb
        {
            get => _iv;
            private set => _iv = value;
        }

        private jxslv _algorithmHandle;
        private curvx _transformMode;
        private byte[] _key;
        private int _keySize;
        private int? _blockSize;
        private byte[] _iv;
    }
}
