namespace draralor
{
	using System;
	using System.Collections.Generic;
	using Rebex.Security.Cryptography;
	using System.Security.Cryptography;
	
	/// <summary>
	/// Provides methods for manipulating ECC keys and key blobs.
	/// </summary>
	internal static class aqahe
	{
		/// <summary>
		/// Algorithms whose value identifies the curve without a parameter number.
		/// </summary>
		private static System.Collections.Generic.List<xevvb> FixedCurveAlgorithms;
		
		/// <summary>
		/// Public key algorithms.
		/// </summary>
		private static System.Collections.Generic.List<xevvb> PublicKeyAlgorithms;
		
		/// <summary>
		/// Private key algorithms.
		/// </summary>
		private static System.Collections.Generic.List<xevvb> PrivateKeyAlgorithms;
		
		private static System.Collections.Generic.Dictionary<xevvb, xevvb> SecondFamily;
		
		private static System.Collections.Generic.Dictionary<xevvb, xevvb> ThirdFamily;
		
		private static System.Collections.Generic.Dictionary<xevvb, xevvb> BaseFamily;
		
		/// <summary>
		/// Mapping of public and private algorithms to each other.
		/// </summary>
		private static System.Collections.Generic.Dictionary<xevvb, xevvb> KeyPairCounterparts;
		
		static aqahe()
		{
			// Public variants map to tqcjh and private variants to gwxby.
			SecondFamily = new Dictionary<xevvb, xevvb>
			{
				[xevvb.khqjs] = xevvb.khqjs,
				[xevvb.mqzwl] = xevvb.tqcjh,
				[xevvb.azpuv] = xevvb.gwxby,
				[xevvb.zbblf] = xevvb.tqcjh,
				[xevvb.tqcjh] = xevvb.tqcjh,
				[xevvb.qhwgq] = xevvb.gwxby,
				[xevvb.gwxby] = xevvb.gwxby,
				[xevvb.qxalg] = xevvb.qxalg,
				[xevvb.fvvzy] = xevvb.fvvzy
			};
			
			// Every public variant maps to mqzwl and every private variant to azpuv. khqjs, qxalg
			// and fvvzy map to themselves.
			BaseFamily = new Dictionary<xevvb, xevvb>
			{
				[xevvb.khqjs] = xevvb.khqjs,
				[xevvb.mqzwl] = xevvb.mqzwl,
				[xevvb.azpuv] = xevvb.azpuv,
				[xevvb.zbblf] = xevvb.mqzwl,
				[xevvb.tqcjh] = xevvb.mqzwl,
				[xevvb.qhwgq] = xevvb.azpuv,
				[xevvb.gwxby] = xevvb.azpuv,
				[xevvb.qxalg] = xevvb.qxalg,
				[xevvb.fvvzy] = xevvb.fvvzy
			};
			
			// Public variants map to zbblf and private variants to gwxby; qhwgq also maps to
			// gwxby.
			ThirdFamily = new Dictionary<xevvb, xevvb>
			{
				[xevvb.khqjs] = xevvb.khqjs,
				[xevvb.mqzwl] = xevvb.zbblf,
				[xevvb.azpuv] = xevvb.gwxby,
				[xevvb.zbblf] = xevvb.zbblf,
				[xevvb.tqcjh] = xevvb.zbblf,
				[xevvb.qhwgq] = xevvb.gwxby,
				[xevvb.gwxby] = xevvb.gwxby,
				[xevvb.qxalg] = xevvb.qxalg,
				[xevvb.fvvzy] = xevvb.fvvzy
			};
			
			KeyPairCounterparts = new Dictionary<xevvb, xevvb>
			{
				[xevvb.khqjs] = xevvb.khqjs,
				[xevvb.mqzwl] = xevvb.azpuv,
				[xevvb.azpuv] = xevvb.mqzwl,
				[xevvb.zbblf] = xevvb.qhwgq,
				[xevvb.tqcjh] = xevvb.gwxby,
				[xevvb.qhwgq] = xevvb.zbblf,
				[xevvb.gwxby] = xevvb.tqcjh,
				[xevvb.qxalg] = xevvb.fvvzy,
				[xevvb.fvvzy] = xevvb.qxalg
			};
			
			PublicKeyAlgorithms = new List<xevvb>
			{
				xevvb.mqzwl,
				xevvb.fvvzy,
				xevvb.tqcjh,
				xevvb.zbblf
			};
			
			PrivateKeyAlgorithms = new List<xevvb>
			{
				xevvb.azpuv,
				xevvb.qxalg,
				xevvb.gwxby,
				xevvb.qhwgq
			};
			
			// Fixed curves accept 32, 48 or 64 bytes. GetCurveParameterNumber has no 64 case, and
			// GetFixedCurveOid has no 66 case.
			FixedCurveAlgorithms = new List<xevvb>
			{
				(xevvb) 0x45434456,
				xevvb.zbblf,
				xevvb.gwxby,
				xevvb.qhwgq,
				xevvb.mqzwl,
				xevvb.azpuv
			};
		}
		
		/// <summary>
		/// Gets the public or private counterpart of the algorithm.
		/// </summary>
		/// <param name="algorithm">The source algorithm.</param>
		/// <returns>The counterpart algorithm.</returns>
		public static xevvb wahxt(this xevvb algorithm)
		{
			// This throws KeyNotFoundException for any value not in the map, including one with a
			// parameter number ORed in. The pairs are symmetric, so applying this twice returns
			// the input.
			return KeyPairCounterparts[algorithm];
		}
		
		/// <param name="algorithm">The source algorithm.</param>
		/// <returns>The counterpart algorithm.</returns>
		public static xevvb ghaty(this xevvb algorithm)
		{
			return BaseFamily[algorithm];
		}
		
		/// <summary>
		/// Determines whether the value represents a ECC public key algorithm.
		/// </summary>
		/// <param name="algorithm">The ECC key algorithm.</param>
		public static bool lzeia(this xevvb algorithm)
		{
			return PublicKeyAlgorithms.Contains(algorithm);
		}
		
		/// <summary>
		/// Determines whether the value represents a ECC private key algorithm.
		/// </summary>
		/// <param name="algorithm">The ECC key algorithm.</param>
		public static bool rnmgc(this xevvb algorithm)
		{
			return PrivateKeyAlgorithms.Contains(algorithm);
		}
		
		/// <param name="algorithm">The ECC key algorithm.</param>
		/// <returns>The counterpart algorithm.</returns>
		public static xevvb hfcjb(this xevvb algorithm)
		{
			return SecondFamily[algorithm];
		}
		
		/// <param name="algorithm">The ECC key algorithm.</param>
		/// <returns>The counterpart algorithm.</returns>
		public static xevvb dqxmo(this xevvb algorithm)
		{
			return ThirdFamily[algorithm];
		}
		
		/// <summary>
		/// Creates a private key BLOB.
		/// </summary>
		/// <param name="d">The d.</param>
		/// <param name="q">The Q.</param>
		/// <param name="algorithm">The algorithm.</param>
		/// <param name="keySize">Size of the key.</param>
		/// <returns>Private key BLOB.</returns>
		public static byte[] msvms(byte[] d, byte[] q, xevvb algorithm, int keySize)
		{
			byte[] value = aqmmx.apbum(d).pjqyl;
			
			d = value;
			
			byte[] pub = new byte[keySize];
			
			// A null q becomes keySize zero bytes, so a blob can be built from d alone.
			if (q == null)
				q = pub;
			else if (q.Length != keySize)
				throw new CryptographicException("Unsupported public key size.");
			
			// This check runs on d after the aqmmx conversion, so the length compared is that of
			// the converted value.
			if (d.Length != keySize)
				throw new CryptographicException("Unsupported private key size.");
			
			estfw w = new estfw();
			
			w.vjewx((int) algorithm);
			w.inwhm((byte) d.Length);
			w.inwhm(0);
			w.inwhm(0);
			w.inwhm(0);
			w.rhmls(q);
			// The middle field is always zeros. When q was null, the Q field is also zeros because
			// it shares the same array.
			w.rhmls(pub);
			w.rhmls(d);
			
			return w.mtbyb();
		}
		
		private static System.Func<System.Exception> UnexpectedDataError = CreateUnexpectedDataException;
		
		/// <summary>
		/// Parses a private key blob.
		/// </summary>
		/// <param name="blob">The blob.</param>
		/// <param name="d">The d.</param>
		/// <param name="q">The Q.</param>
		public static void nhzmr(byte[] blob, out byte[] d, out byte[] q)
		{
			estfw r = new estfw(blob);
			xevvb a = (xevvb) r.rcfbt();
			
			// The comparison is on the whole value, so a tqcjh or gwxby value carrying a parameter
			// number in its low byte is rejected.
			switch (a)
			{
				case xevvb.tqcjh:
				case xevvb.gwxby:
					int c = r.kpspf();
					r.ibfhi(3); // reserved
					
					// The blob is an 8-byte header (4-byte algorithm, size byte, three reserved
					// bytes) followed by three fields of c bytes each. For c = 32 it must be
					// exactly 8 + 96 = 104 bytes.
					int l = 8 + (c * 3);
					
					if (blob.Length != l)
						throw new CryptographicException("Unexpected EC key blob length.");
					
					q = new byte[c];
					r.yhqac(q, 0, c);
					r.fvjje(c, UnexpectedDataError);
					d = new byte[c];
					r.yhqac(d, 0, c);
					
					break;
				default:
					throw new CryptographicException("Unsupported EC private key blob.");
			}
			
			d = new aqmmx(d).bvhid();
		}
		
		/// <summary>
		/// Converts standard ECC private key into
		/// its local CryptoAPI blob.
		/// </summary>
		/// <param name="blob">The standard blob.</param>
		/// <param name="algorithm">The algorithm.</param>
		/// <param name="keySize">Size of the key.</param>
		/// <returns>The local blob.</returns>
		public static byte[] opjwq(byte[] blob, xevvb algorithm, int keySize)
		{
			xqtwb k = new xqtwb();
			
			mmqvf.dqtyf(k, blob);
			
			byte[] d = k.iieqe.pjqyl;
			int s = d.Length;
			
			// This runs before the size check, so an unsupported size on a numbered algorithm
			// fails with "Invalid EC key size." instead. Fixed curves use 0, so the OR below
			// leaves their algorithm unchanged.
			byte a = IsFixedCurve(algorithm) ? (byte) 0 : GetCurveParameterNumber(s, true);
			
			if (s != keySize)
				throw new CryptographicException("Unsupported EC key size.");
			
			byte[] bits = k.omutd.czjkt; // Bit string.
			
			if (!(bits.Length > 0))
				throw new CryptographicException("Invalid EC public key.");
			
			if (bits[0] != 4) // Is uncompressed?
				throw new CryptographicException("Unsupported EC key.");
			
			// An uncompressed point is the prefix 4 plus X and Y, each as long as d. For s = 32
			// that is 65 bytes.
			if (bits.Length != (d.Length * 2) + 1)
				throw new CryptographicException("Unexpected EC public key size.");
			
			// Create blob
			estfw w = new estfw();
			
			w.vjewx((int) algorithm | a);
			w.inwhm((byte) d.Length);
			w.inwhm(0); // reserved
			w.inwhm(0); // reserved
			w.inwhm(0); // reserved
			// This writes X, Y and then d, giving the same 8 + 3s layout that nhzmr and uqkoz
			// read.
			w.bisix(bits, 1, bits.Length - 1); // Leaving out prefix
			w.rhmls(d);
			
			return w.mtbyb();
		}
		
		/// <summary>
		/// Converts local CryptoAPI ECC private key blob into the standard one.
		/// </summary>
		/// <param name="blob">The blob.</param>
		/// <returns>The standard blob.</returns>
		public static byte[] uqkoz(byte[] blob)
		{
			estfw r = new estfw(blob);
			int a = r.rcfbt();
			// Clearing the low byte strips the parameter number, leaving the base algorithm for
			// comparison.
			xevvb enumAlgorithm = (xevvb)(a & ~0xFF);
			
			int l = r.kpspf();
			r.ibfhi(3); // reserved
			
			string nn;
			
			// The fixed-curve test uses the whole value, so a blob whose low byte holds a
			// parameter number takes this branch. That number must then match the private number
			// for its size.
			if (!IsFixedCurve((xevvb)a))
			{
				if (enumAlgorithm != xevvb.fvvzy && enumAlgorithm != xevvb.qxalg)
					throw new CryptographicException("Unsupported EC private key blob.");
				
				if ((a & 0xFF) != GetCurveParameterNumber(l, true))
					throw new CryptographicException("Unsupported EC private key blob.");
				
				nn = GetGenericCurveOid(l);
			}
			else
			{
				nn = GetFixedCurveOid(l);
			}
			
			// The uncompressed point is rebuilt by putting 4 before X and Y. For l = 48, o is 97
			// bytes.
			byte[] o = new byte[1 + l * 2];
			o[0] = 4;
			r.yhqac(o, 1, l * 2);
			
			byte[] dd = new byte[l];
			r.yhqac(dd, 0, l);
			
			if (r.wkqoh != r.ztfdt)
				throw new CryptographicException("Unexpected EC private key blob data.");
			
			xqtwb info = new xqtwb(dd, o, (ObjectIdentifier) nn);
			
			return gxcsx.jbwia(info);
		}
		
		/// <summary>
		/// Gets the algorithm identifier of the fixed curve for the given key size.
		/// </summary>
		/// <param name="keySize">Size of the key.</param>
		/// <returns>Requested algorithm identifier.</returns>
		private static string GetFixedCurveOid(int keySize)
		{
			// The key size is the byte length of one coordinate.
			switch (keySize)
			{
				case 32:
					return "1.3.36.3.3.2.8.1.1.7";
				case 48:
					return "1.3.36.3.3.2.8.1.1.11";
				case 64:
					return "1.3.36.3.3.2.8.1.1.13";
				default:
					
					throw new CryptographicException("Invalid EC key size.");
			}
		}
		
		/// <summary>
		/// Gets the SEC algorithm identifier for the given key size.
		/// </summary>
		/// <param name="keySize">Size of the key.</param>
		/// <returns>Requested algorithm identifier.</returns>
		private static string GetGenericCurveOid(int keySize)
		{
			switch (keySize)
			{
				case 32:
					return "1.2.840.10045.3.1.7";
				case 48:
					return "1.3.132.0.34";
				case 66:
					return "1.3.132.0.35";
				default:
					throw new CryptographicException("Invalid EC key size.");
			}
		}
		
		public static byte[] qknem(byte[] publicKey, xevvb algorithm, int keySize, bool compact)
		{
			int s;
			byte a;
			
			if (compact)
			{
				s = publicKey.Length;
				// Compact keys never carry a parameter number, whatever the algorithm.
				a = 0;
			}
			else
			{
				s = hzehc.cbrfg(publicKey);
				a = IsFixedCurve(algorithm) ? (byte) 0 : GetCurveParameterNumber(s, false);
			}
			
			if (s != keySize)
				throw new CryptographicException("Unsupported EC key size.");
			
			estfw w = new estfw();
			w.vjewx((int) algorithm | a);
			w.inwhm((byte) s);
			w.inwhm(0); // reserved
			w.inwhm(0); // reserved
			w.inwhm(0); // reserved
			
			// In compact mode the zero block stands in for the second coordinate, so the blob
			// still has the 8 + 2 × keySize layout.
			if (compact)
			{
				// Append data
				w.rhmls(publicKey);
				
				// And empty half
				byte[] tt = new byte[keySize];
				w.rhmls(tt);
			}
			else
			{
				// Append data without the prefix
				w.bisix(publicKey, 1, publicKey.Length - 1);
			}
			
			publicKey = w.mtbyb();
			
			return publicKey;
		}
		
		public static byte[] tdsqm(byte[] blob, bool compact)
		{
			estfw r = new estfw(blob);
			int a = r.rcfbt();
			
			int s = r.kpspf();
			r.ibfhi(3); // reserved
			
			if (!IsFixedCurve((xevvb)a))
			{
				xevvb pc = (xevvb)(a & ~0xFF);
				
				if (pc != xevvb.fvvzy && pc != xevvb.qxalg)
					throw new CryptographicException("Unsupported EC public key blob.");
				
				if ((a & 0xFF) != GetCurveParameterNumber(s, false))
					throw new CryptographicException("Unsupported EC public key blob.");
			}
			
			byte[] q;
			
			if (compact)
			{
				q = new byte[s];
				r.yhqac(q, 0, s);
				r.fvjje(s, UnexpectedDataError);
			}
			else
			{
				// The leading 4 is restored, so for s = 66 the result is 133 bytes.
				q = new byte[1 + s * 2];
				q[0] = 4;
				r.yhqac(q, 1, s * 2);
			}
			
			if (r.wkqoh != r.ztfdt)
				throw new CryptographicException("Unexpected EC public key blob data.");
			
			return q;
		}
		
		public static bool knzpn(byte[] blob)
		{
			estfw r = new estfw(blob);
			
			int a = r.rcfbt();
			
			// This returns true only when the stored value, including any parameter number, is
			// listed in FixedCurveAlgorithms.
			return IsFixedCurve((xevvb)a);
		}
		
		/// <summary>
		/// Determines whether the specified algorithm identifies its curve without a parameter number.
		/// </summary>
		/// <param name="algorithm">The algorithm.</param>
		private static bool IsFixedCurve(xevvb algorithm)
		{
			// Membership is tested on the exact value; no bits are masked first.
			return FixedCurveAlgorithms.Contains(algorithm);
		}
		
		/// <summary>
		/// Maps the key size to the curve param number.
		/// </summary>
		/// <param name="keySize">Size of the key.</param>
		/// <param name="isPrivate">Whether the number is for a private key.</param>
		/// <returns>Parameter number of the domain.</returns>
		private static byte GetCurveParameterNumber(int keySize, bool isPrivate)
		{
			byte result;
			switch (keySize)
			{
				case 32:
					result = 1;
					break;
				
				case 48:
					result = 3;
					break;
				
				case 66:
					result = 5;
					break;
				
				default:
					throw new CryptographicException("Invalid EC key size.");
			}
			
			if (isPrivate)
				result++;
			
			// The result is ORed into the low byte of the algorithm value. A 48-byte private key
			// gives 3 + 1 + 48 = 52, and a 32-byte public key gives 1 + 48 = 49.
			return (byte) (result + 48);
		}
		
		private static System.Exception CreateUnexpectedDataException()
		{
			return new CryptographicException("Unexpected EC key blob data.");
		}
	}
}
