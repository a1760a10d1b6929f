/*
 * Decides whether Brainpool ECDSA, a jxslv provider and Diffie-Hellman are usable by trying to
 * create and use each one. A caught failure counts as unsupported. The static constructor passes
 * each probe through qsgsb.uuhsg, and the public checks call the resulting delegates.
 */
using System;
using System.Security.Cryptography;

namespace draralor
{
	internal static class sanag
	{
		private const string NotFoundStatusCode = "C0000225";

		private static readonly Func<bool> brainpoolSupported;

		private static readonly Func<bool> providerSupported;

		private static readonly Func<bool> diffieHellmanSupported;

		static sanag()
		{
			brainpoolSupported = qsgsb.uuhsg(new Func<bool>(TestBrainpool));
			providerSupported = qsgsb.uuhsg(new Func<bool>(TestProvider));
			diffieHellmanSupported = qsgsb.uuhsg(new Func<bool>(TestDiffieHellman));
		}

		public static ddofw CreateDiffieHellman(int keySize)
		{
			// The lookup name is built from "dh" and the key size, so 2048 gives the parts "dh"
			// and "2048". An unknown name yields null, which callers must handle.
			string text = licmh.nnuow(new string[] { "dh", keySize.ToString() });
			kwwqv kwwqv = kwwqv.jdhzy(text);
			if (kwwqv == null)
			{
				return null;
			}

			return (ddofw)(object)kwwqv.xhvfz();
		}


		public static bool IsDiffieHellmanSupported(int keySize)
		{
			// Both the key-size check and the shared probe must pass. The probe always tests a
			// 1024-bit instance, whatever keySize is.
			if (zruzp.rgqvt(keySize))
			{
				if (diffieHellmanSupported())
				{
					return true;
				}
			}
			return false;
		}

		private static bool TestDiffieHellman()
		{
			try
			{
				// If creation returns null, the call to udnjm throws a NullReferenceException, and
				// the catch turns it into false.
				using (ddofw diffieHellman = CreateDiffieHellman(1024))
				{
					diffieHellman.udnjm(true);
				}
				return true;
			}
			catch (Exception)
			{
			}
			return false;
		}

		private static bool TestProvider()
		{
			try
			{
				using (new jxslv(rfucv.xlhkf))
				{
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static bool mztii(byte[] p0, byte[] p1)
		{
			if (!vcxwq.qnkoy)
			{
				if (!vcxwq.hfvru)
				{
					return false;
				}
			}
			// Returns true only when one of the two vcxwq flags is set and both arrays are empty.
			// A null array throws.
			if (p0.Length != 0 || p1.Length != 0)
			{
				return false;
			}
			return true;
		}

		public static bool IsProviderSupported()
		{
			return providerSupported();
		}

		public static bool xmytn()
		{
			return brainpoolSupported();
		}

		private static bool TestBrainpool()
		{
			try
			{
				// When vcxwq.hfvru is set, Brainpool is reported unsupported without probing.
				if (vcxwq.hfvru)
				{
					return false;
				}
				kwwqv algorithm = kwwqv.jdhzy("ecdsa-sha2-brainpoolp256r1");
				if (algorithm == null)
				{
					return false;
				}
				using (hchpu instance = algorithm.xhvfz())
				{
					instance.ycvxy();
					return true;
				}
			}
			catch (CryptographicException ex)
			{
				// Only a message containing the not-found status means unsupported. Other
				// exceptions propagate to the caller.
				if (ex.Message.Contains(NotFoundStatusCode))
				{
					return false;
				}
				throw;
			}
		}
	}
}
