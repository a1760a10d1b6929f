/*
 * Builds factories for CNG-backed elliptic curve keys from an algorithm name, then passes the
 * resolved algorithm id, curve OID and public key size to EcCngKeyAlgorithm whenever a key is
 * generated or imported. Create looks the name up through armpb.mtwta and returns null for
 * anything other than ECDsa or ECDH on one of three curves.
 */
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
   class EcCngKeyAlgorithmFactory : zkdmy
   {
      readonly AsymmetricKeyAlgorithmId algorithmId;
      readonly string curveOid;
      readonly int publicKeySizeInBytes;

      EcCngKeyAlgorithmFactory(AsymmetricKeyAlgorithmId algorithmId, string curve, int byteKeySize)
      {
         this.algorithmId = algorithmId;
         curveOid = curve;
         publicKeySizeInBytes = byteKeySize;
      }

      /// <summary>
      /// An ECDSA/ECDH implementation of the asymmetric key algorithm factory.
      /// </summary>
      public static zkdmy Create(string name)
      {
         // No factory is made while vcxwq.vcsht is false, whatever the name.
         if (!vcxwq.vcsht)
            return null;

         // identify the algorithm
         AsymmetricKeyAlgorithmId algorithmId;
         string curveOid;
         int signatureSizeInBytes;
         int publicKeySizeInBytes;
         // An unrecognised name yields null; the signature size is looked up but not kept.
         if (!TryGetParameters(name, out algorithmId, out curveOid, out signatureSizeInBytes, out publicKeySizeInBytes))
            return null;

         // ECDSA/ECDH
         switch (algorithmId)
         {
            case AsymmetricKeyAlgorithmId.ECDsa:
            case AsymmetricKeyAlgorithmId.ECDH:
               // EcCngKeyAlgorithm.Create maps exactly these three OIDs to P256, P384 and P521, so
               // filtering here keeps it from receiving a curve it would reject.
               switch (curveOid)
               {
                  case "1.2.840.10045.3.1.7":
                  case "1.3.132.0.34":
                  case "1.3.132.0.35":
                     return new EcCngKeyAlgorithmFactory(algorithmId, curveOid, publicKeySizeInBytes);
               }
               break;
         }
         return null;
      }

      gliiv zkdmy.dsmfr()
      {
         return EcCngKeyAlgorithm.Create(algorithmId, curveOid);
      }

      gliiv zkdmy.wbgsc(PrivateKeyInfo privateKey)
      {
         return EcCngKeyAlgorithm.FromPrivateKey(algorithmId, privateKey);
      }

      gliiv zkdmy.dfrkp(PublicKeyInfo publicKey)
      {
         // The size stored at creation tells the import how to decode the encoded public point.
         return EcCngKeyAlgorithm.FromPublicKey(algorithmId, publicKeySizeInBytes, publicKey);
      }

      static bool TryGetParameters(string algorithm, out AsymmetricKeyAlgorithmId algorithmId, out string curveOid, out int signatureSizeInBytes, out int publicKeySizeInBytes)
      {
         // get ECDSA parameters
         string keyAlgorithmName;
         int hashSizeInBytes;
         HashingAlgorithmId hashAlgorithm;
         return armpb.mtwta(algorithm, out keyAlgorithmName, out algorithmId, out curveOid, out signatureSizeInBytes, out publicKeySizeInBytes, out hashSizeInBytes, out hashAlgorithm);
      }
   }
}
