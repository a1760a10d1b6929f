/*
 * Holds one default hashing algorithm id, set by integer cast.
 */
namespace draralor
{
    static class HashDefaults
    {
        public const Rebex.Security.Cryptography.HashingAlgorithmId Algorithm = (Rebex.Security.Cryptography.HashingAlgorithmId)9;
    }
}
