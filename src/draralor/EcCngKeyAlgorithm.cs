using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using System;
using System.IO;
using System.Security.Cryptography;

namespace draralor
{
   /// <summary>
   /// An implementation of <see cref="gliiv"/> for elliptic curve keys (ECDSA/ECDH) held by CNG.
   /// </summary>
   internal class EcCngKeyAlgorithm : ctonz, vgswx
   {
      /// <summary>
      /// Set once per constructor: ECDsa or ECDH, depending on which CNG wrapper type was passed
      /// in.
      /// </summary>
      readonly AsymmetricKeyAlgorithmId algorithmId;
      readonly string keyAlgorithm;
      /// <summary>
      /// The key inside the wrapped algorithm. Private key export, CspParameters, and the provider
      /// used to import a peer's public key all come from it.
      /// </summary>
      readonly CngKey cngKey;
      readonly CngAlgorithm cngAlgorithm;
      readonly string curveOid;
      /// <summary>
      /// Byte size of the curve's public key. It is used to convert a peer's public key into a CNG
      /// blob for this curve.
      /// </summary>
      readonly int publicKeySizeInBytes;

      /// <summary>
      /// Converts the specified <see cref="T:System.Security.Cryptography.AsymmetricAlgorithm"/> object into a private key algorithm object.
      /// </summary>
      /// <param name="keyAlgorithm">The algorithm to convert.</param>
      /// <param name="ownsAlgorithm">When set to true, the instance owns the algorithm object and it will be disposed along with this object.</param>
      /// <returns>The converted object or null if conversion is not supported (for the specified algorithm).</returns>
      public static EcCngKeyAlgorithm FromAlgorithm(AsymmetricAlgorithm keyAlgorithm, bool ownsAlgorithm)
      {
         // ECDSA
         if (keyAlgorithm is ECDsaCng)
         {
            // The cast cannot fail here because the type test above has already passed.
            return new EcCngKeyAlgorithm((ECDsaCng) keyAlgorithm, ownsAlgorithm);
         }

         // ECDH
         if (keyAlgorithm is ECDiffieHellmanCng)
         {
            return new EcCngKeyAlgorithm((ECDiffieHellmanCng) keyAlgorithm, ownsAlgorithm);
         }

         // not supported
         return null;
      }

      /// <summary>
      /// Constructs the object from an <see cref="T:System.Security.Cryptography.ECDsaCng"/> instance.
      /// </summary>
      /// <param name="ecdsa">ECDsa parameters.</param>
      /// <param name="ownsAlgorithm">When set to true, the instance takes the ownership of the ecdsa object.</param>
      EcCngKeyAlgorithm(ECDsaCng ecdsa, bool ownsAlgorithm)
         : base(ecdsa, ownsAlgorithm)
      {
         algorithmId = AsymmetricKeyAlgorithmId.ECDsa;

         // identify the algorithm (based upon the curve of the ECDSA key)
         cngKey = ecdsa.Key;
         cngAlgorithm = cngKey.Algorithm;
         
         // An unsupported curve throws instead of returning null. FromAlgorithm returns null only
         // for other algorithm types, and throws for ECDsaCng or ECDiffieHellmanCng keys on
         // unknown curves.
         GetCurveParameters(cngAlgorithm.Algorithm, out keyAlgorithm, out curveOid, out publicKeySizeInBytes);
      }

      /// <summary>
      /// Constructs the object from an <see cref="T:System.Security.Cryptography.ECDiffieHellmanCng"/> instance.
      /// </summary>
      /// <param name="ecdh">ECDH parameters.</param>
      /// <param name="ownsAlgorithm">When set to true, the instance takes the ownership of the ecdh object.</param>
      EcCngKeyAlgorithm(ECDiffieHellmanCng ecdh, bool ownsAlgorithm)
         : base(ecdh, ownsAlgorithm)
      {
         algorithmId = AsymmetricKeyAlgorithmId.ECDH;

         // identify the algorithm (based upon the curve of the ECDH key)
         cngKey = ecdh.Key;
         cngAlgorithm = cngKey.Algorithm;
         
         GetCurveParameters(cngAlgorithm.Algorithm, out keyAlgorithm, out curveOid, out publicKeySizeInBytes);
      }

      /// <summary>
      /// Looks up the parameters for a CNG algorithm name. Only the key algorithm name, curve OID
      /// and public key size are kept; the other outputs are discarded.
      /// </summary>
      static void GetCurveParameters(string name, out string keyAlgorithmName, out string curveOid, out int publicKeySizeInBytes)
      {
         // get ECDSA curve parameters
         AsymmetricKeyAlgorithmId algorithmId;
         int signatureByteSize, hashByteSize;
         HashingAlgorithmId hashAlgorithm;
         if (!armpb.mtwta(name, out keyAlgorithmName, out algorithmId, out curveOid, out signatureByteSize, out publicKeySizeInBytes, out hashByteSize, out hashAlgorithm))
            throw new CryptographicException("Unsupported CNG key algorithm: '" + name + "'.");
      }


      /// <summary>
      /// Returns the <see cref="Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId"/> of the asymmetric key algorithm that this instance refers to.
      /// </summary>
      public override AsymmetricKeyAlgorithmId yhlnp => algorithmId;

      /// <summary>
      /// Returns the identifier of the asymmetric key algorithm that this instance refers to.
      /// </summary>
      public override string jparr => keyAlgorithm;


      /// <summary>
      /// Returns true, if the specified key usage is supported/allowed for this algorithm.
      /// </summary>
      public override bool zewda(cyshb usage)
      {
         // ECDSA: only sign
         if (rksen is ECDsa)
         {
            // An ECDSA key accepts the zocqg usage only and reports false for any other. ECDH keys
            // fall through to the base class.
            return (usage.owuht == tqgby.zocqg);
         }

         // otherwise let the base class decide
         return base.zewda(usage);
      }

      /// <summary>
      /// Sign the hash value of the input data, using the specified padding scheme.
      /// </summary>
      /// <param name="data">A hashed message.</param>
      /// <param name="padding">The padding scheme.</param>
      /// <returns>The signed hash value.</returns>
      /// <exception cref="T:System.Security.Cryptography.CryptographicException">The padding scheme is invalid.</exception>
      public override byte[] qjdxc(byte[] data, cyshb padding)
      {
         // ECDSA
         if (rksen is ECDsa)
         {
            // only signing scheme
            if (padding.owuht != tqgby.zocqg)
               throw new CryptographicException("Padding scheme is not supported for this algorithm.");

            // The input is already a hash. SignHash signs it as given and does not hash it again.
            return ((ECDsa)rksen).SignHash(data);
         }

         // otherwise let the base class decide
         return base.qjdxc(data, padding);
      }

      /// <summary>
      /// Verify the hash value via the signed data. 
      /// </summary>
      /// <param name="hash">A hashed message.</param>
      /// <param name="data">Previously signed data.</param>
      /// <param name="padding">The padding scheme.</param>
      /// <returns>true, if the hash value was verified successfully; otherwise false.</returns>
      /// <exception cref="T:System.Security.Cryptography.CryptographicException">The padding scheme is invalid.</exception>
      public override bool msllk(byte[] hash, byte[] data, cyshb padding)
      {
         // ECDSA
         if (rksen is ECDsa)
         {
            // only signing scheme
            if (padding.owuht != tqgby.zocqg)
               throw new CryptographicException("Padding scheme is not supported for this algorithm.");

            // The hash comes first and the signature second, matching the VerifyHash argument
            // order.
            return ((ECDsa)rksen).VerifyHash(hash, data);
         }

         // otherwise let the base class decide
         return base.msllk(hash, data, padding);
      }

      /// <summary>
      /// Creates a key material derivation object.
      /// </summary>
      /// <param name="otherKeyData">Other key data.</param>
      /// <returns>The instance of the <see cref="T:Rebex.Security.Cryptography.KeyMaterialDeriver"/> with key derivation functionality.</returns>
      /// <exception cref="T:System.Security.Cryptography.CryptographicException">Not supported for this key algorithm.</exception>
      public virtual KeyMaterialDeriver fwldr(byte[] otherKeyData)
      {
         // Only ECDH keys can derive key material. ECDSA keys reach the throw below.
         if (rksen is ECDiffieHellmanCng)
         {
            var dh = new ECDiffieHellmanCng(cngKey);

            // get the other party's public key
            var bytes = aqahe.qknem(otherKeyData, xevvb.qxalg, publicKeySizeInBytes, false);
            // The peer's key is converted using this key's public key size, so it must be on the
            // same curve. It is imported into this key's own provider.
            var importedKey = CngKey.Import(bytes, CngKeyBlobFormat.EccPublicBlob, cngKey.Provider);

            // The deriver gets its own ECDiffieHellmanCng instance over this key. Disposing the
            // deriver also disposes that instance and the imported peer key.
            return new EcdhKeyMaterialDeriver(dh, importedKey);
         }

         // not supported
         throw new CryptographicException("Not supported for this key algorithm.");
      }

      /// <summary>
      /// Builds the public key info from the CNG key. Algorithm types other than the two CNG
      /// wrappers fall through to the base class.
      /// </summary>
      public override Rebex.Security.Cryptography.Pkcs.PublicKeyInfo ycvxy()
      {
         // Stays null unless one of the two CNG wrapper types matches below.
         CngKey key = null;
         {
            // for ECDSA
            var ecdsacng = rksen as ECDsaCng;
            if (ecdsacng != null)
               key = ecdsacng.Key;

            // for ECDH
            var ecdh = rksen as ECDiffieHellmanCng;
            // ECDsaCng and ECDiffieHellmanCng are separate types, so at most one of the two
            // assignments runs.
            if (ecdh != null)
               key = ecdh.Key;

            if (key != null)
            {
               // get the value of the public key
               var bytes = key.Export(CngKeyBlobFormat.EccPublicBlob);

               var encodedPoint = aqahe.tdsqm(bytes, false);
               // The curve OID is carried as the algorithm parameter, which is how a reader of the
               // key learns its curve.
               var key_algorithm = AlgorithmIdentifier.ujupx((ObjectIdentifier)"1.2.840.10045.2.1", (ObjectIdentifier)curveOid);

               return new PublicKeyInfo(key_algorithm, encodedPoint);
            }
         }

         // otherwise let the base class decide
         return base.ycvxy();
      }

      public override Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo saajq(bool unencrypted)
      {
         // The unencrypted argument is not consulted on this path.
         if (cngKey != null)
         {
            // make sure we can export the key
            if ((cngKey.ExportPolicy & CngExportPolicies.AllowPlaintextExport) == 0)
               throw new CryptographicException("Private key is not exportable.");

            // Exporting a PKCS#8 blob needs plaintext export to be allowed, hence the policy check
            // above. Keys made by CreateKey always allow it.
            var bytes = cngKey.Export(CngKeyBlobFormat.Pkcs8PrivateBlob);
            var pki = new Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo();
            pki.ldnyr(bytes, null);
            // The algorithm id from construction is recorded on the result, ECDsa or ECDH.
            pki.eykki(algorithmId);

            return pki;
         }

         // otherwise let the base class decide
         return base.saajq(unencrypted);
      }

      /// <summary>
      /// Builds the .NET <see cref="T:System.Security.Cryptography.CspParameters"/> with information about the key storage.
      /// </summary>
      /// <remarks>
      /// Returns null if the .NET <see cref="T:System.Security.Cryptography.CspParameters"/> cannot be built (for this algorithm).
      /// </remarks>
      public override CspParameters bvwvw()
      {
         var key = cngKey;
         if (key != null)
         {
            // A key without a name cannot be addressed as a container. Keys from Create and from
            // both imports are made without a name, so they always return null here.
            if (key.KeyName == null)
               return null;

            // get CspParameters with information about the key storage
            var parameters = new CspParameters();
            parameters.KeyContainerName = key.KeyName;
            parameters.ProviderName = key.Provider.Provider;

            // we do not specify here provider type
            parameters.ProviderType = 0;
            parameters.KeyNumber = -1;
            // Mirrors the key's store, so a machine key is looked up in the machine store and not
            // the user's.
            parameters.Flags = key.IsMachineKey ? CspProviderFlags.UseMachineKeyStore : 0;
            return parameters;
         }

         // otherwise let the base class decide
         return base.bvwvw();
      }

      /// <summary>
      /// Creates a new key for the specified algorithm and curve.
      /// </summary>
      /// <param name="algorithmId">Algorithm.</param>
      /// <param name="curveOid">Curve OID.</param>
      /// <returns>Algorithm with key material generated, or null if the curve is not supported.</returns>
      public static EcCngKeyAlgorithm Create(AsymmetricKeyAlgorithmId algorithmId, string curveOid)
      {
         // get the algorithm configuration name
         string name;
         // Only three curves are supported. An unknown OID returns null, while an unknown
         // algorithm id throws below. Example: ECDSA with "1.3.132.0.34" creates a key for
         // "ECDSA_P384".
         switch (curveOid)
         {
            case "1.2.840.10045.3.1.7": name = "P256"; break;
            case "1.3.132.0.34": name = "P384"; break;
            case "1.3.132.0.35": name = "P521"; break;
            default: return null;
         }

         switch (algorithmId)
         {
            // ECDSA
            case AsymmetricKeyAlgorithmId.ECDsa:

               // create .NET key
               var dsaKey = CreateKey("ECDSA_" + name);

               var dsa = new ECDsaCng(dsaKey);
               // Passing true makes the result own the new wrapper and dispose it.
               return new EcCngKeyAlgorithm(dsa, true);

            // ECDH
            case AsymmetricKeyAlgorithmId.ECDH:

               // create .NET key
               var dhKey = CreateKey("ECDH_" + name);

               var dh = new ECDiffieHellmanCng(dhKey);
               return new EcCngKeyAlgorithm(dh, true);
         }

         // Reached for any algorithm id other than ECDsa and ECDH, but only after a supported
         // curve OID.
         throw new CryptographicException("Unsupported key algorithm.");
      }

      /// <summary>
      /// Creates a key for a CNG algorithm name such as "ECDH_P256". A null name makes the key
      /// ephemeral, so it is not persisted.
      /// </summary>
      static CngKey CreateKey(string name)
      {
         var creationParameters = new CngKeyCreationParameters
         {
            ExportPolicy = CngExportPolicies.AllowExport | CngExportPolicies.AllowPlaintextExport,
         };

         // Plaintext export is allowed at creation so that saajq can export this key later.
         var key = CngKey.Create(new CngAlgorithm(name), null, creationParameters);

         return key;
      }


      /// <summary>
      /// The curve comes from the key data itself. An unsupported curve makes the constructor
      /// throw, and other algorithm ids return null.
      /// </summary>
      public static EcCngKeyAlgorithm FromPrivateKey(AsymmetricKeyAlgorithmId algorithmId, PrivateKeyInfo privateKey)
      {
         CngKey key;

         switch (algorithmId)
         {
            // ECDSA
            case AsymmetricKeyAlgorithmId.ECDsa:
               key = ImportPrivateKey(privateKey, xevvb.fvvzy);
               var dsa = new ECDsaCng(key);
               return new EcCngKeyAlgorithm(dsa, true);

            // ECDH
            case AsymmetricKeyAlgorithmId.ECDH:
               key = ImportPrivateKey(privateKey, xevvb.qxalg);
               var dh = new ECDiffieHellmanCng(key);
               return new EcCngKeyAlgorithm(dh, true);

            
            // no other type of private key is supported here
            default:
               return null;
         }
      }

      /// <summary>
      /// publicKeyLength must be the public key size of the curve the key is on. The factory passes
      /// the size of its configured curve.
      /// </summary>
      public static EcCngKeyAlgorithm FromPublicKey(AsymmetricKeyAlgorithmId algorithmId, int publicKeyLength, PublicKeyInfo publicKey)
      {
         CngKey key;

         switch (algorithmId)
         {
            // ECDSA
            case AsymmetricKeyAlgorithmId.ECDsa:
               key = ImportPublicKey(publicKey, xevvb.fvvzy, publicKeyLength);
               var dsa = new ECDsaCng(key);
               return new EcCngKeyAlgorithm(dsa, true);

            // ECDH
            case AsymmetricKeyAlgorithmId.ECDH:
               key = ImportPublicKey(publicKey, xevvb.qxalg, publicKeyLength);
               var dh = new ECDiffieHellmanCng(key);
               return new EcCngKeyAlgorithm(dh, true);


            // no other type of public key is supported here
            default:
               return null;
         }
      }

      static CngKey ImportPrivateKey(PrivateKeyInfo privk, xevvb format)
      {
         // convert the private key to byte array
         byte[] encoded;
         using (var stream = new MemoryStream())
         {
            // Saved as raw PKCS#8 with no password, which is the form CNG imports as
            // Pkcs8PrivateBlob.
            privk.Save(stream, null, PrivateKeyFormat.RawPkcs8);
            encoded = stream.ToArray();
         }

         // create appropriate CNG key blob from the byte array
         var key = CngKey.Import(encoded, CngKeyBlobFormat.Pkcs8PrivateBlob);

         return key;
      }

      static CngKey ImportPublicKey(PublicKeyInfo pubk, xevvb format, int keySize)
      {
         // The whole public key info is serialized and then converted to an EccPublicBlob sized
         // for the expected curve.
         var full_key = pubk.ToBytes();

         // decode the public point the way .NET likes it
         var length_with_prefix = aqahe.qknem(full_key, format, keySize, false);

         // create appropriate CNG key blob from the byte array
         var key = CngKey.Import(length_with_prefix, CngKeyBlobFormat.EccPublicBlob);

         return key;
      }


      /// <summary>
      /// An .NET CNG wrapper that implements the <see cref="Rebex.Security.Cryptography.KeyMaterialDeriver"/> abstract class.
      /// </summary>
      class EcdhKeyMaterialDeriver : KeyMaterialDeriver
      {
         /// <summary>
         /// Disposed together with this deriver.
         /// </summary>
         readonly ECDiffieHellmanCng _dh;
         readonly CngKey _otherKey;

         /// <summary>
         /// Constructs the deriver using the specified ECDiffieHellmanCng and the other party's public key.
         /// </summary>
         /// <param name="dh">Cryptographic service provider that performs key data derivation.</param>
         /// <param name="otherPublicKey">The public key of a key exchange partner.</param>
         public EcdhKeyMaterialDeriver(ECDiffieHellmanCng dh, CngKey otherPublicKey)
         {
            if (dh == null)
               throw new ArgumentNullException("dh");

            if (otherPublicKey == null)
               throw new ArgumentNullException("otherPublicKey");

            _dh = dh;
            _otherKey = otherPublicKey;
         }

         /// <summary>
         /// Derives a key material from the public/private key pair.
         /// </summary>
         /// <param name="parameters">Key material derivation parameters.</param>
         /// <returns>The key derived by function.</returns>
         /// <remarks>
         /// Only the HASH and HMAC key derivation functions are supported.
         /// </remarks>
         public override byte[] DeriveKeyMaterial(KeyDerivationParameters parameters)
         {
            // check the input
            if (parameters == null)
               throw new ArgumentNullException("parameters");

            // The default id keeps the hash algorithm already set. Otherwise the enum member's name is
            // used as the CNG algorithm name, so the two names must agree.
            if (parameters.HashAlgorithm != default(HashingAlgorithmId))
               _dh.HashAlgorithm = new CngAlgorithm(parameters.HashAlgorithm.ToString());
            _dh.HmacKey = parameters.HmacKey;
            // Only "HASH" and "HMAC" are accepted. Any other value, including null, throws before
            // any derivation takes place.
            switch (parameters.KeyDerivationFunction)
            {
               case "HASH": _dh.KeyDerivationFunction = ECDiffieHellmanKeyDerivationFunction.Hash; break;
               case "HMAC": _dh.KeyDerivationFunction = ECDiffieHellmanKeyDerivationFunction.Hmac; break;
               default: throw new NotSupportedException("Key derivation function not supported.");
            }

            // Every setting is reassigned on each call because _dh keeps its values between calls.
            _dh.Label = parameters.vbglk;
            _dh.SecretAppend = parameters.SecretAppend;
            _dh.SecretPrepend = parameters.SecretPrepend;

            // derive the key material
            return _dh.DeriveKeyMaterial(_otherKey);
         }

         /// <param name="disposing">Whether we are invoking Dispose() method manually or from the garbage collector.</param>
         internal override void xltsb(bool disposing)
         {
            // The finalizer path passes false, so the managed CNG objects are left alone there.
            base.xltsb(disposing);

            if (disposing)
            {
               // This disposes the deriver's own ECDiffieHellmanCng, not the one held by the
               // EcCngKeyAlgorithm that created this deriver.
               _dh.Dispose();
               _otherKey.Dispose();
            }
         }
      }
   }
}
