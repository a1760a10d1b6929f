using draralor;
using Integer = draralor.dafis;
using System.IO;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography.Pkcs
{
    /// <summary>
    /// Represents the RSAPrivateKey structure.
    /// </summary>
    internal class RsaPrivateKey : yxqtu
    {
        /// <summary>
        /// The field order follows RSAPrivateKey: version, n, e, d, p, q, dP, dQ, qInv, then
        /// optional otherPrimeInfos.
        /// </summary>
        private readonly Integer _version = new Integer();
        private readonly Integer _modulus = new Integer();
        private readonly Integer _publicExponent = new Integer();
        private readonly Integer _privateExponent = new Integer();
        private readonly Integer _primeP = new Integer();
        private readonly Integer _primeQ = new Integer();
        private readonly Integer _exponentP = new Integer();
        private readonly Integer _exponentQ = new Integer();
        private readonly Integer _coefficient = new Integer();
        private AsnAny _otherPrimeInfos;
        private bool _readElements;

        /// <summary>
        /// Initializes a new instance of the RsaPrivateKey class.
        /// </summary>
        public RsaPrivateKey()
        {
        }

        /// <summary>
        /// Initializes a new instance of the RsaPrivateKey class with the public and private parameters of an RSA object.
        /// </summary>
        /// <param name="rp">The RSA parameters used to initialize the RsaPrivateKey.</param>
        public RsaPrivateKey(RSAParameters rp)
        {
            // Version 0 is the two-prime form. No otherPrimeInfos is ever set on this path.
            _version = new Integer(0);
            _modulus = new Integer(rp.Modulus, false);
            _publicExponent = new Integer(rp.Exponent, false);
            _privateExponent = new Integer(rp.D, false);
            _primeP = new Integer(rp.P, false);
            _primeQ = new Integer(rp.Q, false);

            // If either CRT exponent is missing, both are recomputed from D as dP = d mod (p-1)
            // and dQ = d mod (q-1). For example, p=61, q=53, d=2753 gives dP = 2753 mod 60 = 53
            // and dQ = 2753 mod 52 = 49.
            bool emptyValues = (rp.DP == null) || (rp.DQ == null);
            IntegerInternal p;
            IntegerInternal q;
            if (emptyValues)
            {
                p = IntegerInternal.Make(rp.P) - (IntegerInternal)1;
                q = IntegerInternal.Make(rp.Q) - (IntegerInternal)1;

                IntegerInternal lhs = IntegerInternal.Make(rp.D);
                _exponentP = new Integer(lhs.Mod(p).Encode(false));
                _exponentQ = new Integer(lhs.Mod(q).Encode(false));
            }
            else
            {
                _exponentP = new Integer(rp.DP, false);
                _exponentQ = new Integer(rp.DQ, false);
            }

            // InverseQ is taken from rp as given, even when the exponents were derived.
            _coefficient = new Integer(rp.InverseQ, false);

        }

        /// <summary>
        /// Initializes a new instance of the RsaPrivateKey class from SSH-style public and private key blobs.
        /// </summary>
        /// <param name="publicKey">Reader of the public key blob (key type, exponent, modulus).</param>
        /// <param name="privateKey">Reader of the private key blob (private exponent, P, Q, coefficient).</param>
        internal RsaPrivateKey(BinaryReader publicKey, BinaryReader privateKey)
        {
            // The public blob holds the key type, e and n in that order. The private blob holds d,
            // p, q and the coefficient. The reads below must keep this order.
            byte[] keyType = PrivateKeyInfo.ReadBlob(publicKey);
            if (keyType.Length != 7 || EncodingTools.ASCII.GetString(keyType, 0, keyType.Length) != "ssh-rsa")
            {
                throw new CryptographicException("Invalid RSA private key.");
            }

            byte[] exponent = PrivateKeyInfo.ReadBlob(publicKey);
            byte[] modulus = PrivateKeyInfo.ReadBlob(publicKey);
            byte[] d = PrivateKeyInfo.ReadBlob(privateKey);
            byte[] primeP = PrivateKeyInfo.ReadBlob(privateKey);
            byte[] primeQ = PrivateKeyInfo.ReadBlob(privateKey);
            byte[] coefficient = PrivateKeyInfo.ReadBlob(privateKey);

            _version = new Integer(0);
            _modulus = new Integer(modulus, false);
            _publicExponent = new Integer(exponent, false);
            _privateExponent = new Integer(d, false);
            _primeP = new Integer(primeP, false);
            _primeQ = new Integer(primeQ, false);
            _coefficient = new Integer(coefficient, false);

            // The SSH private blob carries no CRT exponents, so they are always derived here, in
            // the same way as in the RSAParameters constructor.
            IntegerInternal p = IntegerInternal.Make(primeP) - (IntegerInternal)1;
            IntegerInternal q = IntegerInternal.Make(primeQ) - (IntegerInternal)1;
            IntegerInternal lhs = IntegerInternal.Make(d);
            _exponentP = new Integer(lhs.Mod(p).Encode(false), false);
            _exponentQ = new Integer(lhs.Mod(q).Encode(false), false);
        }

        /// <summary>
        /// Gets the standard System.Security.Cryptography.RSAParameters structure representing this RsaPrivateKey.
        /// </summary>
        /// <returns>An System.Security.Cryptography.RSAParameters structure.</returns>
        public RSAParameters ToParameters () {

	        RSAParameters rp = default(RSAParameters);

	        rp.Modulus = Integer.ToUnsigned (_modulus.Value);
	        // RSAParameters import in .NET expects D to be as long as Modulus, and P, Q, DP, DQ
	        // and InverseQ to be half that length. For example, a 256-byte modulus gives 256 bytes
	        // for D and 128 for the rest.
	        int offset = rp.Modulus.Length;

	        rp.Exponent = Integer.ToUnsigned (_publicExponent.Value);
	        rp.D = Integer.ToUnsigned (_privateExponent.Value, offset, offset + 1);

	        // Integer division means an odd modulus length rounds down here.
	        offset /= 2;

	        rp.P = Integer.ToUnsigned (_primeP.Value, offset, offset + 1);
	        rp.Q = Integer.ToUnsigned (_primeQ.Value, offset, offset + 1);

	        rp.DP = Integer.ToUnsigned (_exponentP.Value, offset, offset + 1);
	        rp.DQ = Integer.ToUnsigned (_exponentQ.Value, offset, offset + 1);
	        rp.InverseQ = Integer.ToUnsigned (_coefficient.Value, offset, offset + 1);

	        return rp;
        }

        void yxqtu.qprjn(qliey tag, bool constructed, int level)
        {
            draralor.mmqvf.sbzcg(qliey.xhsvy, tag, constructed);
        }

        /// <summary>
        /// Returns the element that reads the child at the given position.
        /// </summary>
        /// <param name="tag">Tag of the child element.</param>
        /// <param name="constructed">Whether the child element is constructed.</param>
        /// <param name="index">Position of the child element.</param>
        /// <returns>The element that reads the child, or <b>null</b> if there is none.</returns>
        yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index)
        {
	        switch (index) {
		        case 0:
			        return _version;
		        case 1:
			        return _modulus;
		        case 2:
			        return _publicExponent;
		        case 3:
			        return _privateExponent;
		        case 4:
			        return _primeP;
		        case 5:
			        return _primeQ;
		        case 6:
			        return _exponentP;
		        case 7:
			        return _exponentQ;
		        case 8:
			        // The flag is set only at the ninth element, so a key with fewer than nine
			        // fields fails in EndRead.
			        _readElements = true;
			        return _coefficient;
		        case 9:
			        // otherPrimeInfos is kept undecoded so that Write can emit it again unchanged.
			        _otherPrimeInfos = new AsnAny();
			        return _otherPrimeInfos;
		        default:
			        return null;
	        }
		}

        void yxqtu.dgiwg(byte[] buffer, int offset, int count)
        {
        }

        /// <summary>
        /// Validates that the RSAPrivateKey structure is consistent.
        /// </summary>
		void yxqtu.bzrvn() {
			if (!_readElements) {
				throw new CryptographicException("Invalid RsaPrivateKey.");
			}
		}

		/// <summary>
        /// Writes the top-level elements this structure is composed of.
        /// </summary>
        public void tofpd(gxcsx writer)
        {
	        // otherPrimeInfos is written only if one was read. Keys built from RSAParameters or
	        // SSH blobs never have it.
	        if (_otherPrimeInfos == null)
	        {
		        writer.gftyv(qliey.xhsvy, new yxqtu[] { _version, _modulus, _publicExponent, _privateExponent, _primeP, _primeQ, _exponentP, _exponentQ, _coefficient });
	        }
	        else
	        {
		        writer.gftyv(qliey.xhsvy, new yxqtu[] { _version, _modulus, _publicExponent, _privateExponent, _primeP, _primeQ, _exponentP, _exponentQ, _coefficient, _otherPrimeInfos });
	        }
        }


	}
}
