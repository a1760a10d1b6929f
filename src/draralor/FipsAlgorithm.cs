/*
 * Numbers hash, HMAC, AES, RSA, ECDSA and Triple DES algorithm choices consecutively from 1 to 27,
 * grouped by family.
 */
namespace draralor
{
    /// <summary>
    /// No member is 0, so a default FipsAlgorithm value matches no named algorithm.
    /// </summary>
    enum FipsAlgorithm : int
    {
        HashSha1 = 1,
        HashSha224 = 2,
        HashSha256 = 3,
        HashSha384 = 4,
        HashSha512 = 5,
        HashSha3_256 = 6,
        HashSha3_512 = 7,

        HmacSha1 = 8,
        HmacSha224 = 9,
        HmacSha256 = 10,
        HmacSha384 = 11,
        HmacSha512 = 12,
        HmacSha3_256 = 13,
        HmacSha3_512 = 14,


        Aes128Cbc = 15,
        Aes192Cbc = 16,
        Aes256Cbc = 17,
        Aes128Ctr = 18,
        Aes192Ctr = 19,
        Aes256Ctr = 20,

        Rsa2048 = 21,
        Rsa3072 = 22,
        Rsa4096 = 23,
        EcdsaP256 = 24,
        EcdsaP384 = 25,
        EcdsaP521 = 26,

        TripleDes = 27
    }
}
