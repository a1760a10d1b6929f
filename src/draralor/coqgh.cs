#pragma warning disable 1591
namespace draralor
{
    /// <summary>
    /// Converts one key type between its SSH private key blob and PrivateKeyInfo (insts: RSA,
    /// jkcfq: Ed25519, micra: DSA, xhdcw: ECDSA).
    /// </summary>
    interface coqgh
    {
        Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo vgfhh(estfw blob, string curveName);

        mhgfa xcrvi(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo keyInfo);
    }
}
