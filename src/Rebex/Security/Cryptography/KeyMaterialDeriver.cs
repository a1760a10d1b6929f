using System;

namespace Rebex.Security.Cryptography
{
   /// <summary>
   /// Base class for objects that derive key material from a key agreement.
   /// </summary>
   public abstract class KeyMaterialDeriver : IDisposable
   {
      public abstract byte[] DeriveKeyMaterial(KeyDerivationParameters parameters);

      /// <summary>
      /// The internal constructor allows subclasses from this assembly only.
      /// </summary>
      internal KeyMaterialDeriver()
      {
      }

      internal virtual void xltsb(bool disposing)
      {
      }

      ~KeyMaterialDeriver()
      {
         // False because managed objects may already be finalized.
         xltsb(false);
      }

      public void Dispose()
      {
         xltsb(true);
         // Explicit disposal has already done the work, so the finalizer is skipped.
         GC.SuppressFinalize(this);
      }
   }
}
