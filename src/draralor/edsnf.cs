/*
 * Key type that decides which signature hash algorithms it accepts, allowing the older ones only
 * for keys of limited size.
 */
namespace draralor
{
    using System.Security;
    using System.Security.Cryptography;

    using Rebex;
    using Rebex.Security.Certificates;

    using static jnrsv;

    [SecuritySafeCritical]
    internal class edsnf : kwqjb
    {
        public edsnf(kwwqv algorithmDescriptor) : base(algorithmDescriptor)
        {
        }

        public override bool zewda(cyshb parameters)
        {
            // Only the tqgby.zocqg kind can pass. MD5, SHA1 and MD4 need KeySize of at most 2048,
            // so a KeySize of 4096 with SHA1 returns false. SHA-256, SHA-384 and SHA-512 pass at
            // any size, and every other hash or kind returns false.
            switch (parameters.owuht)
			{
				case tqgby.zocqg:
					switch (parameters.zsldd)
					{
						case SignatureHashAlgorithm.MD5:
						case SignatureHashAlgorithm.SHA1:
						case SignatureHashAlgorithm.MD4:
							return KeySize <= 2048;
						case SignatureHashAlgorithm.SHA256:
						case SignatureHashAlgorithm.SHA384:
						case SignatureHashAlgorithm.SHA512:
							return true;
					}
					break;
            }

			return false;
        }
    }
}
